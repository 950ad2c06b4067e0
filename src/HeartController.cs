/*
 * Breaks one heart icon by firing its animator's Break trigger, and hides the heart when
 * FinishBreakAnimation runs.
 */
using UnityEngine;

public class HeartController : MonoBehaviour
{
    Animator heartAnimator;

    void Awake()
    {
        heartAnimator = GetComponent<Animator>();
    }

    public void PlayBreakAnimation()
    {
        heartAnimator.SetTrigger("Break");
    }

    public void FinishBreakAnimation()
    {
        gameObject.SetActive(false);
    }
}
