/// <summary>
/// What an item used in a level did, for the HUD: the item, the blood and moves it gave, and
/// whether it was used as the level ended (a continue).
/// </summary>
public class ItemUseStatic
{
	public ItemType itemType;
	public float addBlood;
	public int addMoves;
	public bool inGameEnd;
}
