/// <summary>
/// The data a state sequence hands to each of its states.
/// </summary>
public class StateDataObject
{
}
