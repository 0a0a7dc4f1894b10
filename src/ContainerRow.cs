using System.Collections.Generic;

/// <summary>
/// One row of the board's cells, left to right.
/// </summary>
public class ContainerRow
{
	public List<TileContainerBase> rowContainers = new List<TileContainerBase>();
}
