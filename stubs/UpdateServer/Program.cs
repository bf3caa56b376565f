// Stand-in of the game's update server (asked by BeforeGameStart and CantConnectScreen): serves Version.txt and
// CheckStatus.txt on loopback with the values it is started with, and prints each request.
//   dotnet run --project stubs/UpdateServer -- --port 8765 --status 0 --version 1.2.3
using System;
using System.Net;
using System.Text;

public static class UpdateServer
{
    public static void Main(string[] args)
    {
        string port = "8765", status = "0", version = "1.0.0";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = args[i + 1]; break;
                case "--status": status = args[i + 1]; break;
                case "--version": version = args[i + 1]; break;
            }
        }
        Serve(port, status, version);
        Console.WriteLine("Update server on http://127.0.0.1:" + port + "/ (status " + status + ", version " + version + ")");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    // Answers on a background thread until the listener is stopped.
    public static HttpListener Serve(string port, string status, string version)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new System.Threading.Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                string path = context.Request.Url.AbsolutePath;
                string body = path == "/Version.txt" ? version : path == "/CheckStatus.txt" ? status : null;
                context.Response.StatusCode = body == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                Console.WriteLine(context.Request.HttpMethod + " " + path + " -> " + context.Response.StatusCode + " " + body);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
