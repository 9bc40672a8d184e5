/// <summary>
/// One objective line and its sub-objectives. objectiveStatus holds a Status as an int, the way
/// ObjectiveManager saves it.
/// </summary>
public class Objective
{
	public enum Status
	{
		NOT_YET_DISPLAYED = 0,
		DISPLAYING = 1,
		DISPLAYED = 2,
		COMPLETED = 3
	}
	
	public string objectiveText;
	public int objectiveStatus;
	public Objective[] subObjectives;
}
