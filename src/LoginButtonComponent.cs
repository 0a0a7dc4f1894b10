using UnityEngine;

/// <summary>
/// A login button and the way it signs in. buttonTran is the button's own transform, since
/// LoginPanel listens on it and matches clicks against this object.
/// </summary>
public class LoginButtonComponent : MonoBehaviour
{
	public Transform buttonTran;
	public LoginTypeEnum loginEnum;
}
