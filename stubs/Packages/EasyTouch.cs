// Stand-in for EasyTouch: static touch events that carry a Gesture. The player's finger (the host
// and tests) touches through Tap and Swipe, which raise the events in EasyTouch's order over the
// player's frames.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 startPosition;
	public float actionTime;
	public EasyTouch.SwipeType swipe;
}

public static class EasyTouch
{
	public enum SwipeType { None, Left, Right, Up, Down, Other }

	public delegate void TouchHandler(Gesture gesture);

	public static event TouchHandler On_TouchStart;
	public static event TouchHandler On_TouchDown;
	public static event TouchHandler On_TouchUp;
	public static event TouchHandler On_SimpleTap;
	public static event TouchHandler On_SwipeStart;
	public static event TouchHandler On_Swipe;
	public static event TouchHandler On_SwipeEnd;

	static Vector2 finger;

	public static Vector2 GetFingerPosition(int fingerIndex) { return finger; }

	/// <summary>A short touch at a screen point: touch start, up, then a simple tap.</summary>
	public static void Tap(Vector2 screen)
	{
		finger = screen;
		var g = new Gesture { position = screen, startPosition = screen };
		On_TouchStart?.Invoke(g);
		On_TouchDown?.Invoke(g);
		Player.Step();
		g.actionTime = Player.FrameTime;
		On_TouchUp?.Invoke(g);
		On_SimpleTap?.Invoke(g);
		Player.Step();
	}

	/// <summary>A finger drawn from one screen point to another over the given seconds (one
	/// frame at least): touch start, swipe start, a swipe and a touch-down each frame, then swipe
	/// end and touch up with the swipe's direction.</summary>
	public static void Swipe(Vector2 from, Vector2 to, float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Player.FrameTime));
		finger = from;
		var g = new Gesture { position = from, startPosition = from };
		On_TouchStart?.Invoke(g);
		On_TouchDown?.Invoke(g);
		On_SwipeStart?.Invoke(g);
		for (int i = 1; i <= frames; i++)
		{
			Player.Step();
			finger = Vector2.Lerp(from, to, (float)i / frames);
			g.position = finger;
			g.actionTime = i * Player.FrameTime;
			g.swipe = Direction(to - from);
			On_TouchDown?.Invoke(g);
			On_Swipe?.Invoke(g);
		}
		On_SwipeEnd?.Invoke(g);
		On_TouchUp?.Invoke(g);
		Player.Step();
	}

	static SwipeType Direction(Vector2 d)
	{
		if (d.x == 0f && d.y == 0f) return SwipeType.None;
		if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) return d.x > 0f ? SwipeType.Right : SwipeType.Left;
		return d.y > 0f ? SwipeType.Up : SwipeType.Down;
	}
}
