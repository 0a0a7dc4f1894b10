/// <summary>
/// The cells of one column that tiles fall through down to its ground cell. changed marks a
/// column whose tiles must drop and refill once the running destruction is over.
/// </summary>
public class ContainerColumn
{
	public bool changed;
}
