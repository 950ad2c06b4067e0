/*
 * Drives the main menu. It restores the music and effects toggle sprites from saved preferences,
 * shows the exit dialog on Escape, and toggles SoundManager muting while saving the choice.
 */
using UnityEngine.UI;
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public Sprite buttonOn;
    public Sprite buttonOff;
    public Image musicBtn;
    public Image fxBtn;
    public CanvasGroup exitGameCG;

    void Awake () {
        // A stored 1 means muted, and an unset key reads as 0 and shows the on sprite. This method
        // sets only the sprites.
        this.musicBtn.sprite = PlayerPrefs.GetInt("musicMute") == 1 ? buttonOff : buttonOn;
        this.fxBtn.sprite = PlayerPrefs.GetInt("fxMute") == 1 ? buttonOff : buttonOn;

    }
    void Update () {
        if (Input.GetKeyDown("escape"))
        {
            exitGameCG.alpha = 1;
            exitGameCG.interactable = true;
            exitGameCG.blocksRaycasts = true;
        }
    }

	public void Quit () 
	{
		Application.Quit ();
	}

	public void LoadStory()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Story");
	}
    public void setMusicMute(){
        // Flips the source's current mute state rather than the saved flag, then saves 1 or 0 to
        // match.
        bool mute = !SoundManager.instance.musicSource.mute;
        SoundManager.instance.musicSource.mute = mute;
        PlayerPrefs.SetInt("musicMute", mute ? 1 : 0);
        this.musicBtn.sprite = mute ? buttonOff : buttonOn;
    }
    public void setFXMute(){
        bool mute = !SoundManager.instance.efxSource.mute;
        SoundManager.instance.efxSource.mute = mute;
        PlayerPrefs.SetInt("fxMute", mute ? 1 : 0);
        this.fxBtn.sprite = mute ? buttonOff : buttonOn;
    }

}
