/*
 * Keeps a scroll list of online rooms up to date. Update counts down and calls Refresh every
 * TimeToRefresh seconds, starting on the first frame because the timer begins at 0. OnMatchList
 * rebuilds the list with one item per returned match, carrying its name and network id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public class MultiplayMainMenuFindRoom : MonoBehaviour
{
	public GameObject ScrollContent;
	public MultiplayMainMenuServerItem MultiplayMainMenuServerItem;
	public float TimeToRefresh;
	private float nextRefreshTimer;
	private NetworkMatch _matchMaker;

	private void Awake ()
	{
		_matchMaker = gameObject.AddComponent<NetworkMatch>();
	}

	public void Update()
	{
		nextRefreshTimer -= Time.deltaTime;

		if (nextRefreshTimer < 0)
		{
			nextRefreshTimer = TimeToRefresh;
			Refresh();
		}
	}

	public void Refresh()
	{
		// Requests the first page of at most 10 rooms, with no name filter and private rooms left
		// out.
		_matchMaker.ListMatches(0,10,"",true,0,0,OnMatchList);
	}

	public void OnMatchList (bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		// A failed request keeps the previous list; otherwise it is cleared before adding the new rooms.
		if (!success)
		{
			return;
		}
		foreach (Transform t in ScrollContent.transform)
		{
			Destroy(t.gameObject);
		}
		foreach (var match in matches)
		{
			var item =
				Instantiate(MultiplayMainMenuServerItem, Vector3.zero, Quaternion.identity, ScrollContent.transform);
			item.RoomName = match.name;
			item.NetId = (ulong)match.networkId;
		}

	}
}
