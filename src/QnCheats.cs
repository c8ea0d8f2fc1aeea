using UnityEngine;

/// <summary>
/// Debug cheat panel: its visibility and the open map's gameplay, whose actions can be jumped to.
/// </summary>
public class QnCheats : MonoBehaviour
{
	public QnGameplay gameplay;

	private bool _visible;

	public bool IsVisible()
	{
		return _visible;
	}

	/// <summary>
	/// Shows or hides the panel; shown on a map, it asks the scene for its gameplay.
	/// </summary>
	public void ToggleVisible()
	{
		_visible = !_visible;
		Debug.Log("Cheats " + (_visible ? "shown" : "hidden"));
		if (_visible)
		{
			TSceneCode script = QnScene.FindScript(QnUtil.GetActiveSceneName());
			if (script != null)
			{
				script.ShowGameplayCheat();
			}
		}
	}

	public void Hide()
	{
		_visible = false;
	}

	public void UpdateCheatGameplay(QnGameplay gameplay)
	{
		this.gameplay = gameplay;
	}
}
