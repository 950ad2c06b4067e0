/*
 * Holds one duelist's networked state and plays each round on both machines. On the server it
 * registers with ShowdownManager, and the local instance registers itself as localPlayer. A
 * client's command stores the chosen action and has the manager check all actions. The manager's
 * RPCs then play the outcome, remove a heart when this player was left open to a shot, and on the
 * server mark the round finished so CheckRoundLogic can go on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace TapTapShoot
{
    /// <summary>
    /// The networked duelist that ShowdownManager drives: this machine's player plays on the
    /// player side of the screen, the other one on the enemy side.
    /// </summary>
    public class Player : NetworkBehaviour
    {
        public int playerId;
        public PlayerState state = PlayerState.Choose;
        public int ammo;
        public int health = 3;
        public bool finishedRound;
        public HeartsDisplay heartsDisplay;

        public override void OnStartServer()
        {
            ShowdownManager.singleton.AddPlayer(this);
        }

        public override void OnStartLocalPlayer()
        {
            ShowdownManager.singleton.localPlayer = this;
        }

        [ClientRpc]
        public void RpcShowHearts()
        {
            // isLocalPlayer differs on each machine, so each puts its own hearts on the player
            // spot and the other's on the enemy spot.
            heartsDisplay.heartsLocation = isLocalPlayer ? ShowdownManager.singleton.playerHeartsLocation : ShowdownManager.singleton.enemyHeartsLocation;
            heartsDisplay.SetHealth(health, isLocalPlayer);
            heartsDisplay.AddHearts();
        }

        [Command]
        public void CmdSendAction(PlayerState chosen)
        {
            state = chosen;
            ShowdownManager.singleton.CheckPlayerActions();
        }

        [ClientRpc]
        public void RpcPlayOutcome(PlayerState played, bool otherShot)
        {
            StartCoroutine(PlayOutcome(played, otherShot));
        }

        IEnumerator PlayOutcome(PlayerState played, bool otherShot)
        {
            // Waits for the whole animation before removing a heart or reporting, so the round
            // ends only after the clip has played.
            yield return StartCoroutine(GuiHandler().PlayAction((int)played, ammo, otherShot));
            // The opening that CheckRoundLogic punishes: reloading, failing, or shooting empty.
            if (otherShot && (played == PlayerState.Relode || played == PlayerState.Failed || (played == PlayerState.Shoot && ammo <= 0)))
            {
                heartsDisplay.RemoveHeart();
            }
            // Only the server's copy reports, so CheckRoundLogic runs on the server once per
            // player each round.
            if (isServer)
            {
                finishedRound = true;
                ShowdownManager.singleton.CheckRoundLogic();
            }
        }

        [ClientRpc]
        public void RpcPlayEndGame(bool win)
        {
            GuiHandler().PlayEndGame(win);
        }

        PlayerGUIHandler GuiHandler()
        {
            return isLocalPlayer ? ShowdownManager.singleton.playerGuiHandler : ShowdownManager.singleton.enemyGuiHandler;
        }
    }
}
