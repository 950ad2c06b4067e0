/*
 * One joinable room in the list. It shows the room name in its Text, and JoinGame asks its own
 * matchmaker to join the room by NetId with no password, starting a client on success or logging
 * an error.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;

public class MultiplayMainMenuServerItem : MonoBehaviour
{
	public Text RoomNameText;
	private NetworkMatch _matchMaker;

	public string RoomName
	{
		get { return RoomNameText.text; }
		set { RoomNameText.text = value; }
	}
	
	public ulong NetId { get; set; }

	private void Awake ()
	{
		_matchMaker = gameObject.AddComponent<NetworkMatch>();
	}

	public void JoinGame()
	{
		_matchMaker.JoinMatch((UnityEngine.Networking.Types.NetworkID)NetId,"","","",0,0,OnJoinInternetMatch);
	}

	private void OnJoinInternetMatch (bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success)
		{
			NetworkManager.singleton.StartClient(matchInfo);
		}
		else
		{
			Debug.LogError("Join match failed");
		}
	}
}
