using UnityEngine;

/// <summary>
/// Wraps the TextMeshPro text on the same object: its text, and IsOpen to show or hide it.
/// Disabling the controller hides the text too.
/// </summary>
public class TextMeshProController : MonoBehaviour
{
	private bool _isOpen = true;

	public TextMeshPro textMeshPro
	{
		get
		{
			TextMeshPro tmp = GetComponent<TextMeshPro>();
			return tmp != null ? tmp : gameObject.AddComponent<TextMeshPro>();
		}
	}

	public string text
	{
		get { return textMeshPro.text; }
		set { textMeshPro.text = value; }
	}

	public bool IsOpen
	{
		set
		{
			_isOpen = value;
			textMeshPro.enabled = value && enabled;
		}
	}

	void OnEnable()
	{
		textMeshPro.enabled = _isOpen;
	}

	void OnDisable()
	{
		textMeshPro.enabled = false;
	}
}
