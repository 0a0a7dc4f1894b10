/// <summary>
/// The score a level needs for one star stage.
/// </summary>
public class StarStageModel
{
	public StarStageEnum starType;
	public int starScore;
}
