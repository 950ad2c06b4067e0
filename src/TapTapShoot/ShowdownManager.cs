/*
 * Runs a two-player networked match with UnityEngine.Networking. The server adds players in join
 * order: the first join shows a waiting message, and the second starts GameLoop on every client.
 * Each client shows the ready and start messages, then runs ActionSequence and sends its chosen
 * state through its local player. On the server, CheckPlayerActions plays the outcomes once no
 * player is still in Choose. CheckRoundLogic, once all players have finished, applies damage and
 * ammo and then either ends the game or resets the players and starts the next round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TapTapShoot
{
    public class ShowdownManager : NetworkBehaviour
    {
        /// <summary>
        /// Awake sets this, so the most recently woken instance is the one other code reaches.
        /// </summary>
        public static ShowdownManager singleton;
        public CanvasGroup exitGameCG;
        public WaitingMsgController waitingMSG;

        public GameObject readyMSG, startMSG, winMSG, lostMSG;
        public GameObject playerImageGO, enemyImageGO;
        public GameObject playerHeartsLocation, enemyHeartsLocation;
        public PlayerGUIHandler playerGuiHandler, enemyGuiHandler;

        /// <summary>
        /// GameLoop also uses this as the length of the ready message, 3 seconds.
        /// </summary>
        private const float DELAY_BEFORE_RETURN_TO_MENU = 3.0f;
        public string menuSceneName;

        public Player localPlayer;
        public List<Player> players = new List<Player>();
        public ActionHandler actionHandler;
        public TapHandler tapHandler;
        public int roundNumber = 0;
        public float tapSpeed;
        #region Game setup
        private void Awake()
        {
            singleton = this;
        }

        private void Update()
        {
            // Escape only reveals the exit panel. QuitGame is what actually leaves the match.
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                exitGameCG.alpha = 1;
                exitGameCG.interactable = true;
                exitGameCG.blocksRaycasts = true;
            }
        }

        public void QuitGame()
        {
            NetworkManager.singleton.StopHost();

            // This loads "Main Menu" by name, while ReturnToMainMenu uses menuSceneName.
            SceneManager.LoadScene("Main Menu");
        }
        #endregion

        #region Player setup
        [Server]
        public void AddPlayer(Player newPlayer)
        {
            players.Add(newPlayer);

            // Ids follow join order, so the first player gets 0 and the second gets 1.
            newPlayer.playerId = players.Count - 1;

            if(players.Count == 1)
            {
                RpcShowWaitingMsg(GameOptions.singleton.currentMatchName);
            }

            // The match starts on the second join and roundNumber goes from 0 to 1.
            if(players.Count == 2)
            {
                roundNumber++;
                RpcStartGame();
            }
        }
        #endregion

        #region Game logic
        [ClientRpc]
        public void RpcShowWaitingMsg(string matchName)
        {
            waitingMSG.Show();
            waitingMSG.SetMatchName(matchName);
        }

        [ClientRpc]
        public void RpcStartGame()
        {
            waitingMSG.Hide();

            StartCoroutine(GameLoop());
        }

        /// <summary>
        /// This runs on the server and asks each player to show its hearts on the clients.
        /// </summary>
        [Command]
        public void CmdShowHearts()
        {
            foreach (Player player in players)
            {
                player.RpcShowHearts();
            }
        }

        [Client]
        IEnumerator GameLoop()
        {
            readyMSG.SetActive(true);

            yield return new WaitForSeconds(DELAY_BEFORE_RETURN_TO_MENU);

            readyMSG.SetActive(false);

            // Show players hearts
            CmdShowHearts();

            startMSG.SetActive(true);

            yield return new WaitForSeconds(2);

            startMSG.SetActive(false);

            StartCoroutine(ActionSequence());
        }

        #region Actions
        [ClientRpc]
        void RpcChooseAction()
        {
            Debug.Log("Started choosing action");
            StartCoroutine(ActionSequence());
        }

        [Client]
        IEnumerator ActionSequence()
        {
            #region Tap Sequence
            // The second round gets the first round's result, so a miss in round one carries over.
            yield return tapHandler.TapSequence(tapSpeed);
            bool isSucceded = tapHandler.IsSucceded();
            yield return tapHandler.TapSequence(tapSpeed, isSucceded);
            isSucceded = tapHandler.IsSucceded();
            actionHandler.gameObject.SetActive(true);
            // The second argument is true when either tap round failed.
            yield return actionHandler.ActionSequence(10, !isSucceded);
            actionHandler.gameObject.SetActive(false);
            // This sends the choice to the server, where CheckPlayerActions waits for both
            // players.
            localPlayer.CmdSendAction(actionHandler.GetState());
            #endregion
        }
        #endregion

        Player OtherPlayer(Player currentPlayer)
        {
            // (id + 1) % 2 maps 0 to 1 and 1 to 0, so this relies on exactly two players.
            return players[(currentPlayer.playerId + 1) % 2];
        }

        [Server]
        bool AllPlayersChoseAction()
        {
            foreach (Player player in players)
            {
                // Choose is the value each player is reset to at the end of a round, so it means
                // no action has arrived yet.
                if (player.state == PlayerState.Choose)
                {
                    return false;
                }
            }

            return true;
        }

        [Server]
        bool AllPlayersFinishedPlaying()
        {
            foreach (Player player in players)
            {
                if (!player.finishedRound)
                {
                    return false;
                }
            }

            return true;
        }

        [Server]
        bool AllPlayersLives()
        {
            foreach (Player player in players)
            {
                if (player.health <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        [Server]
        public void CheckPlayerActions()
        {
            if(AllPlayersChoseAction())
            {
                foreach (Player player in players)
                {
                    Player otherPlayer = OtherPlayer(player);

                    // A shot counts only with ammo above 0. Choosing Shoot with 0 ammo does not
                    // threaten the other player.
                    bool otherShot = (otherPlayer.state == PlayerState.Shoot && otherPlayer.ammo > 0);

                    player.RpcPlayOutcome(player.state, otherShot);
                }
            }
        }

        [Server]
        public void CheckRoundLogic()
        {
            if (AllPlayersFinishedPlaying() == false)
            {
                return;
            }

            Debug.Log("Checking round logic for round: " + roundNumber);

            // Check damage
            foreach (Player player in players)
            {
                bool didPlayerGetHurt = false;

                // A player is exposed when reloading, failing the taps, or shooting with no ammo.
                // Evade is never exposed.
                didPlayerGetHurt = didPlayerGetHurt || (player.state == PlayerState.Relode);
                didPlayerGetHurt = didPlayerGetHurt || (player.state == PlayerState.Failed);
                didPlayerGetHurt = didPlayerGetHurt || (player.state == PlayerState.Shoot && player.ammo <= 0);

                Player otherPlayer = OtherPlayer(player);

                // For example, if A reloads while B shoots with 2 ammo, A loses one health. A
                // player who shoots with ammo is never exposed, so at most one player can be hurt
                // in a round.
                if (didPlayerGetHurt && (otherPlayer.state == PlayerState.Shoot && otherPlayer.ammo > 0))
                {
                    player.health = player.health - 1;

                    if (player.health <= 0)
                    {
                        // The return skips the ammo update and the reset, so no further round
                        // starts.
                        RpcGameDone(player.playerId);
                        PlayEndGameAnimation();
                        return;
                    }
                }
            }

            // Update ammo
            foreach (Player player in players)
            {
                switch (player.state)
                {
                    case PlayerState.Relode:
                        // There is no upper cap on ammo here.
                        player.ammo = player.ammo + 1;
                        break;
                    case PlayerState.Shoot:
                        // Max keeps ammo at 0 when shooting empty.
                        player.ammo = Mathf.Max(0, player.ammo - 1);
                        break;
                    default:
                        break;
                }
            }

            // Reset player variables
            foreach (Player player in players)
            {
                // Resetting to Choose keeps AllPlayersChoseAction false until both players send
                // again.
                player.state = PlayerState.Choose;
                player.finishedRound = false;
            }

            roundNumber++;
            // Each client starts a new ActionSequence.
            RpcChooseAction();
        }
        #endregion

        #region Game done

        public void PlayEndGameAnimation()
        {
            foreach (Player player in players)
            {
                // The survivor gets true and the player at 0 health or below gets false.
                player.RpcPlayEndGame(player.health > 0);
            }
        }
        [ClientRpc]
        public void RpcGameDone(int losingPlayerId)
        {
            // Each client compares its own local player's id, so one client shows the loss message
            // and the other shows the win message.
            if (localPlayer.playerId == losingPlayerId)
            {
                lostMSG.SetActive(true);
            }
            else
            {
                winMSG.SetActive(true);
            }

            StartCoroutine(ReturnToMainMenu());
        }

        // Return to main menu
        IEnumerator ReturnToMainMenu()
        {
            yield return new WaitForSeconds(DELAY_BEFORE_RETURN_TO_MENU);

            NetworkManager.singleton.StopHost();

            // Single mode unloads all loaded scenes before the menu opens.
            SceneManager.LoadScene(menuSceneName, LoadSceneMode.Single);
        }

        #endregion

    }
}
