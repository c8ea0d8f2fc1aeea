using System.Collections.Generic;

/// <summary>
/// Gameplay script of a map scene: its ordered actions, its objective definitions and the
/// countdown that follows its chapter end.
/// </summary>
[System.Serializable]
public class QnGameplay
{
	public List<QnGameAction> actions = new List<QnGameAction>();
	public ObjectivesData objectives = new ObjectivesData();
	// Seconds until the next chapter unlocks, and its coin price when paid at once.
	public int nextChapterTime;
	public int nextChapterCost;
}
