/*
 * Describes one match. matchedTiles starts empty, and the other fields keep default values until
 * set.
 */
using System.Collections.Generic;

public class TileMatchResult 
{
	public bool manuallyMoved;
	public TileMatchType matchType;
    public TileMatchDirection direction;
    public int convertTileIndex;
	public List<TileBehaviour> matchedTiles;


    public TileMatchResult()
    {
        matchedTiles = new List<TileBehaviour>();
    }
	
}
