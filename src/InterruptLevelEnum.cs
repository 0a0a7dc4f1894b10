/// <summary>
/// Whether a running state gives way to a new sequence (Interrupt) or turns it away (Ignored).
/// </summary>
public enum InterruptLevelEnum
{
	Interrupt,
	Ignored
}
