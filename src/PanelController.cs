using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows panels by name. The first display in a scene makes the panel from its prefab
/// Resources/Panels/&lt;name&gt; under the UI root; every display shows it in front and opens it.
/// </summary>
public static class PanelController
{
	private static Dictionary<UIPanelEnum, GameBasePanel> _panels = new Dictionary<UIPanelEnum, GameBasePanel>();
	private static HashSet<UIPanelEnum> _opened = new HashSet<UIPanelEnum>();

	public static void DisplayPanel(UIPanelEnum panelEnum, WindowInfo info = null)
	{
		GameBasePanel panel = GetPanel(panelEnum);
		if(panel == null)
		{
			Debug.LogError("No panel " + panelEnum);
			return;
		}
		panel.gameObject.SetActive(true);
		panel.transform.SetAsLastSibling();
		_opened.Add(panelEnum);
		panel.Open(info ?? new WindowInfo());
	}

	/// <summary>
	/// Closes and hides an open panel; a panel that is not open is left alone.
	/// </summary>
	public static void HidePanel(UIPanelEnum panelEnum)
	{
		GameBasePanel panel;
		if(!HasPanelOpened(panelEnum) || !_panels.TryGetValue(panelEnum, out panel) || panel == null)
		{
			_opened.Remove(panelEnum);
			return;
		}
		_opened.Remove(panelEnum);
		panel.Close();
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// True between DisplayPanel and HidePanel, while the panel lives.
	/// </summary>
	public static bool HasPanelOpened(UIPanelEnum panelEnum)
	{
		GameBasePanel panel;
		return _opened.Contains(panelEnum) && _panels.TryGetValue(panelEnum, out panel) && panel != null;
	}

	private static GameBasePanel GetPanel(UIPanelEnum panelEnum)
	{
		GameBasePanel panel;
		// A panel destroyed with its scene reads as null here and is made again.
		if(_panels.TryGetValue(panelEnum, out panel) && panel != null)
		{
			return panel;
		}
		Transform prefab = GameObjectUtil.LoadGameObject("Panels/" + panelEnum.ToString());
		UIRoot root = GameObjectUtil.FindObjectByType<UIRoot>();
		if(prefab == null || root == null)
		{
			return null;
		}
		Transform tran = GameObjectUtil.InstantiateObject(prefab);
		tran.parent = root.transform;
		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		panel = tran.GetComponent<GameBasePanel>();
		_panels[panelEnum] = panel;
		_opened.Remove(panelEnum);
		return panel;
	}
}
