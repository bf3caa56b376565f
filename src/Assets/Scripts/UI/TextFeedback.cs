using System.Collections;
using TMPro;
using UnityEngine;

// On the Game scene's world space canvas: floating texts over the entities ("+10 Shield", "-5 Health", "Inventory full!").
public class TextFeedback : MonoBehaviour
{
    public static TextFeedback Instance { get; private set; }

    [SerializeField] private Transform feedbackPf; // a TextMeshProUGUI
    [SerializeField] private float floatTime = 1f;
    [SerializeField] private float floatSpeed = 0.5f;

    private void Awake()
    {
        Instance = this;
    }

    // amount 0 shows only the text, else "+amount text" when gained or "-amount text" when lost
    public void InitFeedback(int amount, string text, GameObject target, bool gained, bool isCrit, Color color)
    {
        Transform feedback = Instantiate(feedbackPf, transform);
        feedback.position = target.transform.position + Vector3.up * 0.3f;
        if (isCrit) feedback.localScale *= 1.5f;

        TextMeshProUGUI feedbackText = feedback.GetComponent<TextMeshProUGUI>();
        feedbackText.text = amount == 0 ? text : (gained ? "+" : "-") + amount + " " + text;
        feedbackText.color = color;
        StartCoroutine(Float(feedback));
    }

    private IEnumerator Float(Transform feedback)
    {
        for (float time = 0; time < floatTime; time += Time.deltaTime)
        {
            feedback.position += Vector3.up * floatSpeed * Time.deltaTime;
            yield return null;
        }
        Destroy(feedback.gameObject);
    }
}
