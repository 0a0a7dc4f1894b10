/*
 * Each cast wraps one Physics2D call with a fixed direction, so callers pick a direction by method
 * name and pass only the origin, reach and layer mask. The single-hit casts return the first
 * collider struck, and the All variants return every collider along the ray. The diagonal
 * directions are built once and shared by all calls. The forward cast alone takes its origin from
 * this object's transform.
 */
using UnityEngine;

/// <summary>
/// Casts 2D rays from a tile or blocker: forward (a point test under the caster) and along the
/// eight board directions, the first hit or all hits nearest first.
/// </summary>
public class RayCaster : MonoBehaviour
{
	/// <summary>
	/// Normalized so each diagonal is a unit vector like the straight ones; for example, (1, 1)
	/// becomes about (0.707, 0.707).
	/// </summary>
	private static readonly Vector2 _leftUp = new Vector2(-1f, 1f).normalized;
	private static readonly Vector2 _rightUp = new Vector2(1f, 1f).normalized;
	private static readonly Vector2 _leftDown = new Vector2(-1f, -1f).normalized;
	private static readonly Vector2 _rightDown = new Vector2(1f, -1f).normalized;

	/// <summary>
	/// A zero direction makes this a test of colliders under the transform's position, so the
	/// infinite distance has no effect. A miss gives a hit whose collider is null.
	/// </summary>
	public RaycastHit2D CastRayForward(int layerMask)
	{
		return Physics2D.Raycast(transform.position, Vector2.zero, Mathf.Infinity, layerMask);
	}

	/// <summary>
	/// Returns exactly what CastRayForward returns for the same mask.
	/// </summary>
	public RaycastHit2D EditorCastRayForward(int layerMask)
	{
		return CastRayForward(layerMask);
	}

	/// <summary>
	/// Only colliders on layerMask within distance of the given origin count; the nearest one is
	/// returned.
	/// </summary>
	public RaycastHit2D CastRayUp(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, Vector2.up, distance, layerMask);
	}

	public RaycastHit2D CastRayDown(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, -Vector2.up, distance, layerMask);
	}

	public RaycastHit2D CastRayLeft(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, -Vector2.right, distance, layerMask);
	}

	public RaycastHit2D CastRayRight(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, Vector2.right, distance, layerMask);
	}

	public RaycastHit2D CastRayLeftUp(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, _leftUp, distance, layerMask);
	}

	public RaycastHit2D CastRayRightUp(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, _rightUp, distance, layerMask);
	}

	public RaycastHit2D CastRayLeftDown(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, _leftDown, distance, layerMask);
	}

	public RaycastHit2D CastRayRightDown(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.Raycast(origin, _rightDown, distance, layerMask);
	}

	/// <summary>
	/// RaycastAll returns the hits ordered nearest first, and an empty array when the ray strikes
	/// nothing.
	/// </summary>
	public RaycastHit2D[] CastRayUpAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, Vector2.up, distance, layerMask);
	}

	public RaycastHit2D[] CastRayDownAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, -Vector2.up, distance, layerMask);
	}

	public RaycastHit2D[] CastRayLeftAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, -Vector2.right, distance, layerMask);
	}

	public RaycastHit2D[] CastRayRightAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, Vector2.right, distance, layerMask);
	}

	public RaycastHit2D[] CastRayLeftUpAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, _leftUp, distance, layerMask);
	}

	public RaycastHit2D[] CastRayRightUpAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, _rightUp, distance, layerMask);
	}

	public RaycastHit2D[] CastRayLeftDownAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, _leftDown, distance, layerMask);
	}

	public RaycastHit2D[] CastRayRightDownAll(Vector3 origin, float distance, int layerMask)
	{
		return Physics2D.RaycastAll(origin, _rightDown, distance, layerMask);
	}
}
