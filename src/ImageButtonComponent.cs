using UnityEngine;

/// <summary>
/// A tab button with two images: while SelectButton is true the tab can be chosen and shows its
/// normal image; while false it is the current tab and shows its chosen image.
/// </summary>
public class ImageButtonComponent : MonoBehaviour
{
	public UISprite _normalSprite;
	public UISprite _chosenSprite;

	public bool SelectButton
	{
		set
		{
			_normalSprite.enabled = value;
			_chosenSprite.enabled = !value;
		}
	}
}
