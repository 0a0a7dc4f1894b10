using System.Collections.Generic;

/// <summary>
/// The cells above or below a cell, nearest first. Some callers read it as a list and others as
/// an array.
/// </summary>
public class ContainerList : List<TileContainerBase>
{
	public int Length
	{
		get { return Count; }
	}

	public static implicit operator TileContainerBase[](ContainerList list)
	{
		return list.ToArray();
	}
}
