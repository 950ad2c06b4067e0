/*
 * Keeps one player's health, bullet count, action state and ready flag, and passes visual changes
 * to a hearts display and an animation handler. Start sets the state to Failed and draws the
 * starting hearts. doAction plays the animation for whatever state is stored at that moment.
 * GetReady is true only when the ready flag is set and the animation has gone back to idle.
 */
using TapTapShoot;
using UnityEngine;

public class Player : MonoBehaviour
{
    public HeartsDisplay heartsDisplay;
    public PlayerGUIHandler playerAnimation;
    /// <summary>
    /// SetBulletNumber caps this at 6, but nothing here keeps it from going below 0.
    /// </summary>
    private int _bullet_number = 0;
    private int playerId = 0;
    private PlayerState _state;
    private bool _ready = false;
    private int _health = 3;
    // Start is called before the first frame update
    public void Start()
    {
        _state = PlayerState.Failed;
        // The second argument is true only for player 0, so SetPlayerNum must run before Start for
        // it to affect this call.
        heartsDisplay.SetHealth(_health, playerId == 0);
    }

    public void doAction(bool OtherShot)
    {
        // The state enum is passed as an int, and PlayerGUIHandler maps Failed, Relode, Evade and
        // Shoot onto Fail, Reload, Dodge and Shoot.
        StartCoroutine(playerAnimation.PlayAction((int) _state, _bullet_number, OtherShot));
    }

    public int GetHealth()
    {
        return _health;
    }

    public void decreaseHealth()
    {
        // There is no lower bound here, so repeated calls can take health below 0, and each call
        // removes one heart from the display.
        _health--;
        heartsDisplay.RemoveHeart();
    }

    public void playWinLose(bool Win)
    {
        playerAnimation.PlayEndGame(Win);
    }

    public int GetBulletNumber()
    {
        return _bullet_number;
    }
    public void SetBulletNumber(int bullet_number)
    {
        // For example, 8 is stored as 6, while 4 and any negative value are stored unchanged.
        if(bullet_number > 6)
        {
            _bullet_number = 6;
        }
        else
        {
            _bullet_number = bullet_number;
        }
    }

    public int GetPlayerNum()
    {
        return playerId;
    }

    public void SetPlayerNum(int player_num)
    {
        playerId = player_num;
    }

    public PlayerState GetState()
    {
        return _state;
    }

    public void SetState(PlayerState state)
    {
        _state = state;
    }

    public bool GetReady()
    {
        // A player whose animation is still playing reads as not ready, even if SetReady(true) was
        // called.
        return _ready && playerAnimation.IsIdle();
    }

    public void SetReady(bool ready)
    {
        _ready = ready;
    }

    public void setHealth(int number)
    {
        // This sets the value without updating heartsDisplay.
        _health = number;
    }
}
