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

	/// <summary>
	/// The font size in English and in Chinese; SetText applies the current language's.
	/// </summary>
	public int ENFontSize;
	public int ZHFontSize;

	public void SetText(string value)
	{
		int size = Language.CurrentLanguage() == LanguageCode.ZH ? ZHFontSize : ENFontSize;
		if(size > 0)
		{
			textMeshPro.fontSize = size;
		}
		text = value;
	}
}
