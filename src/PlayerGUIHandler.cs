using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerGUIHandler : MonoBehaviour
{
    public Animator anim;

    public bool isIdle;
    /// <summary>
    /// Any stateID other than Failed, Relode, Evade or Shoot sets no trigger, so the wait below
    /// depends on isIdle already being true or being set some other way.
    /// </summary>
    public IEnumerator PlayAction(int stateID, int ammo, bool isOtherShot)
    {
        isIdle = false;

        anim.SetInteger("Ammo", ammo);
        anim.SetBool("isOtherShot", isOtherShot);

        switch (stateID)
        {
            case (int)PlayerState.Failed:
                anim.SetTrigger("Fail");
                break;
            case (int)PlayerState.Relode:
                anim.SetTrigger("Reload");
                break;
            case (int)PlayerState.Evade:
                anim.SetTrigger("Dodge");
                break;
            case (int)PlayerState.Shoot:
                anim.SetTrigger("Shoot");
                break;
            default:
                break;
        }

        GetComponent<SoundFXPlayer>().isOtherShot = isOtherShot;

        // The wait ends only when an animation event calls SetIdle; if no event fires, this
        // coroutine never finishes.
        yield return new WaitUntil(() => IsIdle());
    }

    public void PlayEndGame(bool isWin)
    {
        isIdle = false;
        anim.SetBool("Win", isWin);
        anim.SetBool("EndGame", true);
    }

    // Called from animation when done playing action
    public void SetIdle()
    {
        isIdle = true;
    }

    public bool IsIdle()
    {
        return isIdle;
    }
}
