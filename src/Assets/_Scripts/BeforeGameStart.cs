/*
 * Runs the intro scene. Awake records the persistent data folder, starts a timed coroutine that
 * plays a sound and then loads StartScreen, and fires two network requests that are not awaited,
 * so they run alongside it. The status request can cut the intro short by loading
 * CantConnectScreen; for status 2 it first deletes the save files, and any failure in that request
 * also loads that screen. The version request parses a three-part number and stores it in a local
 * file. Awake assigns FilePath before either request starts, so the later write has a folder to
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BeforeGameStart : MonoBehaviour
{

    [SerializeField] AudioClip Wed;

    string FilePath;
    string VersionSaveFile = "VersionData";

    string dataFileName = "DataToSave";
    string saveNameFile = "NameData";
    string whichClassFile = "ClassData";

    /// <summary>
    /// Fetches Version.txt from the base URL in the UPDATES_URL environment variable, or a built-in
    /// default. Text "1.4.2" splits into "1", "4" and "2", becomes Version(1,4,2) and is saved as
    /// "v1.4.2". Fewer than three parts, or a non-numeric part, throws; the exception is logged and
    /// rethrown.
    /// </summary>
    private async void DownloadVersion()
    {
        try
        {
            using (WebClient client = new WebClient())
            {
                var versionText = await client.DownloadStringTaskAsync((System.Environment.GetEnvironmentVariable("UPDATES_URL") ?? "https://updates.example/") + "Version.txt");
                var versionParts = versionText.Split(char.Parse(".")); // majorNumber.subnumber.subsubnumber

                Version v = new Version(System.Convert.ToInt32(versionParts[0]), System.Convert.ToInt32(versionParts[1]), System.Convert.ToInt32(versionParts[2]));

                writeVersion(v.getVersion());
            }
        }
        catch (System.Exception caught)
        {
            System.Console.WriteLine(caught);
            throw;
        }

    }

    /// <summary>
    /// FileMode.Create replaces any existing VersionData file, so only the latest fetched version
    /// is kept, prefixed with "v".
    /// </summary>
    private void writeVersion(string text)
    {
        using (FileStream fs = new FileStream(Path.Combine(FilePath, VersionSaveFile), FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.Write("v" + text);
            }
        }
    }


    /// <summary>
    /// Status 1 sends the player to CantConnectScreen, and status 2 removes the local save first.
    /// Any other number leaves the intro running. Unreadable text or a failed download lands in the
    /// catch and also shows that screen.
    /// </summary>
    private async void checkIfOnline()
    {
        try
        {
            using (WebClient client = new WebClient())
            {
                var versionStateText = await client.DownloadStringTaskAsync((System.Environment.GetEnvironmentVariable("UPDATES_URL") ?? "https://updates.example/") + "CheckStatus.txt");
                var versionState = System.Convert.ToInt32(versionStateText);
                switch (versionState)
                {
                    case 1:
                        CantConnectScreen();
                        break;
                    case 2:
                        DeleteSave();
                        CantConnectScreen();
                        break;
                }
            }
        }
        catch
        {
            CantConnectScreen();
            throw;
        }
    }

    /// <summary>
    /// File.Delete does nothing for a file that is not there, so any of the three files that exist
    /// are removed.
    /// </summary>
    private void DeleteSave()
    {
        var path = Application.persistentDataPath;
        File.Delete(Path.Combine(path, dataFileName));
        File.Delete(Path.Combine(path, saveNameFile));
        File.Delete(Path.Combine(path, whichClassFile));
    }

    private void CantConnectScreen()
    {
        SceneManager.LoadScene("CantConnectScreen");
    }

    void Awake()
    {
        FilePath = Application.persistentDataPath; 
        StartCoroutine(OnStartScreenStart());

        checkIfOnline();
        DownloadVersion();
    }

    /// <summary>
    /// Plays the clip after 4 seconds at volume scale 8 and loads StartScreen 3 seconds later, 7
    /// seconds after Awake.
    /// </summary>
    IEnumerator OnStartScreenStart()
    {
        yield return new WaitForSeconds(4);
        gameObject.GetComponent<AudioSource>().PlayOneShot(Wed,8f);
        yield return new WaitForSeconds(3); //3
        SceneManager.LoadScene("StartScreen");

    }

    /// <summary>
    /// zero() sets all three parts to 0 and returns a copy of the struct; getVersion joins the
    /// parts with dots.
    /// </summary>
    struct Version
    {

        int versionNumber;
        int versionSubNumber;
        int versionSubSubNumber;

        internal Version zero()
        {
            versionNumber = 0;
            versionSubNumber = 0;
            versionSubSubNumber = 0;
            return this;
        }

        public Version(int versionNumber, int versionSubNumber, int versionSubSubNumber)
        {
            this.versionNumber = versionNumber;
            this.versionSubNumber = versionSubNumber;
            this.versionSubSubNumber = versionSubSubNumber;
        }

        public string getVersion()
        {
            return versionNumber + "." + versionSubNumber + "." + versionSubSubNumber;
        }
    }


}
