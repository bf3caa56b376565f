using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/*
 this script should only be on one object in the hierachy which is in this case the 
 StartButton.
 purpose of this script is pretty self explanatory.
 */
public class StartScreenScript : MonoBehaviour
{

    [SerializeField] AudioSource aSource;
    [SerializeField] AudioClip clip;
    [SerializeField] Button but;
    [SerializeField] Image img;
    [SerializeField] NameInputManager NameInputManager;
    string FilePath;

    string saveNameFile = "NameData";
    string whichClassFile = "ClassData";

    [SerializeField] Animator anim; // transition for ChooseAClass

    /*
     if your save file doesnt have a saveName or we dont have a save file at all
     you will be moved on to the NameInput.

     only other functionality is the button animation of choose a class
     and name input button.
     */
    private void Awake()
    {
        FilePath = Application.persistentDataPath;
        NameInputManager.gameObject.SetActive(false);
    }

    public void StartGame()
    {
        Destroy(img);
        Destroy(but);
        CheckSave();
    }

    public void StartForNameInput()
    {
        StartCoroutine(transition());
    }

    IEnumerator delay()
    {
        aSource.PlayOneShot(clip,1f);
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Game");
    }

    IEnumerator transition()
    {
        anim.SetTrigger("Go");
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("ChooseAClass");
    }

    private void CheckSave()
    {
        if (File.Exists(Path.Combine(FilePath, saveNameFile)))
        {
            if (File.Exists(Path.Combine(FilePath, whichClassFile)))
            {
                StartCoroutine(delay());
                return;
            }
            StartCoroutine(transition());
            return;
        }
        NameInputManager.gameObject.SetActive(true);
    }
}
