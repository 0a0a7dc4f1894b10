using UnityEngine;

/// <summary>
/// Builds each scene's root objects when the engine loads it by name, as the scene files would:
/// the login scene first (with the managers that live for the whole game), then "UITest" (the
/// map). Every scene has an NGUI root with its camera and a CurveLibrary holding the exception
/// toast.
/// </summary>
public static class SceneBootstrap
{
	public const string FirstScene = "Login";

	/// <summary>
	/// The number of levels in Config/Level_Config; it must change with that file.
	/// </summary>
	private const int LEVEL_COUNT = 9;

	public static void Build(string sceneName)
	{
		if(sceneName == FirstScene)
		{
			BuildManagers();
			BuildUI();
			PanelController.DisplayPanel(UIPanelEnum.LoginPanel);
		}
		else if(sceneName == "UITest")
		{
			BuildMap();
			BuildUI();
			PanelController.DisplayPanel(UIPanelEnum.MapPanel);
		}
	}

	private static void BuildManagers()
	{
		if(GameManager.Instance() != null)
		{return;}
		GameObject go = new GameObject("GameManager");
		Object.DontDestroyOnLoad(go);
		TileGameManager tileGameManager = go.AddComponent<TileGameManager>();
		// Settings the host saves: talk to the game server, sign in through the phone's social SDK.
		tileGameManager.isConnectServer = PlayerPrefs.GetInt("ConnectServer", 0) == 1;
		tileGameManager.isFacebookOnPhone = PlayerPrefs.GetInt("FacebookOnPhone", 0) == 1;
		tileGameManager.idCount = LEVEL_COUNT;
		go.AddComponent<GameConfigManager>().currentConfigName = GameConfigEnum.Default;
		go.AddComponent<ConnectionManager>();
		go.AddComponent<GameManager>();
	}

	private static void BuildUI()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();

		GameObject library = new GameObject("CurveLibrary");
		library.transform.parent = root.transform;
		GameObject toast = new GameObject("ExceptionTran");
		toast.transform.parent = library.transform;
		UISprite background = toast.AddComponent<UISprite>();
		background.spriteName = "Exception_BG";
		background.enabled = false;
		GameObject label = new GameObject("Label");
		label.transform.parent = toast.transform;
		toast.AddComponent<ExceptionTran>().label = label.AddComponent<UILabel>();
		toast.GetComponent<ExceptionTran>().label.enabled = false;

		CurveLibrary curves = library.AddComponent<CurveLibrary>();
		curves.curve01 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
		curves.curve02 = AnimationCurve.Linear(0f, 1f, 1f, 1.1f);
		curves.curve03 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.2f), new Keyframe(1f, 1f));
		curves.curve04 = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		curves.curve05 = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		curves.curve06 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.05f), new Keyframe(1f, 1f));
		curves.curve07 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, -0.05f), new Keyframe(1f, 1f));
		curves.curve10 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, -0.05f), new Keyframe(1f, 1f));
	}

	/// <summary>
	/// The map's world: the tk2d camera it scrolls (also the main camera), the paths the levels
	/// lie on, and BackGroundControl with the parents of its buttons, tiles, clouds, gifts and
	/// avatars, the player's own avatar among them.
	/// </summary>
	private static void BuildMap()
	{
		GameObject camera = new GameObject("tk2dCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.localPosition = new Vector3(0f, -9f, -7f);

		GameObject paths = new GameObject("PhotoPath");
		paths.SetActive(false);
		PhotoPath photoPath = paths.AddComponent<PhotoPath>();
		photoPath.tweenPath01 = paths.AddComponent<LeanTweenPath>();
		photoPath.tweenPath01.vec3 = new Vector3[] { new Vector3(0f, -9f, 0f), new Vector3(3f, 3f, 0f), new Vector3(-3f, 15f, 0f), new Vector3(0f, 27f, 0f) };
		photoPath.tweenPath02 = paths.AddComponent<LeanTweenPath>();
		photoPath.tweenPath02.vec3 = new Vector3[] { new Vector3(0f, 27f, 0f), new Vector3(3f, 39f, 0f), new Vector3(-3f, 51f, 0f), new Vector3(0f, 63f, 0f) };
		paths.SetActive(true);

		GameObject map = new GameObject("BackGroundControl");
		map.SetActive(false);
		BackGroundControl control = map.AddComponent<BackGroundControl>();
		control._bgParent = MapPart(map, "Background");
		control._levelParent = MapPart(map, "Levels");
		control._cloudsParent = MapPart(map, "Clouds");
		control._giftTran = MapPart(map, "Gifts");
		control.friendParent = MapPart(map, "Players");
		Transform me = MapPart(control.friendParent.gameObject, "Me");
		me.gameObject.AddComponent<tk2dSprite>().spriteName = "Player_Me";
		control._playerSelf = me.gameObject.AddComponent<PlayerPosInfo>();
		map.SetActive(true);
	}

	private static Transform MapPart(GameObject parent, string name)
	{
		GameObject part = new GameObject(name);
		part.transform.parent = parent.transform;
		return part.transform;
	}
}
