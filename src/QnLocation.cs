using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A hidden-object location marker on a chapter map. Tapping an unlocked one opens its info
/// panel; its score, stars and plays come back from QnGlobals, where the unlock is kept too.
/// </summary>
public class QnLocation : MonoBehaviour, IPointerUpHandler
{
	// Name of the HO scene the location opens; the key of its saved values.
	public string locationName;
	// Localisation key of the shown name.
	public string actualLocationName;
	public int energyCost = 1;
	public int starCountValue = 0;
	public int highscore = 0;
	public int score = 0;
	public int hoPlays = 1;
	public Sprite thumbnail;
	public Sprite searchBack;
	// A locked location ignores taps until a LOCATION_UNLOCK action enables it.
	public bool locked = true;

	private void Start()
	{
		LoadSavedValues();
	}

	/// <summary>
	/// Takes back what QnGlobals keeps for this location: unlock, score, highscore, stars, plays.
	/// </summary>
	public void LoadSavedValues()
	{
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		if (globals.IsLocationUnlocked(locationName))
		{
			locked = false;
		}
		QnGlobals.QnLocationInfo info = globals.GetSavedLocation(locationName);
		if (info != null)
		{
			starCountValue = info.starCount;
			highscore = info.highscore;
			score = info.score;
			hoPlays = info.hoPlays;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (locked || TGlobalSingleton<QnGame>.Instance.disabledInput)
		{
			return;
		}
		LoadSavedValues();
		TPlainSingleton<QnHudController>.Instance.ShowLocationInfo(this);
	}

	public string GetActualLocationName()
	{
		return TGlobalSingleton<QnGame>.Instance.GetLocalText(actualLocationName);
	}

	/// <summary>
	/// Unlocks the location, for good.
	/// </summary>
	public void Enable()
	{
		locked = false;
		TGlobalSingleton<QnGlobals>.Instance.UnlockLocation(locationName);
	}

	public void PlayUnlockAnim()
	{
		GetComponent<QnElement>().Animate(1);
	}
}
