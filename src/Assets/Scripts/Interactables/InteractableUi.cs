using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// On the "Hold E" prompt panel of the Game scene's UI (GameManager.InteractableUi); it hides itself while nothing is in reach.
// Of the interactables in reach, the last one the player came to shows and takes the E.
public class InteractableUi : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI interactText;

    private readonly List<Tuple<int, string>> interactables = new List<Tuple<int, string>>();
    private int nextId;

    public int SendInteractable(string text, int price, int lvlNeeded = 0)
    {
        string prompt = "Hold E: " + text;
        if (price > 0) prompt += "\n" + price + " Gold";
        if (lvlNeeded > 0) prompt += "\nNeeds LvL " + lvlNeeded;

        interactables.Add(new Tuple<int, string>(nextId, prompt));
        ShowLast();
        return nextId++;
    }

    public bool CompareInteractable(int id)
    {
        return interactables.Count > 0 && interactables[interactables.Count - 1].Item1 == id;
    }

    public void RemoveInteractable(int id)
    {
        interactables.RemoveAll(interactable => interactable.Item1 == id);
        ShowLast();
    }

    private void ShowLast()
    {
        gameObject.SetActive(interactables.Count > 0);
        if (interactables.Count > 0) interactText.text = interactables[interactables.Count - 1].Item2;
    }
}
