/*
 * Runs the class selection scene. Awake's entry animation, like each Transition, sets isAnimating
 * for 1.5 seconds so the button handlers ignore clicks until it clears. Picking a character stores
 * its class string and plays the exit animation, after which the four characters are hidden and
 * the confirmation panel is shown; Regret reverses that. LockIt writes the chosen class to the
 * class file in the persistent data folder and, after a sound, loads the scene at build index 4.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClassSelectManager : MonoBehaviour
{

    [SerializeField] AudioSource aSource;
    [SerializeField] AudioClip clip;

    /// <summary>
    /// chosenClass stays empty until a character button runs, so calling LockIt before any pick
    /// writes an empty class file.
    /// </summary>
    string FilePath;
    string chosenClass = "";
    [SerializeField] Transform SureTransform;
    [SerializeField] Transform RogueChar;
    [SerializeField] Transform TankChar;
    [SerializeField] Transform ThornosChar;
    [SerializeField] Transform PaladingChar;

    [SerializeField] Transform PlaystyleContainer;
    [SerializeField] TextMeshProUGUI textForPlaystyle;
    [SerializeField] TextMeshProUGUI ClassName;

    /// <summary>
    /// Gates the character and Regret handlers; LockIt does not check it.
    /// </summary>
    bool isAnimating = false;

    Animator anim;

    /// <summary>
    /// Here which is 1 for Rogue, 2 for Tank, 3 for Thornos and 4 for Paladin. Any other value
    /// shows an empty description and keeps the previous class name.
    /// </summary>
    public void initInfo(int which)
    {
        string thisInfo = "";
        switch (which)
        {
            case 1:
                ClassName.text = "Rogue";
                thisInfo = "'Has shuriken that fly around the Rogue, he deals damage depending" +
                    " on how many shurikens are flying around him, very mobile.'";
                break;
            case 2:
                ClassName.text = "Tank";
                thisInfo = "'Its just a tank with some tanky abilities not very mobile.'";
                break;
            case 3:
                ClassName.text = "Thornos";
                thisInfo = "'Builds thornstacks. He can also spend those stacks to get " +
                    "various benefits like movementspeed or a frontal that damages " +
                    "enemies based on stacks he spent.'";
                break;
            case 4:
                ClassName.text = "Paladin";
                thisInfo = "'Places holy stones down in the world, these stones can have " +
                    "various abilities like damaging enemies or healing the player.'";
                break;
        }
        textForPlaystyle.text = thisInfo;
        PlaystyleContainer.gameObject.SetActive(true);
    }

    public void StopInfo()
    {
        PlaystyleContainer.gameObject.SetActive(false);
    }

    private void Awake()
    {
        anim = GetComponent<Animator>();
        FilePath = Application.persistentDataPath;

        StartCoroutine(StartTransition());
    }

    /// <summary>
    /// isAnimating is set and never cleared here, so no further picks go through while the next
    /// scene loads.
    /// </summary>
    IEnumerator delay()
    {
        isAnimating = true;
        aSource.PlayOneShot(clip,1f);
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(4);
    }

    IEnumerator StartTransition()
    {
        anim.SetTrigger("GoIn");
        isAnimating = true;
        yield return new WaitForSeconds(1.5f);
        anim.SetTrigger("Reset");
        isAnimating = false;
    }

    /// <summary>
    /// Characters are hidden only after the exit animation's 1.5 seconds, so they stay visible
    /// while it plays; Regret instead shows them before the entry animation starts.
    /// </summary>
    IEnumerator Transition(bool goOut)
    {
        isAnimating = true;
        if (goOut)
        {
            anim.SetTrigger("GoOut");

        }else
        {
            anim.SetTrigger("GoIn");
        }
        yield return new WaitForSeconds(1.5f);
        if (goOut)
        {
            TankChar.gameObject.SetActive(false);
            PaladingChar.gameObject.SetActive(false);
            RogueChar.gameObject.SetActive(false);
            ThornosChar.gameObject.SetActive(false);
            SureTransform.gameObject.SetActive(true);
        }
        anim.SetTrigger("Reset");
        isAnimating = false;
    }

    /// <summary>
    /// The buttons map to classes as first Rogue, second Tank, third Paladin and fourth Thorn.
    /// </summary>
    public void firstChar()
    {
        if (isAnimating)
        {
            return;
        }
        chosenClass = GameManager.RogueClassString;
        StartCoroutine(Transition(true));
    }

    public void secondChar()
    {
        if (isAnimating)
        {
            return;
        }
        chosenClass = GameManager.TankClassString;
        StartCoroutine(Transition(true));
    }

    public void thirdChar()
    {
        if (isAnimating)
        {
            return;
        }
        chosenClass = GameManager.PaladinClassString;
        StartCoroutine(Transition(true));
    }

    public void fourthChar()
    {
        if (isAnimating)
        {
            return;
        }
        chosenClass = GameManager.ThornClassString;
        StartCoroutine(Transition(true));
    }

    /// <summary>
    /// FileMode.Create overwrites any earlier choice, so the saved class is the one locked last.
    /// </summary>
    public void LockIt() {
        using (FileStream fs = new FileStream(Path.Combine(FilePath, GameManager.whichClassFile), FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.Write(chosenClass);
            }
        }
        StartCoroutine(delay());
    }

    public void Regret()
    {
        if (isAnimating)
        {
            return;
        }
        TankChar.gameObject.SetActive(true);
        PaladingChar.gameObject.SetActive(true);
        RogueChar.gameObject.SetActive(true);
        ThornosChar.gameObject.SetActive(true);
        SureTransform.gameObject.SetActive(false);
        StartCoroutine(Transition(false));
    }
}
