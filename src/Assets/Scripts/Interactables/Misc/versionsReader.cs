/*
 * In Awake, reads the whole text of the "VersionData" file in persistentDataPath into the
 * TextMeshProUGUI on this object.
 */
using UnityEngine;
using TMPro;
using System.IO;


//version reader from the main menu
public class versionsReader : MonoBehaviour
{
    private string FilePath;
    private string VersionSaveFile = "VersionData";


    private void Awake()
    {

        FilePath = Application.persistentDataPath;

        ReadVersion();
    }

    private void ReadVersion()
    {
        // FileMode.Open throws if the file does not exist, which ends Awake before any text is
        // set.
        using (FileStream fs = new FileStream(Path.Combine(FilePath, this.VersionSaveFile), FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fs))
            {
                GetComponent<TextMeshProUGUI>().text = reader.ReadToEnd();
            }
        }



    }
}
