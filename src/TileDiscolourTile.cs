using UnityEngine;

/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does, and takes another
/// of the level's colours after each finished move (the last one kept in previousElement).
/// </summary>
public class TileDiscolourTile : TileNormal
{
	private bool _listening;

	public TileDiscolourTile(Tile tile) : base(tile)
	{
	}

	public override void Update()
	{
		base.Update();
		if (!_listening)
		{
			_listening = true;
			TileGameManager.Instance.OnMoveFinishedEvent += OnMoveFinished;
		}
	}

	private void OnMoveFinished(int moves)
	{
		if (_tile == null || !_tile.gameObject.activeSelf || _tile.currentTile != this || !TestStationaryState() || _tile.isBlocked)
		{
			return;
		}
		_tile.previousElement = _tile.tileElementType;
		TileElementEnum next = _tile.previousElement;
		for (int i = 0; i < 20 && next == _tile.previousElement; i++)
		{
			next = ConditionConfig.Instance.RandomElement();
		}
		_tile.tileElementType = next;
		_tile.SetNormalTileItemType(next);
		_tile.ChangeEffect(next);
	}
}
