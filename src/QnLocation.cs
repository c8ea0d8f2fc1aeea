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
		// With an element event the tap comes through it, which also honours blocked input.
		QnEvent qnEvent = GetComponent<QnEvent>();
		if (qnEvent != null && qnEvent.PointerUpAction == null)
		{
			qnEvent.PointerUpAction = Clicked;
		}
	}

	/// <summary>
	/// Takes back what QnGlobals keeps for this location: unlock, score, highscore, stars, plays.
	/// </summary>
	public void LoadSavedValues()
	{
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		if (globals == null)
		{
			return;
		}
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
		if (GetComponent<QnEvent>() == null)
		{
			Clicked();
		}
	}

	private void Clicked()
	{
		if (locked)
		{
			return;
		}
		QnGame game = TGlobalSingleton<QnGame>.Instance;
		if (game != null && game.disabledInput)
		{
			return;
		}
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		if (hud != null)
		{
			LoadSavedValues();
			hud.ShowLocationInfo(this);
		}
	}

	public string GetActualLocationName()
	{
		if (string.IsNullOrEmpty(actualLocationName))
		{
			return locationName;
		}
		QnGame game = TGlobalSingleton<QnGame>.Instance;
		if (game == null)
		{
			return actualLocationName;
		}
		return game.GetLocalText(actualLocationName);
	}

	/// <summary>
	/// Unlocks the location, for good.
	/// </summary>
	public void Enable()
	{
		locked = false;
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		if (globals != null)
		{
			globals.UnlockLocation(locationName);
		}
	}

	public void PlayUnlockAnim()
	{
		QnElement element = GetComponent<QnElement>();
		if (element != null)
		{
			element.Animate(1);
		}
	}
}
