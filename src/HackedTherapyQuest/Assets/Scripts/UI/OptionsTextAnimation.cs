/*
 * While enabled, repeatedly fires the "DoAnimation" trigger on each child Animator in turn,
 * animationSpeed seconds apart, then waits half a second and starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionsTextAnimation : MonoBehaviour
{
    public float animationSpeed = 0.15f;

    List<Animator> animators = new List<Animator>();

    void OnEnable()
    {
        // Collected again on each enable, so children added since the last enable are included.
        // Example: with 4 animators at 0.15, one full cycle takes 4 × 0.15 + 0.5 = 1.1 seconds.
        animators = new List<Animator>(GetComponentsInChildren<Animator>());
        StartCoroutine(DoAnimation());
    }

    private void OnDisable() 
    {
    }

    IEnumerator DoAnimation()
    {
        while (true)
        {
            foreach (Animator animator in animators)
            {
                animator.SetTrigger("DoAnimation");
                yield return new WaitForSeconds(animationSpeed);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
