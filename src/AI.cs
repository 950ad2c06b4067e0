/*
 * Picks the AI's move in a shoot, reload or evade duel, once per round. Turn updates the player's
 * tracked bullets from the choice passed in, rolls against the hardness to pick a random move or a
 * rule-based strategy, then updates the AI's own bullets from the move. Set LifeRemain before each
 * Turn, because Thinker reads it.
 */
using UnityEngine;

public class AI 
{
	public PlayerState _choice;
	private int hard;
	private int _myBullets;
	private int _hisBullets;
	public int LifeRemain;
	private bool _loadedShot;

	public AI (int hard)
	{
		this.hard = hard;
		LifeRemain = 3;
		_myBullets = 0;
		_hisBullets = 0;
	}
	public PlayerState getChoice ()
	{
		return _choice;
	}

	public bool IsAIShot()
	{
		return _loadedShot;
	}
	
	/// <summary>
	/// The player's last choice as an int (Relode and Shoot move the tracked bullets of the
	/// player); Failed before the first round.
	/// </summary>
	public void Turn (int lastPlayerChoice)
	{
		if (lastPlayerChoice == (int)PlayerState.Relode) {
			_hisBullets++;
		}

		if (lastPlayerChoice == (int)PlayerState.Shoot && _hisBullets > 0) {
			_hisBullets--;
		}
		// Random.Range over ints excludes 100, so the roll is 0–99 and hard acts as the percent
		// chance of using a strategy: with hard 40, rolls 41–99 (59 in 100) give a random move and
		// the rest reach Easy.
		if (Random.Range(0,100) > hard) {
			_choice = randomMove ();
		} else if (hard < 30) {
			_choice = randomMove ();
		} else if (hard < 60) {
			Easy (lastPlayerChoice);
		} else if (hard < 90) {
			Thinker (lastPlayerChoice);
		} else {
			Heroic (lastPlayerChoice);
		}
		// A shot spends a bullet only when there is one, as the real count does; IsAIShot reads
		// whether it was loaded after the bullet is spent.
		_loadedShot = _choice == PlayerState.Shoot && _myBullets > 0;
		if (_loadedShot) {
			_myBullets--;
		} else if (_choice == PlayerState.Relode) {
			_myBullets++;
		}
	}

	private PlayerState randomMove ()
	{
		// The int range excludes 90. A roll of 0 gives Failed (1 in 90), 1–29 gives Relode, 30–59
		// gives Evade and 60–89 gives Shoot.
		var rand = UnityEngine.Random.Range (0, 90);

		if (rand == 0)
		{
			return PlayerState.Failed;
		}
		if (rand < 30) {
			return PlayerState.Relode;
		}
		if (rand < 60) {
			return PlayerState.Evade;
		}
		return PlayerState.Shoot;
	}

	private void Easy(int lastTurnPlayerChoice)
	{
		// Shoots when only the AI is loaded, but reloads instead if the player just evaded. Evades
		// when only the player is loaded, and reloads in every other case.
		if (_hisBullets == 0 && _myBullets > 0)
		{
			if (lastTurnPlayerChoice == (int)PlayerState.Evade)
			{
				_choice = PlayerState.Relode;
			}
			else
			{
				_choice = PlayerState.Shoot;
			}
		}
		else
		{
			if (_hisBullets > 0 && _myBullets == 0)
			{
				_choice = PlayerState.Evade;
			}
			else
			{
				_choice = PlayerState.Relode;
			}
		}
	}

	private void Thinker (int lastTurn)
	{
		// With 3 or more lives it attacks whenever it is loaded. With 2 it shoots only if both
		// sides are loaded. With 1 or fewer it evades any loaded player before it will shoot.
		if (LifeRemain > 2)
		{
			if (_myBullets > 0)
			{
				_choice = PlayerState.Shoot;
			}
			else
			{
				_choice = PlayerState.Relode;
			}
		}
		else
		{
			if (LifeRemain > 1)
			{
				if (_hisBullets > 0 && _myBullets > 0) {
					_choice = PlayerState.Shoot;
				} 
				else if (_hisBullets > 0)
				{
					_choice = PlayerState.Evade;
				}
				else
				{
					_choice = PlayerState.Relode;
				}
			}
			else
			{
				if (_hisBullets > 0)
				{
					_choice = PlayerState.Evade;
				}
				else if (_myBullets == 0)
				{
					_choice = PlayerState.Relode;
				}
				else
				{
					_choice = PlayerState.Shoot;
				}
			}
		}
	}

	private void Heroic (int lastTurn)
	{
		
	}
}
