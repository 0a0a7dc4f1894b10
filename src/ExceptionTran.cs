using UnityEngine;

/// <summary>
/// The toast that panels show their error and success messages in (GameBasePanel.PlayException).
/// The scene builds it hidden, under CurveLibrary.
/// </summary>
public class ExceptionTran : MonoBehaviour
{
	public UILabel label;
}
