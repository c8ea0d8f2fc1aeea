using System.Collections.Generic;

/// <summary>
/// One step of a map scene's gameplay script. The name means the objective, dialog, location,
/// scene or method depending on the type; id is the index TSceneCode continues from.
/// </summary>
[System.Serializable]
public class QnGameAction
{
	public enum QnGameActionType
	{
		OBJECTIVE,
		DIALOG,
		LOCATION_UNLOCK,
		MINIGAME,
		CUSTOM,
		CHAPTER_END
	}

	public QnGameActionType type;
	public string name;
	public string id;
	public List<string> parameters = new List<string>();

	public QnGameAction(QnGameActionType type, string name)
	{
		this.type = type;
		this.name = name;
	}
}
