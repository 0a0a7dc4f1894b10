using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The avatars standing on one level of the map: the player's own, which moves between levels,
/// and friends', spread side by side. A tap on them shows the friends' names.
/// </summary>
public class PlayerPosParent : MonoBehaviour
{
	public string levelID;
	public List<PlayerPosInfo> infoList = new List<PlayerPosInfo>();

	private const float SPACE = 0.6f;

	public void AddMePlayer(PlayerPosInfo self)
	{
		if(self == null)
		{return;}
		self.transform.parent = transform;
		if(!infoList.Contains(self))
		{
			infoList.Add(self);
		}
		ResetPlayerPos();
	}

	public void RemoveMePlayer(PlayerPosInfo self)
	{
		infoList.Remove(self);
		ResetPlayerPos();
	}

	public void AddPlayer(FriendsPosInfo info)
	{
		Transform prefab = GameObjectUtil.LoadGameObject("Component/PlayerPosInfo");
		PlayerPosInfo friend = GameObjectUtil.InstantiateObject(prefab).GetComponent<PlayerPosInfo>();
		friend.transform.parent = transform;
		friend.transform.localScale = Vector3.one;
		friend.name = "Friend-" + info.openid;
		friend.playerID = info.openid;
		infoList.Add(friend);
		ResetPlayerPos();
	}

	/// <summary>
	/// Takes the player's own avatar off this marker, so that it outlives the marker.
	/// </summary>
	public void ClearFriend(PlayerPosInfo self)
	{
		if(self != null && self.transform.parent == transform)
		{
			self.transform.parent = transform.parent;
			infoList.Remove(self);
		}
	}

	/// <summary>
	/// A tap on the level's avatars: each friend standing there shows their name on the map, until
	/// the next tap or swipe on the map lines the avatars up again.
	/// </summary>
	private void ShowFriendInfo(tk2dUIItem item)
	{
		foreach(PlayerPosInfo player in infoList)
		{
			if(player.playerID != ConnectionManager.Instance.OpenID)
			{
				FriendMapInfo info = new FriendMapInfo();
				info.friendId = player.playerID;
				info.infoPos = player.transform.position;
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnShowFriendInfo, info);
			}
		}
		TileGameManager.Instance.hasClickedPlayerButton = false;
	}

	/// <summary>
	/// Lines the avatars up side by side on the level (named after it, so that a tap can find it)
	/// and takes their name labels off the map.
	/// </summary>
	public void ResetPlayerPos()
	{
		name = "PlayerPosParent-" + levelID;
		for(int i = 0; i < infoList.Count; i++)
		{
			infoList[i].transform.localPosition = new Vector3((i - (infoList.Count - 1) / 2f) * SPACE, 0f, 0f);
		}
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUnShowFriendInfo);
	}
}
