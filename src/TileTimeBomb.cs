using UnityEngine;

/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does, and shows the
/// moves left on its fuse (the level's durability, 5 when none is given). Each finished move
/// burns one; at none left the bomb goes off, taking the eight cells around it.
/// </summary>
public class TileTimeBomb : TileNormal
{
	private bool _listening;

	public TileTimeBomb(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileTDestroyState = new TileTDestroyState(this);
	}

	public override void Update()
	{
		base.Update();
		if (_tile.durability <= 0)
		{
			_tile.durability = 5;
		}
		ShowFuse();
		if (!_listening)
		{
			_listening = true;
			TileGameManager.Instance.OnMoveFinishedEvent += OnMoveFinished;
		}
	}

	private void OnMoveFinished(int moves)
	{
		if (_tile == null || !_tile.gameObject.activeSelf || _tile.currentTile != this || !TestStationaryState())
		{
			return;
		}
		_tile.durability--;
		ShowFuse();
		if (_tile.durability <= 0)
		{
			stateMachine.ChangeState(tileTDestroyState, null);
		}
	}

	private void ShowFuse()
	{
		tk2dTextMesh fuse = _tile.GetComponentInChildren<tk2dTextMesh>();
		if (fuse != null)
		{
			fuse.text = _tile.durability.ToString();
		}
	}
}
