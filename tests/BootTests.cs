using System;
using System.IO;
using System.Linq;
using System.Net;
using TMPro;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    HttpListener server;
    /// <summary>
    /// Static, so ports keep rising across tests in one process. The process id spreads processes
    /// apart in steps of 20, e.g. id 1234 gives 18700 + 234 * 20 = 23380.
    /// </summary>
    static int nextPort = 18700 + Environment.ProcessId % 500 * 20;

    // The update-server stand-in on loopback, answering with that status and version.
    void Server(string status, string version = "1.2.3")
    {
        // Only one server answers at a time. Its port is never reused, because nextPort only
        // grows.
        server?.Stop();
        string port;
        while (true) // a port another program holds is passed over
        {
            port = (nextPort++).ToString();
            // Start throws HttpListenerException when the port is taken, and the loop then tries
            // the next one.
            try { server = UpdateServer.Serve(port, status, version); break; }
            catch (HttpListenerException) { }
        }
        // Points the game's update address at the port that was actually bound.
        Environment.SetEnvironmentVariable("UPDATES_URL", "http://127.0.0.1:" + port + "/");
    }

    // No server listening at the address the game asks.
    void NoServer()
    {
        server?.Stop();
        // A fresh port where nothing was started, so the game's request cannot connect.
        Environment.SetEnvironmentVariable("UPDATES_URL", "http://127.0.0.1:" + (nextPort++) + "/");
    }

    public override void Dispose()
    {
        base.Dispose();
        // Stops the listener so its background thread ends with the test.
        server?.Stop();
    }

    void SaveFiles()
    {
        foreach (var f in new[] { "DataToSave", "NameData", "ClassData" }) File.WriteAllText(SaveFile(f), "x");
    }

    [Fact]
    public void BootChecksTheUpdateServer()
    {
        // Status 0: the splash sound at 4 s, the start screen at 7 s showing the served version.
        Server("0", "1.2.3");
        Engine.LoadScene(0);
        var source = Find("StartAnimation").GetComponent<AudioSource>();
        // 3.9 s and then 0.2 s bracket the 4 s mark of the splash sound.
        Engine.Run(3.9f);
        Assert.Empty(source.playedClips);
        Engine.Run(0.2f);
        Assert.Equal("Wed", source.lastPlayed.name);
        Assert.Equal("StartAnimation", Scene);
        Engine.Run(3f);
        Assert.Equal("StartScreen", Scene);
        Assert.Equal("v1.2.3", File.ReadAllText(SaveFile("VersionData")));
        Assert.Equal("v1.2.3", Find("VersionText").GetComponent<TextMeshProUGUI>().text);
        Assert.Empty(Problems);

        // Status 1: the can't-connect screen at once, the save kept.
        Restart();
        SaveFiles();
        Server("1");
        Engine.LoadScene(0);
        // One step is enough for status 1 and 2 to change the scene.
        Engine.Step();
        Assert.Equal("CantConnectScreen", Scene);
        Assert.True(File.Exists(SaveFile("DataToSave")));

        // Status 2: the three save files deleted, then the can't-connect screen.
        Restart();
        SaveFiles();
        Server("2");
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Equal("CantConnectScreen", Scene);
        Assert.False(File.Exists(SaveFile("DataToSave")) || File.Exists(SaveFile("NameData")) || File.Exists(SaveFile("ClassData")));

        // No server: the can't-connect screen; the rethrown exception is logged and the game goes on.
        Restart();
        NoServer();
        Engine.LoadScene(0);
        Engine.Step();
        // Gives the failed request time to raise its exception and have it logged.
        Engine.Run(1);
        Assert.Equal("CantConnectScreen", Scene);
        Assert.Contains(Log, l => l.StartsWith("Exception") && l.Contains("WebException"));
    }

    [Fact]
    public void CantConnectScreenRetries()
    {
        // No server: retrying shows, then the can't-connect text and the retry button come back.
        NoServer();
        Engine.LoadScene("CantConnectScreen");
        Engine.Step();
        Assert.True(Shown("CantConnectText") && Shown("RetryButton") && !Shown("RetryingText"));

        // Status 1: still can't connect.
        Server("1");
        Engine.Click(Find("RetryButton"));
        Engine.Step();
        Assert.Equal("CantConnectScreen", Scene);
        Assert.True(Shown("CantConnectText") && Shown("RetryButton") && !Shown("RetryingText"));

        // Status 2: the save files are deleted as well.
        foreach (var f in new[] { "DataToSave", "NameData", "ClassData" }) File.WriteAllText(SaveFile(f), "x");
        Server("2");
        Engine.Click(Find("RetryButton"));
        Engine.Step();
        Assert.False(File.Exists(SaveFile("NameData")));
        Assert.True(Shown("RetryButton"));

        // Status 0: back to the start animation.
        Server("0");
        Engine.Click(Find("RetryButton"));
        Engine.Step();
        Assert.Equal("StartAnimation", Scene);
    }

    [Fact]
    public void RetryWhileRetryingDoesNothing()
    {
        var requests = new StringWriter();
        var console = System.Console.Out;
        // Serve prints each request to the console, so capturing it counts the requests the game
        // made. The finally restores the console for later tests.
        System.Console.SetOut(requests);
        try
        {
            Server("1");
            Engine.LoadScene("CantConnectScreen");
            // Awake's check is running: the retrying text shows and a second check returns at once.
            Assert.True(Shown("RetryingText") && !Shown("RetryButton") && !Shown("CantConnectText"));
            // Called while Awake's check is still pending, with no step in between.
            Find("CantConnectScreen").GetComponent<CantConnectScreen>().checkIfOnline();
            Engine.Step();
            Assert.True(Shown("RetryButton"));
        }
        finally { System.Console.SetOut(console); }
        // Exactly one status request means the second check never reached the server.
        Assert.Single(requests.ToString().Split('\n').Where(l => l.Contains("GET /CheckStatus.txt")));
    }
}
