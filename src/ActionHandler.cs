/*
 * Runs one choice window. It shows the action buttons, locked or not, with their countdown rate,
 * and resets the choice to Failed. It then waits for the first button's TimerDrop to finish, plays
 * a sound if nothing was picked, and hides the buttons again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ActionHandler : MonoBehaviour {

	public GameObject[] actionsButtons;
    public GameObject[] DarkAction;
	public PlayerState state;
	public AudioClip failed_to_choose_sound;

	public IEnumerator ActionSequence (float rate, bool locked)
	{
		foreach (GameObject x in actionsButtons) {
			x.SetActive (true);
			x.GetComponent<Button> ().interactable = !locked;
			x.GetComponent<TimerDrop> ().rate = rate;
		}
        foreach (GameObject x in DarkAction){
            x.SetActive(true);
        }
		state = PlayerState.Failed;
		var td = actionsButtons[0].GetComponent<TimerDrop>();
		yield return new WaitUntil(() => td.isFinished());
		if (state == PlayerState.Failed)
		{
			SoundManager.instance.PlaySingle (failed_to_choose_sound);
		}
		foreach (GameObject x in actionsButtons) {
			x.SetActive (false);
		}
        foreach(GameObject x in DarkAction){
            x.SetActive(false);
        }
	}

	public void SetState(int stateId)
	{
		// The id is cast straight to the enum, so it must match a PlayerState value.
		state = (PlayerState) stateId;
	}

	public PlayerState GetState()
	{
		return state;
	}
}
