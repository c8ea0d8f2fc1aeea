/// <summary>
/// A character dialog of a scene: its name (a DIALOG action's name) and its lines as
/// localisation keys, shown one after another.
/// </summary>
[System.Serializable]
public class QnDialog
{
	public string name;
	public string[] lines;
}
