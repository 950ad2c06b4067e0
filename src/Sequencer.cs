/*
 * Runs one local turn: two tap rounds, then an action choice, and finally stores the chosen state
 * in player_master under this player's number. Awake takes the speed from a GameObject named
 * "Options" if one exists, and otherwise uses 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapTapShoot;

public class Sequencer : MonoBehaviour
{
    private List<Object> taps;
    public TapHandler tap_handler;
    public ActionHandler action_handler;
    public GameObject action_go;
    public Player my_player;
    public MasterStory player_master;
    private GameOptions gameOptions;
    private float speed;

    private void Awake() {
        if(GameObject.Find("Options") != null){
            gameOptions = GameObject.Find("Options").GetComponent<GameOptions>();
            speed = gameOptions.getSpeed();
        }
        else{
            speed = 5;
        }
    }

    public IEnumerator Sequence()
    {
        bool isSucceded = true;
        // Each round gets the result of the round before it. A miss in round one therefore starts
        // round two already failed, and TapHandler ignores taps while it is failed.
        for(int i=0; i<2; i++){
            yield return StartCoroutine(tap_handler.TapSequence(speed, isSucceded));
            isSucceded = tap_handler.IsSucceded();
        }
        action_go.SetActive(true);
        // The second argument is true when either tap round failed.
        yield return StartCoroutine(action_handler.ActionSequence(10,!isSucceded));
        PlayerState state = action_handler.GetState();
        player_master.setPlayerState(my_player.GetPlayerNum(), state);
    }
}
