using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the princess and the witch: each frame it checks for a tap on the actor and counts down
/// to the next idle move. The spawner sets root, the parent both actors live under; the taps are
/// cast from the battle camera (tagged "ButtomCamera", else the main camera), which also carries
/// the camera shake.
/// </summary>
public abstract class Actor : MonoBehaviour
{
	public Animator animator;
	public Transform root;
	public CameraShake cameraShake;
	public Queue<ItemTypeEnum> itemTypeSequence;
	public bool magic1;
	public bool magic2;

	protected float randomTime;
	protected int _randomState;
	protected Camera _playerCamera;

	/// <summary>
	/// The idle timer that Awake and a tap set: the countdown to the next idle move.
	/// </summary>
	protected float time
	{
		get { return randomTime; }
		set { randomTime = value; }
	}

	public abstract void Combo(int combo);
	protected abstract void TouchActor();
	public abstract void RandomAction();
	public abstract void FreeTimeAction(int a);
	public abstract void PlayAnimation();
	public abstract void Play();

	protected virtual void Update()
	{
		if(_playerCamera == null)
		{
			GameObject camera = GameObject.FindGameObjectWithTag("ButtomCamera");
			_playerCamera = camera != null ? camera.GetComponent<Camera>() : Camera.main;
			if(_playerCamera != null && cameraShake == null)
			{
				cameraShake = _playerCamera.GetComponent<CameraShake>();
			}
		}
		TouchActor();
		RandomAction();
	}
}
