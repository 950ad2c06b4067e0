/*
 * Hosts an online match through Unity's matchmaker. CreateRoom names a room with three random
 * digits and requests it. On success, OnMatchCreate listens on port 9000 and starts hosting.
 * CancleRoomCreate asks to destroy the room by the id saved there.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHost : MonoBehaviour
{
    private NetworkMatch _matchMaker;
    private ulong _netId;

    private void Awake()
    {
        _matchMaker = gameObject.AddComponent<NetworkMatch>();
    }

    private void Start()
    {
        NetworkManager.singleton.StartMatchMaker();
    }

    public void CreateRoom()
    {
        // The int Range excludes 10, so each digit is 1–9 and room names such as 472 never contain
        // 0.
        GetDigit digit = () => UnityEngine.Random.Range(1, 10);

        var digits = digit() + "" + digit() + "" + digit();
        GameOptions.singleton.currentMatchName = digits;
        // Up to 4 players, advertised, with no password.
        _matchMaker.CreateMatch(digits,4,true,"","","",0,0,OnMatchCreate);
    }

    public void OnMatchCreate (bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (!success)
        {
            Debug.LogError("Create match failed");
            return;
        }
        // Kept so the room can later be destroyed by its id.
        _netId = (ulong)matchInfo.networkId;
        NetworkServer.Listen(matchInfo,9000);
        NetworkManager.singleton.StartHost(matchInfo);
    }

    public void CancleRoomCreate()
    {
        _matchMaker.DestroyMatch((UnityEngine.Networking.Types.NetworkID)_netId, 0, OnMatchDestroy);
    }

    public void OnMatchDestroy (bool success, string extendedInfo)
    {
        
    }

    private delegate int GetDigit();
}
