// Stand-in for the NGUI package: widgets that keep their text, sprite name and size (nothing is
// drawn), UIEventListener click/drag delegates (the host's "click" command calls onClick), and
// the panel, root and anchor containers the game touches.
using System.Linq;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public VoidDelegate onClick;
    public VectorDelegate onDrag;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    /// <summary>NGUI's camera only taps a control that is active and whose collider, if it has
    /// one, is enabled.</summary>
    public bool Tappable
    {
        get
        {
            Collider[] colliders = GetComponents<Collider>();
            return gameObject.activeInHierarchy && (colliders.Length == 0 || colliders.Any(c => c.enabled));
        }
    }

    public bool Click()
    {
        if (!Tappable) return false;
        if (onClick != null) onClick(gameObject);
        return true;
    }
}

public class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
    public float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public int width = 100;
    public int height = 100;
    public int depth;
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    public int depth;
}

public class UIRoot : MonoBehaviour
{
}

public class UICamera : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
}

/// <summary>Lays its active children out in a column, one cell apart, in their order.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -cellHeight * i++, 0f);
	}
}

/// <summary>Lays its active children out in a column, one cell apart, in their order.</summary>
public class UITable : UIGrid { }

/// <summary>A scroll view; its content goes back to the top.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}
