/*
 * Keeps the campaign's level settings alive across scene loads as a single instance. The first
 * GameOptions to wake survives and builds five levels, and any later copy destroys itself. Getters
 * return fields of the current level. WonLevel moves to the next level and loads the story scene,
 * or after the last level resets to the first and loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOptions : MonoBehaviour {
	
	public static GameOptions singleton;
	public string currentMatchName;
    
	Level[] levelsSetting;
	int levelIndex;

	public struct Level{
		public float speedTumbleWeed;
		public int HeroAmountHp;
		public int enemyAmountHp;
		public int AiHardness;
		public string textIntro;
	}

	void Awake(){
		
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
            levelsSetting = new Level[5];
            levelIndex = 0;
            // Arguments are hero hp, enemy hp, AI hardness, tumbleweed speed and intro text, so
            // level 0 gives the hero 3 hearts against 2 at hardness 30.
            levelsSetting[0] = createLevel(3, 2, 30, 5.0f, "");
			levelsSetting [1] = createLevel (3, 3, 40, 6.0f, "");
			levelsSetting [2] = createLevel (3, 4, 70, 7.0f, "");
			levelsSetting [3] = createLevel (2, 3, 50, 8.0f, "");
			levelsSetting [4] = createLevel (1, 2, 85, 7.0f, "");
		} else if (singleton != this) {
			Destroy (gameObject);
		}
	}

	Level createLevel(int heroHp, int enemyHp, int aiHardness, float tumbleSpeed, string text){
		var level = new Level ();
		level.HeroAmountHp = heroHp;
		level.enemyAmountHp = enemyHp;
		level.AiHardness = aiHardness;
		level.speedTumbleWeed = tumbleSpeed;
		level.textIntro = text;
		return level;
	}

	public void WonLevel(){
		levelIndex++;
		if (levelIndex == levelsSetting.Length) {
			levelIndex = 0;
			LoadMenu ();
		} else {
			LoadStory ();
		}
	}
	public int getPlayerHp(){
		return levelsSetting [levelIndex].HeroAmountHp;
	}
	public int getEnemyHp(){
		return levelsSetting [levelIndex].enemyAmountHp;
	}
	public int getHard(){
		return levelsSetting [levelIndex].AiHardness;
	}
	public float getSpeed(){
		return levelsSetting [levelIndex].speedTumbleWeed;
	}
	public void LoadStory(){
		SceneManager.LoadScene ("Story");
	}
	public void LoadMenu(){
		SceneManager.LoadScene ("Main Menu");
	}
}
