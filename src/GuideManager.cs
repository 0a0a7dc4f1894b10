using UnityEngine;

/// <summary>
/// The tutorial of a level with a collider mask: each step shows its text (Guide.Step&lt;n&gt;) in
/// the HUD's guide group; skipping hides the guide.
/// </summary>
public class GuideManager
{
	private static GuideManager _instance;

	public static GuideManager Instance()
	{
		if(_instance == null)
		{
			_instance = new GuideManager();
		}
		return _instance;
	}

	public MenuPanel menuPanel;

	/// <summary>
	/// True once the guide may show (after the aim banner).
	/// </summary>
	public bool isShow;

	public int step;

	public void GoToStep(int index)
	{
		step = index;
		if(!isShow || menuPanel == null)
		{
			return;
		}
		menuPanel._guideGroup.gameObject.SetActive(true);
		menuPanel._guideLabel.text = Language.Get("Guide.Step" + index);
	}

	public void SkipGuid()
	{
		isShow = false;
		if(menuPanel == null)
		{
			return;
		}
		menuPanel._guideGroup.gameObject.SetActive(false);
		menuPanel._skipButton.gameObject.SetActive(false);
	}
}
