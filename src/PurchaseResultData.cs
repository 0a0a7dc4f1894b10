/// <summary>
/// Purchase outcome record holding a result, a money amount, reward points and an ID.
/// </summary>
public class PurchaseResultData
{


	public PurchaseResultEnum result;
	
	public float money;
	
	public int rewardPoints;
	
	public string id;


	public PurchaseResultData ()
	{
	}
}
