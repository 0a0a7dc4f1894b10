using UnityEngine;

/// <summary>
/// Changes scene. Panels die with the old scene; PanelController loads them again on demand.
/// </summary>
public static class Loader
{
	public static void LoadScene(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}
}
