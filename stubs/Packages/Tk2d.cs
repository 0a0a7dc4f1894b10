// Stand-in for 2D Toolkit: sprites keep the name of the sprite they show (nothing is drawn; every
// sprite's art is a blank unit square), text meshes keep their text, and a UI item, when tapped,
// sends its click message to its target as the scene wires it.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";
	public Vector3 scale = Vector3.one;

	public void SetSprite(string name) { spriteName = name; }

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return new tk2dSpriteDefinition(); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dUIItem : MonoBehaviour
{
	/// <summary>The object whose method of that name receives this item on a click.</summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	/// <summary>A tap: true when the item is active, enabled and wired to a target.</summary>
	public bool Click()
	{
		if (!isActiveAndEnabled || sendMessageTarget == null || SendMessageOnClickMethodName == "") return false;
		sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
		return true;
	}
}
