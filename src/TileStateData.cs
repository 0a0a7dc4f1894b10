using UnityEngine;

/// <summary>
/// Per-tile working data passed between states. Every object reference stays null until something
/// assigns it.
/// </summary>
public class TileStateData 
{
	public Vector3 targetPosition;

	//used to convert special tiles
	public int yUnit; // 砖快的y轴位置 （根据砖快的y轴高度,一个整数单位YUnit = y轴实际距离）
	public bool isConverted;
	public bool isDoubleSpecial;

	public GameObject obj;
    public TileBehaviour sourceTile;
    public TileBehaviour switchTile;
    public TileConfigData tileConfigData;

	public TileContainerBase container;
	public TileContainerBase targetContainer;
    public TileElementEnum targetElementType;
    public ItemTypeEnum itemType; //other item only for special block

	public Gesture gesture;
	public tk2dTextMesh label;

    public int score;

    public TileTypeEnum tileType;
	
	public TileStateData()
	{
		targetPosition = Vector3.zero;
	}
}
