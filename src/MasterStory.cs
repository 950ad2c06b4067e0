/*
 * Runs a single-player duel between players[0] and the AI-driven players[1]. Awake takes health
 * and AI hardness from the Options object when one exists, or uses defaults otherwise. GameLoop
 * shows the intro messages and hearts, repeats rounds until a player's health is 0, then loads the
 * next level or the menu. Each round waits on the sequencer and then resolves both choices in
 * roundLogic. setPlayerState records the player's choice and the AI's reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MasterStory : MonoBehaviour
{
	public CanvasGroup exitGameCG;
	public List<Player> players;
	public Sequencer sequencer;
	public GameObject readyMSG;
	public GameObject startMSG;
	private AI ai;
	private PlayerState lastPlayerState;
	public GameObject victoryImage;
	public GameObject defeatImage;
    public GameObject turmblePrefab;

    GameOptions gameOptions;

	private void Awake()
	{
		players[0].SetPlayerNum(0);
		players[1].SetPlayerNum(1);
        if (GameObject.Find("Options") != null)
        {
            gameOptions = GameObject.Find("Options").GetComponent<GameOptions>();
            players[0].setHealth(gameOptions.getPlayerHp());
            players[1].setHealth(gameOptions.getEnemyHp());
            ai = new AI(gameOptions.getHard()); 
        }
        else
        {
            players[0].setHealth(3);
            players[1].setHealth(3);
            // The int range is 0–59, so Turn picks only random moves or the Easy strategy.
            ai = new AI(UnityEngine.Random.Range(0,60));
        }

        foreach (Player x in players) {
			x.SetReady (true);
		}
	}

    private void Start()
	{
		lastPlayerState = PlayerState.Failed;
		StartCoroutine(GameLoop());
    }
    void Update () {
        if (Input.GetKeyDown("escape"))
        {
           exitGameCG.alpha = 1;
           exitGameCG.interactable = true;
           exitGameCG.blocksRaycasts = true;
        }
   }

    public void QuitGame()
    {
        // Without the Options object the menu is loaded by its build index, as GameLoop does.
        if (gameOptions != null)
        {
            gameOptions.LoadMenu();
        }
        else
        {
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// The AI decides from the player's previous choice, before lastPlayerState is replaced by this one.
    /// </summary>
    public void setPlayerState(int player_num, PlayerState state)
	{
		players[0].SetState(state);
		// LifeRemain has to be set before Turn, because the Thinker strategy reads it.
		ai.LifeRemain = players[1].GetHealth();
		ai.Turn ((int)lastPlayerState);
		players [1].SetState (ai.getChoice());
		lastPlayerState = state;
		// Each side gets a flag that is true when the other side's choice is a shot with a bullet
		// in hand, using the bullet counts as they stand at this call.
		players[0].doAction(ai.getChoice() == PlayerState.Shoot && players[1].GetBulletNumber() > 0);
		players[1].doAction(state == PlayerState.Shoot && players[0].GetBulletNumber() > 0);
	}
	
	protected IEnumerator GameLoop()
	{
		readyMSG.SetActive(true);
		yield return new WaitForSeconds (3);
		readyMSG.SetActive(false);
        foreach(Player x in players)
        {
            x.heartsDisplay.AddHearts();
        }
		startMSG.SetActive(true);
		yield return new WaitForSeconds (2);
		startMSG.SetActive (false);
		while (true)
		{
			yield return StartCoroutine(round());
			// Health is checked only after a whole round, so the loop ends on the round in which
			// either side reaches 0.
			if (players[0].GetHealth() == 0 || players[1].GetHealth() == 0) 
			{
				break;
			}
		}

		// A loss goes to the menu and a win advances the level through WonLevel. Without Options,
		// either result loads scene 0.
		if (players[0].GetHealth() == 0)
		{
			players [0].playWinLose (false);
			players [1].playWinLose (true);
			defeatImage.SetActive (true);
			yield return new WaitForSeconds (3);
            
            if (gameOptions != null)
            {
                gameOptions.LoadMenu();
            }
            else
            {
                SceneManager.LoadScene(0);
            }
		}
		else
		{
			players[0].playWinLose (true);
			players [1].playWinLose (false);
			victoryImage.SetActive (true);
			yield return new WaitForSeconds (3);
            if (gameOptions != null )
            {
                gameOptions.WonLevel();
            }
            else
            {
                SceneManager.LoadScene(0);
            }

        }
	}

    IEnumerator round()
	{
		yield return StartCoroutine (sequencer.Sequence ());
		foreach (Player x in players) {
			x.SetReady (false);
		}
		roundLogic (players [0], players [1]);
	}

	private void roundLogic (Player my_player, Player opponent)
	{
		// A loaded shot hits when the target reloads, fails to choose or shoots empty. Evading or
		// firing a loaded shot back blocks it, so two loaded shots cancel out. Because of the
		// else, at most one side loses health per round.
		var my_player_state = my_player.GetState();
		var opponent_state = opponent.GetState();

		if ((opponent_state == PlayerState.Shoot && opponent.GetBulletNumber() > 0) &&
		    (my_player_state == PlayerState.Relode || my_player_state == PlayerState.Failed || (my_player_state == PlayerState.Shoot && my_player.GetBulletNumber() == 0)))
		{
			my_player.decreaseHealth ();
		}
		else
		{
			if (my_player_state == PlayerState.Shoot && my_player.GetBulletNumber() > 0 && (opponent_state == PlayerState.Relode || opponent_state == PlayerState.Failed || (opponent_state == PlayerState.Shoot && opponent.GetBulletNumber() == 0))) {
				opponent.decreaseHealth ();
			}
		}
		// Bullets change only after damage is settled, so the bullet tests above see the counts
		// from before this round. For example, if the player reloads with 0 while the AI shoots
		// with 1, the player loses a heart, then holds 1 bullet and the AI holds 0.
		if (my_player_state == PlayerState.Relode) {
			my_player.SetBulletNumber (my_player.GetBulletNumber() + 1);
		} else if (my_player_state == PlayerState.Shoot && my_player.GetBulletNumber() > 0) {
			my_player.SetBulletNumber (Mathf.Max(my_player.GetBulletNumber() - 1, 0));
		}
		
		if (opponent_state == PlayerState.Relode) {
			opponent.SetBulletNumber (opponent.GetBulletNumber() + 1);
		} else if (opponent_state == PlayerState.Shoot) {
			opponent.SetBulletNumber (Mathf.Max(opponent.GetBulletNumber() - 1, 0));
		}

	}
		
}
