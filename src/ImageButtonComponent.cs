using UnityEngine;

/// <summary>
/// A tab button. SelectButton true means the tab can be chosen (it is not the current one); the
/// current tab shows its selected image.
/// </summary>
public class ImageButtonComponent : MonoBehaviour
{
	public UISprite _selectedSprite;

	public bool SelectButton
	{
		set
		{
			if(_selectedSprite != null)
			{
				_selectedSprite.enabled = !value;
			}
		}
	}
}
