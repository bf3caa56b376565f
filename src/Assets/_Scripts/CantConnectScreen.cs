/*
 * Reads a status number as text from the update server, using the UPDATES_URL environment variable
 * or the fallback base URL, and branches on it. A status of 0 loads the StartAnimation scene. A
 * status of 1 shows the can't-connect text and the retry button. A status of 2 first deletes three
 * save files from persistent storage, then shows the same UI. A failed download or parse also
 * shows that UI before the exception is rethrown.
 */
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CantConnectScreen : MonoBehaviour
{
    [SerializeField] Transform retryingText;
    [SerializeField] Transform CantConnectText;
    [SerializeField] Transform RetryButton;

    bool isRetrying = false;

    string dataFileName = "DataToSave";
    string saveNameFile = "NameData";
    string whichClassFile = "ClassData";

    private void Awake()
    {
        checkIfOnline();
    }

    /// <summary>
    /// async void, so callers such as Awake cannot await it.
    /// </summary>
    public async void checkIfOnline()
    {
        // isRetrying is true from RetryingAnimation until StopRetryingAnimation runs, so a call
        // while a download is pending returns at once.
        if (isRetrying)
        {
            return;
        }
        RetryingAnimation();
        try
        {
            using (WebClient client = new WebClient())
            {
                var versionStateText = await client.DownloadStringTaskAsync((System.Environment.GetEnvironmentVariable("UPDATES_URL") ?? "https://updates.example/") + "CheckStatus.txt");
                // Convert.ToInt32 throws on non-numeric text, which sends control to the catch
                // below.
                var versionState = System.Convert.ToInt32(versionStateText);
                switch (versionState)
                {
                    // Any other number leaves isRetrying true and the retrying text showing.
                    default:
                        break;
                    case 0:
                        access();
                        break;
                    case 1:
                        CantConnect();
                        break;
                    case 2:
                        DeleteSave();
                        CantConnect();
                        break;
                }
            }
        }
        catch
        {
            CantConnect();
            // The exception is rethrown after the UI has been reset, so it leaves the method
            // instead of being swallowed.
            throw;
        }
    }

    private void access()
    {
        SceneManager.LoadScene("StartAnimation");
    }

    private void RetryingAnimation()
    {
        isRetrying = true;
        RetryButton.gameObject.SetActive(false);
        retryingText.gameObject.SetActive(true);
        CantConnectText.gameObject.SetActive(false);
    }

    private void StopRetryingAnimation()
    {
        isRetrying = false;
        RetryButton.gameObject.SetActive(true);
        retryingText.gameObject.SetActive(false);
        CantConnectText.gameObject.SetActive(true);
    }

    private void DeleteSave()
    {
        var path = Application.persistentDataPath;
        // File.Delete does not throw when the file is absent, so a partial save is cleared without
        // error.
        File.Delete(Path.Combine(path, dataFileName));
        File.Delete(Path.Combine(path, saveNameFile));
        File.Delete(Path.Combine(path, whichClassFile));
    }

    private void CantConnect()
    {
        StopRetryingAnimation();
    }
}
