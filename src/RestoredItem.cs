/*
 * Restore result for many IDs; it starts as FAILED with an empty ID list.
 */
using System.Collections.Generic;

public class RestoredItem
{
	public PurchaseResultEnum result;

	public List<string> id;

    public RestoredItem()
    {
        result = PurchaseResultEnum.FAILED;
        id = new List<string>();
    }
}
