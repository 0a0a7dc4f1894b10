/*
 * Social player record holding an ID, nickname, score, picture address and texture.
 */
using UnityEngine;


public class SocialPlayerInfo
{


	public string id;
	
	public string nickName;
	
	public int score;


	public string profilePictureAddress;
	
	public Texture2D thum;
}
