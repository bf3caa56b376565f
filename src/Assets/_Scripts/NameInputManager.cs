/*
 * Checks the typed name and writes it to GameManager.saveNameFile in persistent storage. If a
 * class file already exists, it loads the Game scene. It then starts the animated transition to
 * ChooseAClass. A rejected name shows the error object for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NameInputManager : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] GameObject ErrorName;

    string FilePath;
    private void Awake()
    {
        ErrorName.SetActive(false);
        FilePath = Application.persistentDataPath;

    }

    IEnumerator transition()
    {
        anim.SetTrigger("Go");
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("ChooseAClass");
    }

    public void SetName(string name)
    {
        Debug.Log(name);
        // Accepted names are 3 to 10 characters long with no space: "Bob" passes, while "Al" and
        // "Bob Smith" fail.
        if (name == "" || name.Length < 3 || name.Contains(" ") || name.Length > 10)
        {
            StartCoroutine(delay());
            return;
        }
        // FileMode.Create truncates any existing file, so a previous name is replaced.
        using (FileStream fs = new FileStream(Path.Combine(FilePath, GameManager.saveNameFile), FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.Write(name);
            }
        }
        // A saved class means the class choice is skipped and the Game scene loads.
        if (File.Exists(Path.Combine(FilePath, GameManager.whichClassFile)))
        {
            SceneManager.LoadScene("Game");
        }
        StartCoroutine(transition());
    }

    IEnumerator delay()
    {
        ErrorName.SetActive(true);
        yield return new WaitForSeconds(2f);
        ErrorName.SetActive(false);
    }
}
