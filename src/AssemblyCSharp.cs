/// <summary>
/// TileBase.cs imports this namespace, which the rest of the game puts nothing in.
/// </summary>
namespace AssemblyCSharp
{
	internal static class NamespaceMarker
	{
	}
}
