/*
 * Runs the game's on-screen HUD as a singleton. It holds the energy, coin, hint, magnet, star and
 * photo-piece counters, keeps their labels in step, and saves and restores them through Serialize
 * and Deserialize in one fixed field order. Energy regenerates one point per 120-second step
 * through a repeating EnergyTimer invoke that UpdateEnergy starts and stops, and Deserialize
 * credits the time passed since the last save. Most panels are QnElement objects opened with
 * Animate or Show and closed by a paired Hide method. Many of them share one black overlay whose
 * click action AssignBlackBackAction sets and HideBlackBack clears. Hidden-object play runs
 * through ShowHOHUD, the item-list and score methods, and PauseHo/ResumeHo, which pause the
 * countdown bar and the magnet together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UTNotifications;

/// <summary>
/// The HUD singleton also takes part in saving. Its public fields are wired in the inspector, and
/// its private state holds the counters, the timers and the overlay action. Most public methods are
/// button or scene-script entry points that change one panel and the shared state that goes with
/// it.
/// </summary>
public class QnHudController : TPlainSingleton<QnHudController>, QnSerializable
{
	public enum HoItemState
	{
		VISIBLE,
		FOUND
	}

	/// <summary>
	/// The ordinal values index _spendTypeImages in PlaySpendAnim, so ENERGY, CASH and STAR map to
	/// slots 0, 1 and 2 of that array.
	/// </summary>
	public enum SpendType
	{
		ENERGY,
		CASH,
		STAR
	}

	public Image _energyBarFill;

	public QnHoBar _hoBar;

	public QnHint _hint;

	public QnMagnet _qnMagnet;

	public QnObjectiveInfo _objectives;

	public QnShop _shop;

	public Sprite[] _objectiveIcons;

	/// <summary>
	/// Icons for the spend animation, kept in the same order as SpendType.
	/// </summary>
	public Sprite[] _spendTypeImages;

	public QnToggle _musicToggle;

	public QnToggle _sfxToggle;

	public QnToggle _cellularDataToggle;

	public TextMeshProUGUI _energy;

	public TextMeshProUGUI _coins;

	public TextMeshProUGUI _time;

	public TextMeshProUGUI _stars;

	public TextMeshProUGUI _hintText;

	public TextMeshProUGUI _magnetText;

	public TextMeshProUGUI _magnetCountdownText;

	public QnElement _hintMarker;

	public ParticleSystem _hintParticles;

	public ParticleSystem _hintParticlesPuff;

	private ParticleSystem.EmissionModule _hintParticlesEmission;

	public QnElement center;

	[Header("Top menu")]
	public GameObject[] _mainMenu;

	public QnHudPortal _backPortal;

	public QnElement _bottomLeftCircle;

	public QnElement _avatar;

	public QnElement _starsHolder;

	[Header("HO menu")]
	public TextMeshProUGUI[] _hoItems;

	public QnElement[] _hoSilItems;

	public GameObject[] _ho;

	public QnElement _hoDefault;

	public QnElement _hoSilouette;

	public QnElement _hoCollectionFrame;

	public QnElement _hoCollectionText;

	public QnElement _hoCollectionCountText;

	public GameObject _timerHolder;

	public QnElement _blackBack;

	public QnElement _hoScoreInfo;

	public QnElement _blackFade;

	[Header("Objectives menu")]
	public QnElement _objectiveInfo;

	public QnElement _objectiveInfoEvent;

	[Header("Settings menu")]
	public QnElement _settings;

	public QnElement _mainSettingsMenu;

	public QnElement _languageMenu;

	public Canvas _canvas;

	public QnElement _facebookBtn;

	public QnElement _facebookBtnText;

	public QnElement _objectivesArrow;

	public QnElement _hoBarHolder;

	public QnElement _magnet;

	public QnElement _magnetCollider;

	public QnElement _hoPausedMenu;

	public QnElement _hoScoreText;

	public QnElement _hoSearch;

	public QnElement _hoSearchBack;

	[Header("Out of stuff")]
	public QnElement _outOfStuff;

	public QnElement _energyAnim;

	public QnElement _energyAnimIcon;

	public QnElement _energyAnimValue;

	public QnElement _hoMiss;

	public QnElement _sceneCompleted;

	public QnElement _clueHand;

	public QnElement _outOfHelp;

	public QnElement _dailyReward;

	/// <summary>
	/// Star totals per chapter, indexed by chapter number minus one through the Stars property.
	/// Serialize and Deserialize handle only the first LastChapter entries.
	/// </summary>
	private int[] _starsValue = new int[100];

	/// <summary>
	/// Photo pieces per chapter, indexed the same way as _starsValue. The PhotoPiece setter rejects
	/// values above 6.
	/// </summary>
	private int[] _photoPieceValue = new int[100];

	private int _hintValue = 15;

	private int _magnetValue = 5;

	private int _coinsValue = 30;

	private int _energyValue;

	/// <summary>
	/// Energy cap. UpdateEnergy uses it for the label, for the bar fill and to decide whether
	/// regeneration runs. Deserialize reads it before the energy value.
	/// </summary>
	private int MAX_ENERGY;

	/// <summary>
	/// Seconds left until the next energy point, counted down once per second by EnergyTimer. Zero
	/// means no countdown is in progress, and UpdateEnergy resets it to ENERGY_TIMER_STEP when it
	/// starts from zero.
	/// </summary>
	private int _energyTimerValue;

	/// <summary>
	/// Seconds per regenerated energy point.
	/// </summary>
	private const int ENERGY_TIMER_STEP = 120;

	/// <summary>
	/// True while the EnergyTimer repeating invoke is scheduled. It keeps UpdateEnergy from
	/// scheduling a second one.
	/// </summary>
	private bool _energyTimerActive;

	/// <summary>
	/// Tracks whether the shared black overlay is up, so HideBlackBack fades it out only once.
	/// </summary>
	private bool _blackBackActive;

	[Header("Reward animation")]
	public QnElement _rewardAnimation;

	/// <summary>
	/// Callback that HideRewardAnimation runs and then clears. ShowRewardAnimation fires any
	/// earlier callback before it stores a new one.
	/// </summary>
	private Action onRewardAnimationHide;

	[Header("Out of help")]
	public Sprite[] _outOfHelpImages;

	public QnElement _outOfHelpImage;

	public QnElement _outOfHelpText;

	[Header("Tutorial")]
	public QnElement _tutorialArrow;

	public QnElement _tutorialCircles;

	public QnElement _tutorialBox;

	public QnElement _tutorialBoxText;

	public QnElement _tutorialBoxLarge;

	public QnElement _tutorialBoxLargeText;

	public QnElement _tutorialHintPh;

	public QnElement _tutorialMagnetPh;

	public QnElement _tutorialMissclickPh;

	public QnElement _tutorialItemsFastCollectingPh;

	public QnElement skipTutorialButton;

	[Header("Notify dialog")]
	public QnElement _notifyDialog;

	public QnElement _notifyDialogButton;

	public QnElement _notifyDialogButtonText;

	public QnElement _notifyDialogText;

	public QnElement _notifyDialogBack;

	public QnElement _notifyDialogLoading;

	[Header("HO clue")]
	public QnElement _hoClueWindow;

	public QnElement _hoClueWindowItem;

	public QnElement _hoClueWindowTitle;

	public QnElement _hoFlyawayHolder;

	[Header("Loading")]
	public QnElement _loading;

	public QnElement _loadingBarFill;

	public QnElement _loadingTips;

	public QnElement _loadingBar;

	[Header("Black notification")]
	public QnElement _blackNotificationBar;

	public TextMeshProUGUI _blackNotificationText;

	public QnElement _collectionFlyawayTarget;

	[Header("Unlock location")]
	public QnElement _unlockLocationDialog;

	public QnElement _unlockLocationDialogText;

	public QnElement _unlockLocationDialogImage;

	[Header("New chapter")]
	public QnElement _newChapterScreen;

	public QnElement _newChapterScreenAnim;

	public QnElement _newChapterLocked;

	public QnElement _newChapterUnlocked;

	public QnElement _newChapterWeeks;

	public QnElement _newChapterDays;

	public QnElement _newChapterTime;

	public QnElement _newChapterPrice;

	public QnElement _newChapterFbShare;

	public QnElement _newChapterThumbnail;

	public QnElement _newChapterText;

	public QnElement _newChapterTitleText;

	public Sprite _latestChapterThumbnail;

	[Header("Question dialog")]
	public QnElement _questionDialog;

	public QnElement _questionDialogText;

	public QnElement _questionDialogYes;

	public QnElement _questionDialogNo;

	public QnElement _gpgButton;

	public QnElement _gpgButtonText;

	public QnElement _outOfHelpShopItem;

	[Header("Instructions")]
	public QnElement _instructions;

	public QnElement _payOrWaitInstruction;

	[Header("Reward window")]
	public QnElement _rewardWindow;

	public QnElement _rewardWindowTitle;

	public QnElement _rewardWindowRewardItem;

	public QnElement _hoMagnetTutorial;

	public QnElement _hoZoomInTut;

	public QnElement _hoZoomOutTut;

	public QnElement _hoZoomScroll;

	public QnElement _hoZoomInTutMouse;

	public QnElement _hoZoomOutTutMouse;

	public QnElement _hoZoomMoveMouse;

	[Header("Special offer")]
	public QnElement _specialOffer;

	public QnElement _specialOfferButton;

	public QnElement _specialOfferCountdown;

	public QnElement _scrambleTutorial;

	public QnElement _freeGiftButton;

	public QnElement _watchVideoButton;

	public QnElement _spinningWheelButton;

	[Header("Star spend")]
	public QnElement _starSpendHolder;

	public QnElement _starSpendStar;

	[Header("Video")]
	public QnElement _video;

	public UnityEngine.Video.VideoPlayer _videoPlayer;

	public VideoClip[] _videoClips;

	public QnElement _videoText;

	public Animation _animatedTextObject;

	[Header("Spinning Wheel")]
	public QnElement _spinningWheelWindow;

	[Header("Exit game")]
	public QnElement _areYouSureDialog;

	public QnElement _exitButton;

	public Sprite _starExchangeEnergy;

	public Sprite _starExchangeCash;

	public Sprite _photoPiece;

	/// <summary>
	/// Shop tab and item indexes that ShowOutOfHelp uses to pick the offered shop item: the Hint
	/// pair for type 0 and the Magnet pair for type 1.
	/// </summary>
	public int _outOfHelpHintTab;

	public int _outOfHelpHintItem;

	public int _outOfHelpMagnetTab;

	public int _outOfHelpMagnetItem;

	[Header("To be continued")]
	public QnElement toBeContinuedScreen;

	[Header("Help")]
	public QnElement helpScreen;

	[Header("Reset game dialog")]
	public QnElement resetScreenDialog;

	[Header("Full game button")]
	public QnElement purchaseFullGameButton;

	/// <summary>
	/// Reused for the m:ss energy countdown text on every tick, so no new builder is made each
	/// second.
	/// </summary>
	private StringBuilder _energyStringBuilder = new StringBuilder();

	/// <summary>
	/// True while the objectives panel is closed. Unfold, Fold, Toggle and Enable keep it in step,
	/// and the new-chapter screen reads it to decide whether to touch the overlay.
	/// </summary>
	private bool _objectivesInfoFolded = true;

	/// <summary>
	/// World-space resting point of the magnet. ActivateMagnet converts it to canvas space for the
	/// start position.
	/// </summary>
	private Vector3 _magnetStartPosition = new Vector3(0f, 2.5f, -4f);

	[HideInInspector]
	private string[] _fontsNames = new string[2] { "BebasNeue Regular SDF", "BebasNeue Regular SDF" };

	/// <summary>
	/// Awake fills only the first _fontsNames.Length slots.
	/// </summary>
	public TMP_FontAsset[] _fonts = new TMP_FontAsset[5];

	/// <summary>
	/// Action run when the player clicks the black overlay. When it is null, overlay clicks do
	/// nothing.
	/// </summary>
	private Action _blackBackAction;

	/// <summary>
	/// Run once when the reward window closes, then cleared.
	/// </summary>
	private Action _rewardWindowCloseAction;

	public bool magnetActive;

	/// <summary>
	/// Running hidden-object score. ResetHoScore zeroes it, and UpdateHoScore, SetAccuracyScore and
	/// SetTimeScore add to it.
	/// </summary>
	private int _hoScore;

	private int _accuracyScore;

	private int _timeScore;

	/// <summary>
	/// Score before the accuracy bonus, captured by SetAccuracyScore and passed to the score panel.
	/// </summary>
	private int _baseScore;

	/// <summary>
	/// Star count the location had before the current play. GainedLastStar compares against it.
	/// </summary>
	private int _previousHoStars;

	/// <summary>
	/// Pool of flyaway objects copied from the children of _hoFlyawayHolder in Awake and handed out
	/// in turn by GetFlyaway.
	/// </summary>
	private GameObject[] _hoFlyaways;

	/// <summary>
	/// One-based index of the last flyaway handed out; 0 means none has been handed out yet.
	/// </summary>
	private int _lastFlyaway = 0;

	/// <summary>
	/// Box that CalculateSilouetteSpriteSize fits every silhouette sprite into.
	/// </summary>
	private Vector2 _hoSilouetteSize = new Vector2(90f, 90f);

	private bool _dailyRewardAnimation;

	private bool _shopRewardAnimation;

	private bool _outOfHelpRewardAnimation;

	/// <summary>
	/// While true, HideBlackBack leaves the overlay up. EnterLocation and HideZoomScrollTutorial
	/// reset it to false.
	/// </summary>
	private bool _keepBb;

	/// <summary>
	/// Guards ExitGame so the quit dialog opens only once until HideAreYouSureDialog clears the
	/// flag.
	/// </summary>
	private bool _exitDialogShown;

	[HideInInspector]
	public bool green;

	[HideInInspector]
	public bool scrollTutorial;

	private Coroutine _connectionRoutine;

	/// <summary>
	/// Setting the cap goes through UpdateEnergy, so the label, the fill and the regeneration timer
	/// react at once. For example, raising the cap above the current energy starts the countdown.
	/// </summary>
	public int MaxEnergy
	{
		get
		{
			return MAX_ENERGY;
		}
		set
		{
			MAX_ENERGY = value;
			UpdateEnergy(_energyValue);
		}
	}

	public bool EnergyTimerActive
	{
		get
		{
			return _energyTimerActive;
		}
	}

	public int PreviousHoStars
	{
		get
		{
			return _previousHoStars;
		}
		set
		{
			_previousHoStars = value;
		}
	}

	/// <summary>
	/// Star count for the current chapter. Chapter 0 reads as 0 and ignores writes. Setting it does
	/// not refresh the label; UpdateStars and IncreaseTotalStarsCount do that.
	/// </summary>
	public int Stars
	{
		get
		{
			if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter > 0)
			{
				return _starsValue[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter - 1];
			}
			return 0;
		}
		set
		{
			if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter > 0)
			{
				_starsValue[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter - 1] = value;
			}
		}
	}

	/// <summary>
	/// Chapter 0 reads as 0 and ignores writes. Values above 6 are dropped, so setting 7 leaves the
	/// old count in place.
	/// </summary>
	public int PhotoPiece
	{
		get
		{
			if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter > 0)
			{
				return _photoPieceValue[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter - 1];
			}
			return 0;
		}
		set
		{
			if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter > 0 && value <= 6)
			{
				_photoPieceValue[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter - 1] = value;
			}
		}
	}

	/// <summary>
	/// Writes go through UpdateEnergy, so assigning a value below MaxEnergy starts regeneration.
	/// </summary>
	public int Energy
	{
		get
		{
			return _energyValue;
		}
		set
		{
			UpdateEnergy(value);
		}
	}

	public int Hint
	{
		get
		{
			return _hintValue;
		}
		set
		{
			_hintValue = value;
			_hintText.text = _hintValue.ToString();
		}
	}

	public int Coins
	{
		get
		{
			return _coinsValue;
		}
		set
		{
			_coinsValue = value;
			_coins.text = _coinsValue.ToString();
		}
	}

	public int Magnet
	{
		get
		{
			return _magnetValue;
		}
		set
		{
			_magnetValue = value;
			_magnetText.text = _magnetValue.ToString();
		}
	}

	/// <summary>
	/// The order of steps matters. The emission module and the flyaway pool are cached before any
	/// hint or flyaway call can use them. Stars are zeroed and coins set to 30 before the first
	/// label refresh. The video-end and scene-loaded handlers are attached once, for the
	/// singleton's lifetime.
	/// </summary>
	private void Awake()
	{
		_blackNotificationBar.Deactivate();
		_hintParticlesEmission = _hintParticles.emission;
		_timerHolder.SetActive(false);
		toBeContinuedScreen.Hide(0f, true);
		// Builds the path "Fonts/<name>/<name>" for each name. Resources.Load returns null when no
		// asset of that type sits at the path.
		for (int i = 0; i < _fontsNames.Length; i++)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Fonts/");
			stringBuilder.Append(_fontsNames[i]);
			stringBuilder.Append("/");
			stringBuilder.Append(_fontsNames[i]);
			_fonts[i] = Resources.Load<TMP_FontAsset>(stringBuilder.ToString());
		}
		// Children are copied in hierarchy order, and GetFlyaway cycles through them in that
		// order.
		_hoFlyaways = new GameObject[_hoFlyawayHolder.transform.childCount];
		for (int j = 0; j < _hoFlyawayHolder.transform.childCount; j++)
		{
			_hoFlyaways[j] = _hoFlyawayHolder.transform.GetChild(j).gameObject;
			_hoFlyaways[j].transform.localScale = Vector3.one;
		}
		for (int k = 0; k < _starsValue.Length; k++)
		{
			_starsValue[k] = 0;
		}
		_coinsValue = 30;
		// With the default _energyValue of 0 and a positive cap, this already starts the
		// regeneration timer before any save is loaded.
		UpdateEnergy(_energyValue);
		UpdateCoins(_coinsValue);
		UpdateStarsCount();
		_videoPlayer.loopPointReached += _videoPlayer_loopPointReached;
		SceneManager.sceneLoaded += SceneWasLoaded;
		_facebookBtn.Hide(0f, true);
		// The purchase button is hidden once the game is bought or on desktop players. The next
		// check shows it again when isFacebook is set and the game is not bought.
		if (TGlobalSingleton<QnGlobals>.Instance.fullGamePurchased || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			purchaseFullGameButton.Hide(0f, true);
		}
		if (TGlobalSingleton<QnGlobals>.Instance.isFacebook && !TGlobalSingleton<QnGlobals>.Instance.fullGamePurchased)
		{
			purchaseFullGameButton.Show();
		}
	}

	/// <summary>
	/// Handler for the PurchasedFullGame event. It refreshes the objectives and the play count,
	/// then removes itself so it runs once per subscription.
	/// </summary>
	private void UnlockedGame()
	{
		UpdateObjectives(TSceneCode.Instance.gameplay.objectives);
		UpdateHoPlays();
		TGlobalSingleton<QnPurchasing>.Instance.PurchasedFullGame -= UnlockedGame;
	}

	/// <summary>
	/// Called when the cutscene clip ends. It pauses the player, hides the picture by making the
	/// RawImage transparent and notifies the scene script. It then sets music volume back to the
	/// stored "MusicOn" preference, which counts as 1 when the key is missing.
	/// </summary>
	private void _videoPlayer_loopPointReached(UnityEngine.Video.VideoPlayer source)
	{
		_videoPlayer.Pause();
		_videoPlayer.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnCutsceneComplete");
		int musicOn = 1;
		if (PlayerPrefs.HasKey("MusicOn"))
		{
			musicOn = PlayerPrefs.GetInt("MusicOn");
		}
		Debug.Log("MusicOn: " + musicOn);
		TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(musicOn, 0.1f, true, false);
	}

	/// <summary>
	/// Hands out pooled flyaways round-robin. With 3 children the counter runs 1, 2, 3 and then
	/// wraps to 1, returning elements 0, 1, 2, 0.
	/// </summary>
	public GameObject GetFlyaway()
	{
		_lastFlyaway++;
		if (_lastFlyaway > _hoFlyawayHolder.transform.childCount)
		{
			_lastFlyaway = 1;
		}
		return _hoFlyaways[_lastFlyaway - 1];
	}

	/// <summary>
	/// The field order here is the save format and must match Deserialize exactly. The star and
	/// photo loops each write LastChapter entries, so a save made with LastChapter 3 holds 3 + 3
	/// ints between the coin count and the energy value.
	/// </summary>
	public void Serialize(int version, QnBinaryWriter writer)
	{
		writer.WriteInt(MAX_ENERGY);
		writer.WriteInt(_coinsValue);
		for (int i = 0; i < TGlobalSingleton<QnGlobals>.Instance.LastChapter; i++)
		{
			writer.WriteInt(_starsValue[i]);
		}
		for (int j = 0; j < TGlobalSingleton<QnGlobals>.Instance.LastChapter; j++)
		{
			writer.WriteInt(_photoPieceValue[j]);
		}
		writer.WriteInt(_energyValue);
		writer.WriteBool(_energyTimerActive);
		writer.WriteInt(_energyTimerValue);
		// The save time is stored as text in the invariant culture's format. Deserialize parses it
		// back the same way to work out offline energy regen.
		writer.WriteString(DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
		writer.WriteInt(_hintValue);
		writer.WriteInt(_magnetValue);
	}

	/// <summary>
	/// Reads the fields in Serialize's order and refreshes the coin, star, hint and magnet labels
	/// as it goes. If the timer was running at save time, it credits the time spent offline. The
	/// final UpdateEnergy shows the result and restarts regeneration when energy is below the cap.
	/// </summary>
	public void Deserialize(int version, QnBinaryReader reader)
	{
		MAX_ENERGY = reader.ReadInt();
		_coinsValue = reader.ReadInt();
		UpdateCoins(_coinsValue);
		// How many entries are read depends on LastChapter at load time. It must equal the value
		// used when saving, or every later field is read from the wrong position.
		for (int i = 0; i < TGlobalSingleton<QnGlobals>.Instance.LastChapter; i++)
		{
			_starsValue[i] = reader.ReadInt();
		}
		for (int j = 0; j < TGlobalSingleton<QnGlobals>.Instance.LastChapter; j++)
		{
			_photoPieceValue[j] = reader.ReadInt();
		}
		UpdateStarsCount();
		_energyValue = reader.ReadInt();
		bool timerWasActive = reader.ReadBool();
		_energyTimerValue = reader.ReadInt();
		string savedTime = reader.ReadString();
		_hintValue = reader.ReadInt();
		_magnetValue = reader.ReadInt();
		_hintText.text = _hintValue.ToString();
		_magnetText.text = _magnetValue.ToString();
		if (timerWasActive)
		{
			DateTime utcNow = DateTime.UtcNow;
			DateTime dateTime;
			// Saves from before the invariant format hold the device culture's format.
			if (!DateTime.TryParse(savedTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
			{
				// DateTime.Parse uses the current culture and throws if the text still cannot be
				// parsed.
				dateTime = DateTime.Parse(savedTime);
			}
			// Worked example with the 120 s step: the saved timer is 50 and 300 s passed.
			// gainedEnergy is 2, remainder is 60 and remainingTimer is -10. So one extra point is
			// added and the timer becomes 110, and energy rises by 3 in total before clamping.
			int elapsedSeconds = (int)(utcNow - dateTime).TotalSeconds;
			int gainedEnergy = elapsedSeconds / ENERGY_TIMER_STEP;
			int remainder = elapsedSeconds % ENERGY_TIMER_STEP;
			int remainingTimer = _energyTimerValue - remainder;
			// A result of zero or below means the countdown in progress finished while away. That
			// point is granted, and the overshoot is taken off a fresh step.
			if (remainingTimer <= 0)
			{
				_energyValue++;
				_energyTimerValue = ENERGY_TIMER_STEP + remainingTimer;
			}
			else
			{
				_energyTimerValue -= remainder;
			}
			_energyValue += gainedEnergy;
			// At or above the cap no countdown should remain, so the timer is zeroed before
			// clamping, and UpdateEnergy then stops any running timer.
			if (_energyValue >= MAX_ENERGY)
			{
				_energyTimerValue = 0;
			}
			_energyValue = Mathf.Clamp(_energyValue, 0, MAX_ENERGY);
		}
		UpdateEnergy(_energyValue);
	}

	/// <summary>
	/// Fades the countdown bar in and starts it. HideHoBar stops the countdown before fading the
	/// bar out.
	/// </summary>
	public void StartHoBarCountdown()
	{
		_hoBarHolder.GroupFadeIn(0.3f, 1f);
		_hoBar.StartCountdown();
	}

	public void HideHoBar()
	{
		_hoBar.StopCountdown();
		_hoBarHolder.GroupFadeOut(0.3f, 0f);
	}

	public void IncreaseTotalStarsCount()
	{
		Stars++;
		UpdateStarsCount();
	}

	/// <summary>
	/// Sets the current chapter's stars and refreshes the label.
	/// </summary>
	public void UpdateStars(int value)
	{
		Stars = value;
		UpdateStarsCount();
	}

	public void UpdateStarsCount()
	{
		_stars.text = Stars.ToString();
	}

	public void SetBackPortal(string sceneName)
	{
		_backPortal._destination = sceneName;
	}

	/// <summary>
	/// Returns the font asset at the first matching name, or null when no name matches.
	/// </summary>
	public TMP_FontAsset GetFontObject(string fontName)
	{
		for (int i = 0; i < _fontsNames.Length; i++)
		{
			if (_fontsNames[i].CompareTo(fontName) == 0)
			{
				return _fonts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reactivates every non-null main menu object, hides the hidden-object and portal UI, and
	/// refreshes the offer, gift, video and wheel buttons.
	/// </summary>
	public void ShowMainMenuHUD()
	{
		foreach (GameObject gameObject in _mainMenu)
		{
			if (!(gameObject == null))
			{
				gameObject.SetActive(true);
			}
		}
		HideHOHUD();
		HidePortal();
		ShowAvatar();
		ShowStarterPackButton();
		ShowFreeGiftButton();
		ShowWatchVideoButton();
		ShowSpinningWheelButton();
	}

	/// <summary>
	/// Clears the overlay and deactivates the special offer panel.
	/// </summary>
	public void ShowStarterPackButton()
	{
		HideBlackBack();
		_specialOffer.Deactivate();
	}

	/// <summary>
	/// Shows the gift button once at least 24 hours of local time have passed since LastInvite;
	/// after 23.5 hours it stays hidden.
	/// </summary>
	public void ShowFreeGiftButton()
	{
		TimeSpan timeSpan = DateTime.Now - TGlobalSingleton<QnGlobals>.Instance.LastInvite;
		if (timeSpan.TotalHours >= 24.0)
		{
			_freeGiftButton.Show();
		}
		else
		{
			_freeGiftButton.Hide(0f, true);
		}
	}

	public void ShowWatchVideoButton()
	{
	}

	public void ShowSpinningWheelButton()
	{
		_spinningWheelButton.Show();
	}

	public void ShowVideoAd()
	{
		TGlobalSingleton<QnShop>.Instance.WatchVideo();
	}

	public void ShowStarsHolder()
	{
		_starsHolder.Show();
	}

	public void HideStarsHolder()
	{
		_starsHolder.Hide(0f, true);
	}

	/// <summary>
	/// Skips objects that are already inactive, and hides each side button only if it is showing.
	/// </summary>
	public void HideMainMenuHUD()
	{
		foreach (GameObject gameObject in _mainMenu)
		{
			if (!(gameObject == null) && gameObject.activeInHierarchy)
			{
				gameObject.SetActive(false);
			}
		}
		if (_specialOfferButton.gameObject.activeInHierarchy)
		{
			_specialOfferButton.Hide(0f, true);
		}
		if (_watchVideoButton.gameObject.activeInHierarchy)
		{
			_watchVideoButton.Hide(0f, true);
		}
		if (_freeGiftButton.gameObject.activeInHierarchy)
		{
			_freeGiftButton.Hide(0f, true);
		}
		if (_spinningWheelButton.gameObject.activeInHierarchy)
		{
			_spinningWheelButton.Hide(0f, true);
		}
	}

	/// <summary>
	/// Sets the label text, scrambled in scrambled locations, and plays "anim_03" on the parent
	/// Animator only while the label is active.
	/// </summary>
	public void SetHoItem(int index, string name)
	{
		UpdateHoItemTextRoutine(_hoItems[index], name);
		if (_hoItems[index].gameObject.activeInHierarchy)
		{
			_hoItems[index].transform.parent.GetComponent<Animator>().Play("anim_03");
		}
	}

	/// <summary>
	/// Plays the parent's "anim_03" when the item is active, then swaps the sprite and refits it to
	/// the silhouette box.
	/// </summary>
	public void SetHoSilItem(int index, Sprite sprite)
	{
		if (_hoSilItems[index].gameObject.activeInHierarchy)
		{
			_hoSilItems[index].transform.parent.GetComponent<Animator>().Play("anim_03");
		}
		_hoSilItems[index]._image.sprite = sprite;
		_hoSilItems[index]._image.rectTransform.sizeDelta = CalculateSilouetteSpriteSize(_hoSilItems[index]._image);
	}

	/// <summary>
	/// Fits the sprite inside _hoSilouetteSize and keeps its aspect ratio. SetNativeSize first
	/// gives the sprite's own size, and the larger of the width and height ratios is used as the
	/// divisor. A 180x90 sprite in a 90x90 box gives ratios 2 and 1, so the result is 90x45. The
	/// image is left at native size; callers assign the returned value to sizeDelta.
	/// </summary>
	private Vector2 CalculateSilouetteSpriteSize(Image original)
	{
		float targetHeight = _hoSilouetteSize.y;
		float targetWidth = _hoSilouetteSize.x;
		original.SetNativeSize();
		float nativeHeight = original.rectTransform.sizeDelta.y;
		float heightRatio = nativeHeight / targetHeight;
		float nativeWidth = original.rectTransform.sizeDelta.x;
		float widthRatio = nativeWidth / targetWidth;
		float ratio = (widthRatio > heightRatio) ? widthRatio : heightRatio;
		return new Vector2(original.rectTransform.sizeDelta.x / ratio, original.rectTransform.sizeDelta.y / ratio);
	}

	/// <summary>
	/// Finds the label by its GameObject name, which holds the unscrambled item text. It plays
	/// "anim_02" on that label and on the silhouette at the same index when next is empty, and
	/// "anim_01" otherwise. Only the first match is handled.
	/// </summary>
	public void UpdateHoItem(string name, string next, Sprite nextItemSprite)
	{
		for (int i = 0; i < _hoItems.Length; i++)
		{
			if (_hoItems[i].name == name)
			{
				if (next == string.Empty)
				{
					if (_hoItems[i].gameObject.activeInHierarchy)
					{
						_hoItems[i].transform.parent.GetComponent<Animator>().Play("anim_02");
					}
					if (_hoSilItems[i].gameObject.activeInHierarchy)
					{
						_hoSilItems[i].transform.parent.GetComponent<Animator>().Play("anim_02");
					}
				}
				else
				{
					if (_hoItems[i].gameObject.activeInHierarchy)
					{
						_hoItems[i].transform.parent.GetComponent<Animator>().Play("anim_01");
					}
					if (_hoSilItems[i].gameObject.activeInHierarchy)
					{
						_hoSilItems[i].transform.parent.GetComponent<Animator>().Play("anim_01");
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Unlike UpdateHoItem, this does not stop at the first match: every label with that name gets
	/// the next text. The sprite is swapped only when one is given.
	/// </summary>
	public void UpdateHoItemText(string name, string next, Sprite nextSprite)
	{
		for (int i = 0; i < _hoItems.Length; i++)
		{
			if (_hoItems[i].name == name)
			{
				UpdateHoItemTextRoutine(_hoItems[i], next);
				if (nextSprite)
				{
					UpdateHoItemSpriteRoutine(i, nextSprite);
				}
			}
		}
	}

	/// <summary>
	/// In scrambled locations the shown text is scrambled, but the GameObject name always gets the
	/// plain text, so name lookups in this class keep matching.
	/// </summary>
	private void UpdateHoItemTextRoutine(TextMeshProUGUI textHolder, string text)
	{
		if (TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.SCRAMBLED)
		{
			textHolder.text = QnUtil.ScrambleHoItemName(text);
		}
		else
		{
			textHolder.text = text;
		}
		textHolder.name = text;
	}

	private void UpdateHoItemSpriteRoutine(int i, Sprite sprite)
	{
		_hoSilItems[i]._image.sprite = sprite;
		_hoSilItems[i]._image.rectTransform.sizeDelta = CalculateSilouetteSpriteSize(_hoSilItems[i]._image);
	}

	/// <summary>
	/// Converts the matching label's canvas position to world space through the main camera. An
	/// unknown name logs a warning and returns the origin.
	/// </summary>
	public Vector3 GetHoItemFlyawayPosition(string itemName)
	{
		for (int i = 0; i < _hoItems.Length; i++)
		{
			if (_hoItems[i].name == itemName)
			{
				return QnUtil.CalculatePositionFromRectTransformToTransform(_canvas, _hoItems[i].transform.position, Camera.main);
			}
		}
		Debug.LogWarning("Unable to find flyaway location for: " + itemName);
		return Vector3.zero;
	}

	public void ActivateBackPortal()
	{
		_backPortal.Click();
	}

	/// <summary>
	/// Hides the main menu, enables all hidden-object objects and shows one of the three layout
	/// frames for the type; any other type leaves the frames unchanged. The countdown bar stays
	/// hidden until StartHoBarCountdown runs. Hint and magnet start values are set only once the
	/// tutorial is done.
	/// </summary>
	public void ShowHOHUD(QnGlobals.HoType type)
	{
		HideMainMenuHUD();
		for (int i = 0; i < _ho.Length; i++)
		{
			_ho[i].SetActive(true);
		}
		if (type == QnGlobals.HoType.DEFAULT)
		{
			_hoDefault.Show();
			_hoSilouette.Hide(0f, true);
			_hoCollectionFrame.Hide(0f, true);
		}
		else if (type == QnGlobals.HoType.SILOUETTE)
		{
			_hoSilouette.Show();
			_hoDefault.Hide(0f, true);
			_hoCollectionFrame.Hide(0f, true);
		}
		else if (type == QnGlobals.HoType.COLLECTION)
		{
			_hoCollectionFrame.Show();
			_hoDefault.Hide(0f, true);
			_hoSilouette.Hide(0f, true);
		}
		HideHoBar();
		if (TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted)
		{
			_hint.SetStartHintValues();
			_qnMagnet.SetStartMagnetValues();
		}
	}

	/// <summary>
	/// Returns the displayed text, which is scrambled in scrambled locations. The plain name is
	/// kept on the GameObject name.
	/// </summary>
	public string GetHoItemAtIndex(int index)
	{
		return _hoItems[index].text;
	}

	public void HideHOHUD()
	{
		for (int i = 0; i < _ho.Length; i++)
		{
			if (_ho[i].activeInHierarchy)
			{
				_ho[i].SetActive(false);
			}
		}
	}

	public void HidePortal()
	{
		_backPortal.gameObject.SetActive(false);
	}

	public void ShowAvatar()
	{
		_avatar.gameObject.SetActive(true);
		_bottomLeftCircle.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the portal in place of the avatar. The bottom-left circle stays on in both modes.
	/// </summary>
	public void ShowBackPortal()
	{
		_backPortal.gameObject.SetActive(true);
		_avatar.gameObject.SetActive(false);
		_bottomLeftCircle.gameObject.SetActive(true);
	}

	/// <summary>
	/// Has the same effect as the Coins setter.
	/// </summary>
	public void UpdateCoins(int val)
	{
		_coinsValue = val;
		_coins.text = _coinsValue.ToString();
	}

	/// <summary>
	/// Refreshes the label, e.g. "25/30", and the fill, 25/30 ≈ 0.83. Falling below the cap while
	/// idle starts the per-second EnergyTimer and schedules a local notification for when energy
	/// would be full. With cap 30 and energy 25 that is 5 × 120 = 600 s. Reaching the cap while the
	/// timer runs stops it.
	/// </summary>
	public void UpdateEnergy(int value)
	{
		_energyValue = value;
		_energy.text = _energyValue + "/" + MAX_ENERGY;
		float fillAmount = Mathf.Clamp01((float)_energyValue / MAX_ENERGY);
		_energyBarFill.fillAmount = fillAmount;
		if (_energyValue < MAX_ENERGY && !_energyTimerActive)
		{
			// A nonzero value is a countdown carried over, for example from a save, and it is kept
			// instead of starting a full step.
			if (_energyTimerValue == 0)
			{
				_energyTimerValue = ENERGY_TIMER_STEP;
			}
			_energyTimerActive = true;
			_timerHolder.SetActive(true);
			InvokeRepeating("EnergyTimer", 0.0001f, 1f);
			int delayInSeconds = (MAX_ENERGY - _energyValue) * ENERGY_TIMER_STEP;
			UTNotifications.Manager.Instance.ScheduleNotification(delayInSeconds, TGlobalSingleton<QnGame>.Instance.GetLocalText("notification_title"), TGlobalSingleton<QnGame>.Instance.GetLocalText("notification_text_energy"), 0, null, "default", 0);
		}
		else if (_energyValue >= MAX_ENERGY && _energyTimerActive)
		{
			StopEnergyTimer();
		}
	}

	/// <summary>
	/// Deducts only when enough energy exists; otherwise returns false and changes nothing.
	/// </summary>
	public bool SpendEnergy(int value)
	{
		if (value <= _energyValue)
		{
			UpdateEnergy(_energyValue - value);
			PlaySpendAnim(SpendType.ENERGY, value);
			return true;
		}
		return false;
	}

	public bool SpendCoins(int value)
	{
		if (value <= _coinsValue)
		{
			PlaySpendAnim(SpendType.CASH, value);
			UpdateCoins(_coinsValue - value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 1 when a positive amount was spent and 0 otherwise. One star animation plays
	/// whatever the amount: 5 stars and value 2 leave 3 stars and play one animation. Value 0
	/// returns 0 and changes nothing, and a value above Stars also changes nothing.
	/// </summary>
	public float SpendStars(int value, QnObjective objective)
	{
		float result = 0f;
		if (value <= Stars)
		{
			if (value > 0)
			{
				SpendStar(objective);
				result = 1f;
			}
			UpdateStars(Stars - value);
		}
		return result;
	}

	/// <summary>
	/// Resets stale particles if the marker is hidden, places the marker over the world position,
	/// starts the hint cooldown and schedules ResetHint after 2 s.
	/// </summary>
	public void SendHintTo(Vector3 position)
	{
		if (_hintMarker && !_hintMarker.gameObject.activeInHierarchy)
		{
			ResetHint();
		}
		_hintMarker.FadeIn(0.3f, 1f);
		_hintMarker.transform.position = QnUtil.CalculatePositionFromTransformToRectTransform(_canvas, position, Camera.main);
		_hint.StartHintCooldown();
		Invoke("ResetHint", 2f);
	}

	/// <summary>
	/// Coroutine that waits 0.1 s, then moves the hint particles toward the target by up to 10
	/// units per frame and emits a 50-particle puff there. The loop ends as soon as either x or y
	/// equals the target.
	/// </summary>
	private IEnumerator HintFlyaway(Vector3 position)
	{
		yield return new WaitForSeconds(0.1f);
		_hintParticlesEmission.enabled = true;
		position = QnUtil.CalculatePositionFromTransformToRectTransform(_canvas, position, Camera.main);
		while (_hintParticles.transform.position.x != position.x && _hintParticles.transform.position.y != position.y)
		{
			_hintParticles.transform.position = Vector2.MoveTowards(_hintParticles.transform.position, position, 10f);
			yield return null;
		}
		_hintParticlesPuff.transform.position = position;
		_hintParticlesPuff.Emit(50);
		yield return null;
	}

	/// <summary>
	/// Cancels any pending scheduled ResetHint first, so a direct call is not followed by a second
	/// reset later. The particles return to the hint button, and the marker fades out if it is
	/// visible.
	/// </summary>
	public void ResetHint()
	{
		base.CancelInvoke("ResetHint");
		_hintParticlesEmission.enabled = false;
		if (_hint)
		{
			_hintParticles.transform.position = _hint.transform.position;
		}
		if (_hintMarker && _hintMarker.gameObject.activeInHierarchy)
		{
			_hintMarker.FadeOut(0.3f, 0f);
		}
	}

	/// <summary>
	/// Runs every second while regeneration is active; 125 becomes 124 and shows "2:04". At 0 it
	/// stops the timer before adding the point. Because _energyTimerActive is then false,
	/// UpdateEnergy starts a new 120 s step if energy is still below the cap.
	/// </summary>
	private void EnergyTimer()
	{
		_energyTimerValue--;
		int minutes = _energyTimerValue / 60;
		int seconds = _energyTimerValue % 60;
		ClearEnergyStringBuilder();
		_energyStringBuilder.Append(minutes);
		_energyStringBuilder.Append(":");
		_energyStringBuilder.Append(seconds.ToString("D2"));
		_time.text = _energyStringBuilder.ToString();
		_shop.UpdateEnergyCountdown(_time.text);
		if (_energyTimerValue == 0)
		{
			StopEnergyTimer();
			UpdateEnergy(_energyValue + 1);
		}
	}

	private void StopEnergyTimer()
	{
		base.CancelInvoke("EnergyTimer");
		_energyTimerActive = false;
		_timerHolder.SetActive(false);
	}

	/// <summary>
	/// Setting Length to 0 empties the builder, and Capacity 0 also trims its storage.
	/// </summary>
	private void ClearEnergyStringBuilder()
	{
		_energyStringBuilder.Length = 0;
		_energyStringBuilder.Capacity = 0;
	}

	/// <summary>
	/// Fills and opens the location panel and makes this location the selected one, which
	/// EnterLocation, ReplayHO and the score panel read. The overlay gets no click action, so
	/// clicking outside does not close the panel.
	/// </summary>
	public void ShowLocationInfo(QnLocation targetLocation)
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_in");
		_hoSearch._qnLocationInfo.SetInfo(targetLocation.actualLocationName, targetLocation.energyCost.ToString(), targetLocation.starCountValue, targetLocation.highscore, TGlobalSingleton<QnGlobals>.Instance.GetNextStarScore(targetLocation.score, targetLocation.starCountValue));
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation = new QnGlobals.QnLocationInfo(targetLocation);
		_hoSearchBack._image.sprite = targetLocation.searchBack;
		_hoSearch.Animate(1);
		AssignBlackBackAction(null);
	}

	public void HideLocationInfo()
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_out");
		HideBlackBack();
		_hoSearch.Animate(2);
	}

	/// <summary>
	/// Ignored while input is disabled or no action is set. Otherwise it runs the action first and
	/// then hides the overlay.
	/// </summary>
	public void BlackBackClick()
	{
		if (!TGlobalSingleton<QnGame>.Instance.disabledInput && _blackBackAction != null)
		{
			_blackBackAction();
			HideBlackBack();
		}
	}

	/// <summary>
	/// Does nothing when the overlay is down or _keepBb holds it. Clearing the action means a later
	/// click cannot run it again.
	/// </summary>
	public void HideBlackBack()
	{
		if (_blackBackActive && !_keepBb)
		{
			_blackBack.FadeOut(0.3f, 0f);
			_blackBackActive = false;
			_blackBackAction = null;
		}
	}

	/// <summary>
	/// Without fade the overlay is only activated and keeps its current alpha; with fade it fades
	/// to half opacity over 0.3 s. Each call replaces any earlier action.
	/// </summary>
	public void AssignBlackBackAction(Action a, bool fade = false)
	{
		_blackBack.Activate();
		_blackBackActive = true;
		_blackBackAction = a;
		if (fade)
		{
			_blackBack.FadeIn(0.3f, 0.5f);
		}
	}

	/// <summary>
	/// Does nothing when no location is selected. The scene switch comes first, and the info panel
	/// is hidden only if its first child is active.
	/// </summary>
	public void EnterLocation(bool save = true)
	{
		_keepBb = false;
		if (TGlobalSingleton<QnGlobals>.Instance.selectedLocation != null)
		{
			TGlobalSingleton<QnGame>.Instance.SwitchScene(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.name);
			if (_hoSearch.transform.GetChild(0).gameObject.activeInHierarchy)
			{
				HideLocationInfo();
			}
			HideBlackBack();
		}
	}

	public bool BlackBackActive()
	{
		return _blackBackActive;
	}

	/// <summary>
	/// True only when this play raised the star count and the count now equals STARS_PER_LOCATION.
	/// </summary>
	public bool GainedLastStar()
	{
		return TGlobalSingleton<QnGlobals>.Instance.selectedLocation.starCount > PreviousHoStars && TGlobalSingleton<QnGlobals>.Instance.selectedLocation.starCount == QnGlobals.STARS_PER_LOCATION;
	}

	/// <summary>
	/// Passes the location data, the total score and its parts (_baseScore, _accuracyScore,
	/// _timeScore) to the score panel and opens it.
	/// </summary>
	public void ShowHoScoreInfo(Objective ob)
	{
		_hoScoreInfo._qnHoScoreInfo.SetValues(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.actualName, TGlobalSingleton<QnGlobals>.Instance.selectedLocation.starCount, HoScore(), TGlobalSingleton<QnGlobals>.Instance.selectedLocation.energyCost, TGlobalSingleton<QnGlobals>.Instance.selectedLocation.highscore, TGlobalSingleton<QnGlobals>.Instance.selectedLocation.score, _baseScore, _accuracyScore, _timeScore, PreviousHoStars, ob);
		_hoScoreInfo.Animate(1);
	}

	public void HideHUD()
	{
		HideHOHUD();
		HideMainMenuHUD();
	}

	public void HideHoScoreInfo()
	{
		_hoScoreInfo._qnHoScoreInfo.OnHoExit();
		_hoScoreInfo.Animate(2);
		HideBlackBack();
	}

	/// <summary>
	/// Replays the selected location when energy covers its cost, and shows the out-of-energy panel
	/// otherwise.
	/// </summary>
	public void ReplayHO()
	{
		if (CheckRequiredEnergy(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.energyCost))
		{
			EnterLocation(false);
			HideHoScoreInfo();
		}
		else
		{
			ShowOutOfEnergy();
		}
	}

	public bool CheckRequiredEnergy(int val)
	{
		if (val <= _energyValue)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Closes every hidden-object panel and cooldown, clears the selected location, then switches
	/// to the scene set by SetBackPortal.
	/// </summary>
	public void ExitHO()
	{
		green = false;
		HidePauseMenu();
		HideHoBar();
		HideHoScoreInfo();
		HideTutorialBox();
		HideTutorialCircles();
		_magnet._qnFingerFollow.Deactivate(true);
		_qnMagnet.StopMagnetCooldown();
		_hint.StopHintCooldown();
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation = null;
		TGlobalSingleton<QnGame>.Instance.SwitchScene(_backPortal._destination);
	}

	/// <summary>
	/// Awards a random reward type from 0 to 3 with an amount from 1 to 5; Random.Range excludes
	/// the upper int bound. The title is the enum name followed by " +" and the amount. _rewards
	/// must hold a sprite for each of the four indexes. onClose runs when HideRewardWindow is
	/// called.
	/// </summary>
	public void ShowRewardWindow(Action onClose)
	{
		_rewardWindowCloseAction = onClose;
		AssignBlackBackAction(null);
		int rewardType = UnityEngine.Random.Range(0, 4);
		int amount = UnityEngine.Random.Range(1, 6);
		TGlobalSingleton<QnDailyReward>.Instance.Award((QnDailyReward.RewardType)rewardType, amount);
		_rewardWindowTitle._textMeshProUgui.text = ((QnDailyReward.RewardType)rewardType).ToString() + " +" + amount;
		_rewardWindowRewardItem._image.sprite = TGlobalSingleton<QnReward>.Instance._rewards[rewardType];
		QnUtil.SetImageSpriteSize(ref _rewardWindowRewardItem._image, 1050f);
		_rewardWindow.Animate(1);
	}

	/// <summary>
	/// Runs the close callback once and then clears it.
	/// </summary>
	public void HideRewardWindow()
	{
		HideBlackBack();
		_rewardWindow.Animate(2);
		if (_rewardWindowCloseAction != null)
		{
			_rewardWindowCloseAction();
			_rewardWindowCloseAction = null;
		}
	}

	/// <summary>
	/// The chapter number is zero-padded to two digits for the case map lookup, so 3 becomes "03".
	/// </summary>
	public void ExitToCaseMap()
	{
		TGlobalSingleton<QnGame>.Instance.SwitchScene(TGlobalSingleton<QnGlobals>.Instance.GetCaseMapLevel(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter.ToString("D2")));
	}

	public void ResetHoScore()
	{
		_hoScore = 0;
	}

	public void UpdateHoScore(int val)
	{
		_hoScore += val;
	}

	public int HoScore()
	{
		return _hoScore;
	}

	public void FadeToBlack(float time)
	{
		_blackFade.FadeIn(time, 1f);
	}

	public void FadeFromBlack()
	{
		_blackFade.FadeOut(0.5f, 0f);
	}

	/// <summary>
	/// Stops any running fade and leaves the black layer fully shown or hidden.
	/// </summary>
	public void StopBlackFade(bool show)
	{
		_blackFade.StopFade();
		if (show)
		{
			_blackFade.Show();
		}
		else if (!show)
		{
			_blackFade.Hide(0f, true);
		}
	}

	/// <summary>
	/// Opens only from the folded state, with animation 3 when objectives are active and 1 when
	/// there are none. Clicking the overlay folds it again.
	/// </summary>
	public void UnfoldObjectivesInfo()
	{
		if (_objectivesInfoFolded)
		{
			TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_in");
			AssignBlackBackAction(FoldObjectivesInfo);
			if (TGlobalSingleton<QnGlobals>.Instance.GetActiveObjectiveCount() > 0)
			{
				_objectiveInfo.Animate(3);
			}
			else
			{
				_objectiveInfo.Animate(1);
			}
		}
		_objectivesInfoFolded = false;
	}

	/// <summary>
	/// Uses animation 4 or 2 to match the open variant, then hides the overlay.
	/// </summary>
	public void FoldObjectivesInfo()
	{
		if (TGlobalSingleton<QnGlobals>.Instance.GetActiveObjectiveCount() > 0)
		{
			TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_out");
			_objectiveInfo.Animate(4);
		}
		else
		{
			TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_out");
			_objectiveInfo.Animate(2);
		}
		_objectivesInfoFolded = true;
		HideBlackBack();
	}

	public void DisableObjectivesInfo()
	{
		_objectiveInfo.Hide(0f, true);
	}

	/// <summary>
	/// Jumps straight to the folded state by named animation state, again picking the variant by
	/// the active objective count.
	/// </summary>
	public void EnableObjectivesInfo()
	{
		_objectiveInfo.Show();
		_objectivesInfoFolded = true;
		if (TGlobalSingleton<QnGlobals>.Instance.GetActiveObjectiveCount() > 0)
		{
			_objectiveInfo.Animate("anim_04a");
		}
		else
		{
			_objectiveInfo.Animate("anim_02a");
		}
	}

	/// <summary>
	/// Ignored while input is disabled.
	/// </summary>
	public void ToggleObjectivesInfo()
	{
		if (!TGlobalSingleton<QnGame>.Instance.disabledInput)
		{
			if (_objectivesInfoFolded)
			{
				AssignBlackBackAction(FoldObjectivesInfo);
				UnfoldObjectivesInfo();
			}
			else
			{
				FoldObjectivesInfo();
				HideBlackBack();
			}
		}
	}

	/// <summary>
	/// Opens settings and disables the objective panel's click event while settings are open. It
	/// shows the main settings page instead of the language page and hides _gpgButton and
	/// _facebookBtn.
	/// </summary>
	public void ShowSettings()
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_in");
		_settings.Animate(1);
		if (_objectiveInfoEvent != null && _objectiveInfoEvent._event != null)
		{
			_objectiveInfoEvent._event.Disable();
		}
		SetFacebookButtonText();
		SetGooglePlayButtonText();
		AssignBlackBackAction(null);
		_mainSettingsMenu.Activate();
		_languageMenu.Deactivate();
		_gpgButton.Hide(0f, true);
		_facebookBtn.Hide(0f, true);
		_facebookBtn.Hide(0f, true);
	}

	private void SetFacebookButtonText()
	{
	}

	private void SetGooglePlayButtonText()
	{
	}

	/// <summary>
	/// Stops any stored connection coroutine, re-enables the objective event and saves both game
	/// and app globals so the settings changes persist.
	/// </summary>
	public void HideSettings()
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("sweep_out");
		if (_connectionRoutine != null)
		{
			StopCoroutine(_connectionRoutine);
		}
		_objectiveInfoEvent._event.Enable();
		_settings.Animate(2);
		HideBlackBack();
		TGlobalSingleton<QnGame>.Instance._saveManager.SaveGameGlobals();
		TGlobalSingleton<QnGame>.Instance._saveManager.SaveAppGlobals();
	}

	public void ShowSupport()
	{
		helpScreen.Show();
	}

	public void HideSupport()
	{
		helpScreen.Hide(0f, true);
	}

	/// <summary>
	/// Stores 1 or 0 under "MusicOn", the key that PlayVideo and the cutscene-end handler read, and
	/// saves at once.
	/// </summary>
	public void SaveMusicPrefs(bool enabled)
	{
		if (enabled)
		{
			if (PlayerPrefs.HasKey("MusicOn"))
			{
				PlayerPrefs.DeleteKey("MusicOn");
				PlayerPrefs.SetInt("MusicOn", 1);
			}
			else
			{
				PlayerPrefs.SetInt("MusicOn", 1);
			}
		}
		else if (PlayerPrefs.HasKey("MusicOn"))
		{
			PlayerPrefs.DeleteKey("MusicOn");
			PlayerPrefs.SetInt("MusicOn", 0);
		}
		else
		{
			PlayerPrefs.SetInt("MusicOn", 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Does the same as SaveMusicPrefs, under the "SoundFXOn" key.
	/// </summary>
	public void SaveSoundFXPrefs(bool enabled)
	{
		if (enabled)
		{
			if (PlayerPrefs.HasKey("SoundFXOn"))
			{
				PlayerPrefs.DeleteKey("SoundFXOn");
				PlayerPrefs.SetInt("SoundFXOn", 1);
			}
			else
			{
				PlayerPrefs.SetInt("SoundFXOn", 1);
			}
		}
		else if (PlayerPrefs.HasKey("SoundFXOn"))
		{
			PlayerPrefs.DeleteKey("SoundFXOn");
			PlayerPrefs.SetInt("SoundFXOn", 0);
		}
		else
		{
			PlayerPrefs.SetInt("SoundFXOn", 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flips the setting, sets music volume to full or zero, then stores the new setting.
	/// </summary>
	public void ToggleMusic()
	{
		TGlobalSingleton<QnGlobals>.Instance.appSettings.musicEnabled = !TGlobalSingleton<QnGlobals>.Instance.appSettings.musicEnabled;
		if (TGlobalSingleton<QnGlobals>.Instance.appSettings.musicEnabled)
		{
			TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(1f, 0f, true, false);
		}
		else
		{
			TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(0f, 0f, true, false);
		}
		SaveMusicPrefs(TGlobalSingleton<QnGlobals>.Instance.appSettings.musicEnabled);
	}

	public void ToggleSFX()
	{
		TGlobalSingleton<QnGlobals>.Instance.appSettings.soundEnabled = !TGlobalSingleton<QnGlobals>.Instance.appSettings.soundEnabled;
		if (TGlobalSingleton<QnGlobals>.Instance.appSettings.soundEnabled)
		{
			TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(1f);
		}
		else
		{
			TGlobalSingleton<QnAudio>.Instance.SetSFXVolume(0f);
		}
		SaveSoundFXPrefs(TGlobalSingleton<QnGlobals>.Instance.appSettings.soundEnabled);
	}

	public void ToggleCellularData()
	{
		TGlobalSingleton<QnGlobals>.Instance.appSettings.dataEnabled = !TGlobalSingleton<QnGlobals>.Instance.appSettings.dataEnabled;
	}

	public void LoginFacebook()
	{
	}

	private void OnFacebookLoggedIn()
	{
		SetFacebookButtonText();
	}

	/// <summary>
	/// Coroutine that fetches a fixed address. Any error shows the check-internet dialog and
	/// reports false; otherwise it reports true.
	/// </summary>
	private IEnumerator CheckInternetConnection(Action<bool> action)
	{
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error != null)
		{
			ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("check_internet"));
			action(false);
		}
		else
		{
			action(true);
		}
	}

	public void ShowLanguageMenu()
	{
		if (_connectionRoutine != null)
		{
			StopCoroutine(_connectionRoutine);
		}
		_mainSettingsMenu.Deactivate();
		_languageMenu.Activate();
	}

	public void HideLanguageMenu()
	{
		_mainSettingsMenu.Activate();
		SetFacebookButtonText();
		SetGooglePlayButtonText();
		_languageMenu.Deactivate();
	}

	/// <summary>
	/// Saves, then switches to the splash scene so the new language applies from a fresh load.
	/// </summary>
	public void ChangeLanguage(string lan)
	{
		TGlobalSingleton<QnGame>.Instance.ChangeLanguage(lan);
		HideLanguageMenu();
		HideSettings();
		TGlobalSingleton<QnGame>.Instance._saveManager.SaveAppGlobals();
		TGlobalSingleton<QnGame>.Instance.SwitchScene("00_00_splash_screen");
	}

	/// <summary>
	/// Pauses only when play is not already paused, so the overlay and cooldown pauses are not
	/// stacked. HidePauseMenu resumes all of them.
	/// </summary>
	public void ShowPauseMenu()
	{
		if (!IsHoPaused())
		{
			AssignBlackBackAction(null);
			_hoPausedMenu.Show();
			PauseHo();
			_hint.PauseHintCooldown();
			_qnMagnet.PauseMagnetCooldown();
		}
	}

	public void HidePauseMenu()
	{
		HideBlackBack();
		_hoPausedMenu.Hide(0f, true);
		ResumeHo();
		_hint.ResumeHintCooldown();
		_qnMagnet.ResumeMagnetCooldown();
	}

	/// <summary>
	/// Multiplier -1 shows the clue-found text; any other value, for example 3, shows "3x" above
	/// "10,000". The text appears 50 units right of and above the pointer.
	/// </summary>
	public void ShowScoreText(QnHoItem item, int multiplier)
	{
		if (multiplier == -1)
		{
			_hoScoreText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("clue_found");
		}
		else
		{
			_hoScoreText._textMeshProUgui.text = string.Format("{0}x\n10,000", multiplier);
		}
		Vector3 position = QnUtil.CalculatePositionFromMouseToRectTransform(_canvas, Camera.main);
		position.y += 50f;
		position.x += 50f;
		_hoScoreText.transform.position = position;
		_hoScoreText.AnimateFx(1);
	}

	/// <summary>
	/// Moves the collider under the HUD's parent, enables it and places the magnet at its start
	/// point. The cooldown starts, and magnetActive then gates the later pause, resume and
	/// deactivate calls.
	/// </summary>
	public void ActivateMagnet()
	{
		_magnetCollider.transform.SetParent(base.transform.parent.transform);
		_magnetCollider.SetColider2DState(true);
		_magnet.AnimateFx(1);
		_magnet.transform.position = QnUtil.CalculatePositionFromTransformToRectTransform(_canvas, _magnetStartPosition, Camera.main);
		_magnet._qnFingerFollow.restingPosition = _magnetStartPosition;
		_magnet._qnFingerFollow.Activate();
		_qnMagnet.StartMagnetCooldown();
		magnetActive = true;
	}

	/// <summary>
	/// Tears down the magnet only when it is active, but stops the ambience sound every time.
	/// </summary>
	public void DeactivateMagnet()
	{
		if (magnetActive)
		{
			_magnetCollider.SetColider2DState(false);
			_magnet._qnFingerFollow.Deactivate(true);
			_magnet.AnimateFx(3);
			HideMagnetTime();
			magnetActive = false;
		}
		TGlobalSingleton<QnAudio>.Instance.StopEffect("magnet_ambience");
	}

	public void PauseMagnet()
	{
		if (magnetActive)
		{
			_qnMagnet.PauseMagnetCooldown();
			_magnet._qnFingerFollow.Deactivate(false);
		}
	}

	public void ResumeMagnet()
	{
		if (magnetActive)
		{
			_qnMagnet.ResumeMagnetCooldown();
			_magnet._qnFingerFollow.Activate();
		}
	}

	public void ShowHoSearch()
	{
		AssignBlackBackAction(null);
		_hoSearch.Animate(1);
	}

	public void HideHoSearch()
	{
		HideBlackBack();
		_hoSearch.Animate(2);
	}

	/// <summary>
	/// The out-of-stuff panel is one element: animation 6 is photos, 3 stars, 4 cash and 5 energy,
	/// and 2 closes any of them. Each opener blocks input for 1 s.
	/// </summary>
	public void ShowOutOfPhotos()
	{
		TGlobalSingleton<QnGame>.Instance.DisableInputFor(1f);
		_outOfStuff.Animate(6);
	}

	public void HideOutOfPhotos()
	{
		_outOfStuff.Animate(2);
	}

	public void ShowOutOfStars()
	{
		TGlobalSingleton<QnGame>.Instance.DisableInputFor(1f);
		_outOfStuff.Animate(3);
	}

	/// <summary>
	/// Shows the instructions the first time this panel closes, tracked by instructionsShown.
	/// </summary>
	public void HideOutOfStars()
	{
		_outOfStuff.Animate(2);
		if (!TGlobalSingleton<QnGlobals>.Instance.instructionsShown)
		{
			TGlobalSingleton<QnGlobals>.Instance.instructionsShown = true;
			ShowInstructions();
		}
	}

	public void ShowPayOrWait()
	{
		_payOrWaitInstruction.Show();
	}

	public void HidePayOrWait()
	{
		_payOrWaitInstruction.Hide(0f, true);
	}

	public void ShowOutOfCash()
	{
		TGlobalSingleton<QnGame>.Instance.DisableInputFor(1f);
		_outOfStuff.Animate(4);
	}

	public void HideOutOfCash()
	{
		_outOfStuff.Animate(2);
	}

	public void ShowOutOfEnergy()
	{
		TGlobalSingleton<QnGame>.Instance.DisableInputFor(1f);
		_outOfStuff.Animate(5);
	}

	public void HideOutOfEnergy()
	{
		_outOfStuff.Animate(2);
	}

	/// <summary>
	/// The icon is chosen by SpendType ordinal, and the value is shown with a minus sign, so 5
	/// gives "-5".
	/// </summary>
	public void PlaySpendAnim(SpendType type, int val)
	{
		_energyAnimIcon._image.sprite = _spendTypeImages[(int)type];
		QnUtil.SetImageSpriteSize(ref _energyAnimIcon._image, 10f);
		_energyAnimValue._textMeshProUgui.text = "-" + val;
		_energyAnim.AnimateFx(1, 0.5f);
	}

	public void ShowHoMiss()
	{
		_hoMiss.transform.position = QnUtil.CalculatePositionFromMouseToRectTransform(_canvas, Camera.main);
		_hoMiss.AnimateFx(1);
	}

	public void WobbleHint()
	{
		_hint.WobbleHint();
	}

	/// <summary>
	/// UseHint and UseMagnet both return true without checking or changing any count.
	/// </summary>
	public bool UseHint()
	{
		return true;
	}

	public bool UseMagnet()
	{
		return true;
	}

	public void UpdateMagnetTime(int val)
	{
		_magnetCountdownText.text = val.ToString();
	}

	public void ShowMagnetTime()
	{
		_magnetCountdownText.gameObject.SetActive(true);
	}

	public void HideMagnetTime()
	{
		_magnetCountdownText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Call this before SetTimeScore, because _baseScore is the score before accuracy is added.
	/// With score 5000 and accuracy 1000, base is 5000 and the total 6000; a time bonus of 500 then
	/// makes 6500.
	/// </summary>
	public void SetAccuracyScore(int val)
	{
		_accuracyScore = val;
		_baseScore = HoScore();
		UpdateHoScore(_accuracyScore);
	}

	public void SetTimeScore(int val)
	{
		_timeScore = val;
		UpdateHoScore(_timeScore);
	}

	public void ShowSceneCompleted()
	{
		AssignBlackBackAction(null);
		_sceneCompleted.Animate(1);
	}

	/// <summary>
	/// For each slot, hides it when no objective is active there. Otherwise it finds the data entry
	/// with the same name for the thumbnail and clue popup, stores the popup on the objective and
	/// globally (the last match wins) and shows the slot. The panel folds when no objective
	/// remains.
	/// </summary>
	public void UpdateObjectives(ObjectivesData data)
	{
		for (int i = 0; i < _objectives.objectives.Length; i++)
		{
			Objective activeObjective = TGlobalSingleton<QnGlobals>.Instance.GetActiveObjective(i);
			if (activeObjective == null)
			{
				_objectives.objectives[i].Hide(0f, true);
				continue;
			}
			Sprite thumbnail = null;
			for (int j = 0; j < data.objectives.Count; j++)
			{
				if (activeObjective.name == data.objectives[j].name)
				{
					thumbnail = data.objectives[j].thumbnail;
					activeObjective.cluePopup = data.objectives[j].cluePopup;
					TGlobalSingleton<QnGlobals>.Instance.currentObjective = data.objectives[j].cluePopup;
					break;
				}
			}
			_objectives.objectives[i]._qnObjective.SetObjective(activeObjective, thumbnail);
			thumbnail = null;
			_objectives.objectives[i].Show();
		}
		if (TGlobalSingleton<QnGlobals>.Instance.GetActiveObjectiveCount() == 0 && !_objectivesInfoFolded)
		{
			FoldObjectivesInfo();
		}
	}

	public void PlayClueAnim()
	{
		_clueHand.Animate(1, 0.7f);
	}

	public Sprite GetObjectiveIcon(QnObjective.ObjectiveIcon type)
	{
		return _objectiveIcons[(int)type];
	}

	/// <summary>
	/// Type 0 is hints and type 1 magnets; the image comes from _outOfHelpImages[type]. Any other
	/// type keeps shop indexes 0 and leaves the text as it was. Clicking the overlay closes the
	/// panel.
	/// </summary>
	public void ShowOutOfHelp(int type)
	{
		_outOfHelpImage._image.sprite = _outOfHelpImages[type];
		QnUtil.SetImageSpriteSize(ref _outOfHelpImage._image, 10f);
		int tabIndex = 0;
		int itemIndex = 0;
		if (type == 0)
		{
			tabIndex = _outOfHelpHintTab;
			itemIndex = _outOfHelpHintItem;
			_outOfHelpText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("out_of_hints");
		}
		else if (type == 1)
		{
			tabIndex = _outOfHelpMagnetTab;
			itemIndex = _outOfHelpMagnetItem;
			_outOfHelpText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("out_of_magnets");
		}
		_outOfHelpShopItem._qnShopItem.SetShopItem(TGlobalSingleton<QnShop>.Instance.GetShopItem(tabIndex, itemIndex));
		SetOutOfHelpRewardAnimation();
		AssignBlackBackAction(HideOutOfHelp);
		_outOfHelp.Animate(1);
	}

	/// <summary>
	/// Also resumes the hidden-object countdown and the magnet.
	/// </summary>
	public void HideOutOfHelp()
	{
		_outOfHelpRewardAnimation = false;
		HideBlackBack();
		_outOfHelp.Animate(2);
		ResumeHo();
	}

	public void ShowDailyReward()
	{
		_dailyReward.Animate(1);
		TGlobalSingleton<QnDailyReward>.Instance.SetPackRewards();
	}

	/// <summary>
	/// After closing, the new-chapter screen takes priority when it is due and the daily reward is
	/// no longer flagged. Otherwise an active special offer whose timer has not started is started.
	/// </summary>
	public void HideDailyReward()
	{
		_dailyReward.Animate(2);
		if (TGlobalSingleton<QnGlobals>.Instance.ShowNewChapterScreen && !TGlobalSingleton<QnGlobals>.Instance.ShowDailyReward)
		{
			ShowNewChapterScreen();
		}
		else if (TGlobalSingleton<QnGlobals>.Instance.SpecialOfferActive && !TGlobalSingleton<QnGlobals>.Instance.SpecialOfferTimerStarted)
		{
			TGlobalSingleton<QnGlobals>.Instance.StartSpecialOffer();
		}
	}

	public void ShowSpecialOffer()
	{
		AssignBlackBackAction(null);
		if (_specialOffer != null)
		{
			_specialOffer.Animate(1);
		}
	}

	public void HideSpecialOffer()
	{
		HideBlackBack();
		_specialOffer.Animate(2);
	}

	public void UpdateSpecialOfferText(string v)
	{
		if (_specialOfferCountdown != null && _specialOfferCountdown._textMeshProUgui != null)
		{
			_specialOfferCountdown._textMeshProUgui.text = v;
		}
	}

	public void GetSpecialOffer()
	{
		HideSpecialOffer();
		_shop.ShowShop(2);
	}

	public void GetFreeGift()
	{
		_shop.ShowShop(1);
	}

	public void ShowSpinningWheelWindow()
	{
		_spinningWheelWindow.Show(0.7f);
	}

	public void HideSpinningWheelWindow()
	{
		_spinningWheelWindow.Hide(0f, true);
	}

	/// <summary>
	/// Runs any callback left from an earlier call before storing the new one, so no callback is
	/// dropped.
	/// </summary>
	public void ShowRewardAnimation(Action onHide = null)
	{
		HideRewardAnimation();
		onRewardAnimationHide = onHide;
	}

	/// <summary>
	/// Each call pushes the sound back to 1 s later, so rapid calls play it once.
	/// </summary>
	public void PlayCashSound()
	{
		base.CancelInvoke("ChaChing");
		Invoke("ChaChing", 1f);
	}

	private void ChaChing()
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("cash_register_buy");
	}

	public void HideRewardAnimation()
	{
		if (onRewardAnimationHide != null)
		{
			onRewardAnimationHide();
			onRewardAnimationHide = null;
		}
	}

	public void SetShopRewardAnimation()
	{
		_shopRewardAnimation = true;
	}

	public void SetDailyRewardAnimation()
	{
		_dailyRewardAnimation = true;
	}

	public void SetOutOfHelpRewardAnimation()
	{
		_outOfHelpRewardAnimation = true;
	}

	/// <summary>
	/// Marks the tutorial as done and hides every tutorial element. _WaitForNextTutorial checks the
	/// same flag to stop waiting.
	/// </summary>
	public void StopTutorial()
	{
		TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted = true;
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "";
		HideTutorialCircles();
		HideScrambleTutorial();
		HideMoveMagnetTutorial();
		HideSkipTutorialButton();
		HideTutorialBox();
		HideTutorialBoxLarge();
	}

	public void ShowSkipTutorialButton()
	{
		skipTutorialButton.Show();
	}

	public void HideSkipTutorialButton()
	{
		skipTutorialButton.Hide(0f, true);
	}

	/// <summary>
	/// Keeps each element's own z value; the arrow sits 10 units above the circles.
	/// </summary>
	public void SetTutorialCircles(Vector3 pos)
	{
		_tutorialCircles.transform.position = new Vector3(pos.x, pos.y, _tutorialCircles.transform.position.z);
		_tutorialCircles.Show();
		_tutorialArrow.transform.position = new Vector3(pos.x, pos.y + 10f, _tutorialArrow.transform.position.z);
		_tutorialArrow.Show();
	}

	public void HideTutorialCircles()
	{
		_tutorialArrow.Hide(0f, true);
		_tutorialCircles.Hide(0f, true);
	}

	/// <summary>
	/// Shows either the button or the loading indicator, never both. Null button text becomes "Ok",
	/// and a null action defaults to HideNotifyDialog, so the default button just closes the
	/// dialog.
	/// </summary>
	public void ShowNotifyDialog(string text, bool button = true, string buttonText = null, Action onButtonClick = null)
	{
		_notifyDialogBack.Activate();
		_notifyDialog.Show();
		if (button)
		{
			_notifyDialogButton.Show();
			_notifyDialogLoading.Hide(0f, true);
		}
		else
		{
			_notifyDialogLoading.Show();
			_notifyDialogButton.Hide(0f, true);
		}
		if (buttonText == null)
		{
			_notifyDialogButtonText._textMeshProUgui.text = "Ok";
		}
		else
		{
			_notifyDialogButtonText._textMeshProUgui.text = buttonText;
		}
		if (onButtonClick == null)
		{
			_notifyDialogButton._event.PointerUpAction = HideNotifyDialog;
		}
		else
		{
			_notifyDialogButton._event.PointerUpAction = onButtonClick;
		}
		_notifyDialogText._textMeshProUgui.text = text;
	}

	public void HideNotifyDialog()
	{
		_notifyDialog.Hide(0f, true);
		_notifyDialogBack.Deactivate();
	}

	/// <summary>
	/// Checks connectivity through QnGame first. The flag and the shop call happen only when
	/// connected.
	/// </summary>
	public void OpenFollowBgOnFacebook()
	{
		TGlobalSingleton<QnGame>.Instance.CheckInternetConnection(delegate(bool isConnected)
		{
			if (isConnected)
			{
				TGlobalSingleton<QnGlobals>.Instance.checkFacebookFollowBg = true;
				TGlobalSingleton<QnShop>.Instance.FollowClicked();
			}
			else
			{
				ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("check_internet"));
			}
		});
	}

	public void OpenFollowGameOnFacebook()
	{
		TGlobalSingleton<QnGame>.Instance.CheckInternetConnection(delegate(bool isConnected)
		{
			if (isConnected)
			{
				TGlobalSingleton<QnGlobals>.Instance.checkFacebookFollowGame = true;
			}
			else
			{
				ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("check_internet"));
			}
		});
	}

	public void InviteFacebookFriends()
	{
	}

	/// <summary>
	/// Emits only while the magnet is active.
	/// </summary>
	public void HintParticlePuff()
	{
		if (magnetActive)
		{
			_hintParticlesPuff.Emit(50);
		}
	}

	public void SetClueImage(Sprite clue)
	{
		_hoClueWindowItem._image.sprite = clue;
		Debug.Log("SPRITE: " + _hoClueWindowItem._image.sprite);
	}

	public void ShowHoClueWindow(Sprite cluePopup, string title)
	{
		SetClueImage(cluePopup);
		QnUtil.SetImageSpriteSize(ref _hoClueWindowItem._image, 1000f);
		_hoClueWindowTitle._textMeshProUgui.text = title;
		AssignBlackBackAction(null);
		_hoClueWindow.Animate(1, 2f);
	}

	/// <summary>
	/// Resumes the magnet at once; the scene callback and ResumeHo run 0.5 s later.
	/// </summary>
	public void HideHoClueWindow()
	{
		ResumeMagnet();
		HideBlackBack();
		_hoClueWindow.Animate(2, 2f);
		Invoke("OnHideClueWindow", 0.5f);
		Invoke("ResumeHo", 0.5f);
	}

	private void OnHideClueWindow()
	{
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnHideClueWindow", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The countdown and the magnet pause and resume together, and the pause menu, tutorials and
	/// clue window all rely on this pairing.
	/// </summary>
	public void ResumeHo()
	{
		_hoBar.ResumeCountdown();
		ResumeMagnet();
	}

	public void PauseHo()
	{
		_hoBar.PauseCountdown();
		PauseMagnet();
	}

	public bool IsHoPaused()
	{
		return _hoBar.IsHoPaused();
	}

	public void UpdateHoCollectionCountText(string text)
	{
		_hoCollectionCountText._textMeshProUgui.text = text;
	}

	/// <summary>
	/// Resets the bar and picks a random tip key from "tip_01" to "tip_03", since the upper bound 4
	/// is excluded.
	/// </summary>
	public void ShowLoading()
	{
		_loading.Show();
		_loadingBar.Hide(0f, true);
		loadingStep = 0;
		_loadingBarFill._image.fillAmount = 0f;
		_loadingTips._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("tip_" + UnityEngine.Random.Range(1, 4).ToString("D2"));
	}

	public void HideLoading()
	{
		_loading.Hide(0f, true);
	}

	public void ResetLoadingBar()
	{
		loadingStep = 0;
		_loadingBarFill._image.fillAmount = 0f;
	}

	/// <summary>
	/// Number of UpdateLoadingBar calls since the last reset.
	/// </summary>
	private int loadingStep = 0;

	/// <summary>
	/// val is the total number of steps and the fill is step / val, so val 4 gives 0.25, 0.5, 0.75
	/// and 1.
	/// </summary>
	public void UpdateLoadingBar(float val)
	{
		loadingStep++;
		_loadingBarFill._image.fillAmount = 1f / val * loadingStep;
	}

	public void SetCollectionText(string scene)
	{
		_hoCollectionText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText(scene + "_collection_text");
	}

	/// <summary>
	/// Cycles the selected location's play count through 1 to 4, so 4 wraps to 1.
	/// </summary>
	public void UpdateHoPlays()
	{
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation.hoPlays++;
		if (TGlobalSingleton<QnGlobals>.Instance.selectedLocation.hoPlays > 4)
		{
			TGlobalSingleton<QnGlobals>.Instance.selectedLocation.hoPlays = 1;
		}
	}

	/// <summary>
	/// The objectives event stays disabled until HideUnlockLocationDialog, which also tells the
	/// scene script to finish the unlock.
	/// </summary>
	public void ShowUnlockLocationDialog(string title, Sprite locImg)
	{
		_objectiveInfoEvent._event.Disable();
		AssignBlackBackAction(HideUnlockLocationDialog);
		_unlockLocationDialog.Animate(1);
		_unlockLocationDialogText._textMeshProUgui.text = title;
		_unlockLocationDialogImage._image.sprite = locImg;
	}

	public void HideUnlockLocationDialog()
	{
		_objectiveInfoEvent._event.Enable();
		HideBlackBack();
		_unlockLocationDialog.Animate(2);
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("FinishLocationUnlock", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The screen appears 0.5 s after the scene switch is requested, with the main menu HUD hidden.
	/// </summary>
	public void ShowToBeContinued()
	{
		TGlobalSingleton<QnGame>.Instance.SwitchScene("00_00_to be continued_screen");
		StartCoroutine(_WaitToShowToBeContinuedButtons());
	}

	/// <summary>
	/// Returns to the main menu and adds the "photo_puzzle" objective with the arguments shown.
	/// </summary>
	public void CloseToBeContinued()
	{
		TGlobalSingleton<QnGame>.Instance.SwitchScene("00_01_main_menu");
		toBeContinuedScreen.Hide(0f, true);
		HideHOHUD();
		ShowMainMenuHUD();
		TGlobalSingleton<QnGlobals>.Instance.AddObjective("photo_puzzle", 6, 0, 0, Objective.ObjectiveType.PHOTO_PUZZLE);
	}

	private IEnumerator _WaitToShowToBeContinuedButtons()
	{
		yield return new WaitForSeconds(0.5f);
		HideMainMenuHUD();
		toBeContinuedScreen.Show();
	}

	/// <summary>
	/// Records the active scene name before switching, for the buy screen to read.
	/// </summary>
	public void ShowPurchaseFullGameScreen()
	{
		HideMainMenuHUD();
		TGlobalSingleton<QnGlobals>.Instance.sceneBeforePurchasing = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		TGlobalSingleton<QnGame>.Instance.SwitchScene("00_00_ui_buy_screen");
	}

	public void HidePurchaseFullGameButton()
	{
		purchaseFullGameButton.Hide(0f, true);
	}

	/// <summary>
	/// When the next chapter would be 8, 15 or 21, the to-be-continued screen replaces this one.
	/// The thumbnail path uses the unpadded chapter ("ch5"), while the title key uses two digits
	/// ("chapter_05").
	/// </summary>
	public void ShowNewChapterScreen()
	{
		if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter + 1 == 8 || TGlobalSingleton<QnGlobals>.Instance.CurrentChapter + 1 == 15 || TGlobalSingleton<QnGlobals>.Instance.CurrentChapter + 1 == 21)
		{
			ShowToBeContinued();
			return;
		}
		if (_objectivesInfoFolded)
		{
			AssignBlackBackAction(null);
		}
		_newChapterScreen.Animate(1);
		_newChapterThumbnail._image.sprite = Resources.Load<Sprite>("_chapter_thumbnails/ch" + TGlobalSingleton<QnGlobals>.Instance.LastChapter);

		_newChapterText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter") + ": " + TGlobalSingleton<QnGlobals>.Instance.LastChapter;
		_newChapterTitleText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter_" + TGlobalSingleton<QnGlobals>.Instance.LastChapter.ToString("D2"));
		StartCoroutine(NewChapterAnim(3));
	}

	/// <summary>
	/// Starts the inner animation 0.01 s after the screen's own animation.
	/// </summary>
	private IEnumerator NewChapterAnim(int animIndex)
	{
		yield return new WaitForSeconds(0.01f);
		_newChapterScreenAnim.Animate(animIndex);
	}

	public void HideNewChapterScreen()
	{
		if (_objectivesInfoFolded)
		{
			HideBlackBack();
		}
		_newChapterScreen.Animate(2);
	}

	/// <summary>
	/// Zero remaining time unlocks the chapter and stops the counter. Otherwise the seconds are
	/// split into weeks, days and a clock string, using 604800 s per week and 86400 s per day. If
	/// 700000 s yields 1 week and then 1 day, 8800 s remain for the clock.
	/// </summary>
	public void UpdateNewChapterTimer()
	{
		int remaining = TGlobalSingleton<QnGlobals>.Instance.NewChapterActualTime;
		if (remaining == 0)
		{
			_newChapterUnlocked.Show();
			TGlobalSingleton<QnGlobals>.Instance.StopNewChapterCounter();
			_newChapterText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter") + ": " + TGlobalSingleton<QnGlobals>.Instance.LastChapter;
			_newChapterTitleText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter_" + TGlobalSingleton<QnGlobals>.Instance.LastChapter.ToString("D2"));
			_newChapterScreenAnim.Animate(1);
			_newChapterFbShare.GroupFadeOut(0.3f, 0f);
			return;
		}
		int weeks = QnUtil.SecondsToWeeks(remaining);
		_newChapterWeeks._textMeshProUgui.text = weeks.ToString();
		remaining -= weeks * 604800;
		int days = QnUtil.SecondsToDays(remaining);
		_newChapterDays._textMeshProUgui.text = days.ToString();
		remaining -= days * 86400;
		_newChapterTime._textMeshProUgui.text = QnUtil.SecondsToTimeString(remaining);
		_newChapterPrice._textMeshProUgui.text = TGlobalSingleton<QnGlobals>.Instance.NewChapterActualPrice.ToString();
	}

	public void GoToLastChapter()
	{
		HideNewChapterScreen();
		GoToChapter(TGlobalSingleton<QnGlobals>.Instance.LastChapter);
	}

	public void GoToLastChapterFromNewChapterScreen()
	{
		TGlobalSingleton<QnAudio>.Instance.PlayEffect("click_play");
		HideNewChapterScreen();
		GoToChapter(TGlobalSingleton<QnGlobals>.Instance.LastChapter);
	}

	/// <summary>
	/// Clears the new-chapter flag, sets the chapter and loads its case map, with the index
	/// zero-padded to two digits.
	/// </summary>
	public void GoToChapter(int index)
	{
		TGlobalSingleton<QnGlobals>.Instance.ShowNewChapterScreen = false;
		TGlobalSingleton<QnGlobals>.Instance.CurrentChapter = index;
		TGlobalSingleton<QnGame>.Instance.SwitchScene(TGlobalSingleton<QnGlobals>.Instance.GetCaseMapLevel(index.ToString("D2")));
	}

	/// <summary>
	/// Asks for confirmation first. The yes action closes the dialog itself, because
	/// AssignQuestionDialogAction gives yes no default. On success the counter stops and the
	/// unlocked view shows; without enough coins the out-of-cash panel opens. The price text uses
	/// TextMeshPro sprite index 0.
	/// </summary>
	public void PayForNewChapter()
	{
		AssignQuestionDialogAction("ARE YOU SURE\nYOU WANT TO SPEND " + TGlobalSingleton<QnGlobals>.Instance.NewChapterActualPrice + " <sprite index=\"0\">?", delegate
		{
			HideQuestionDialog();
			if (SpendCoins(TGlobalSingleton<QnGlobals>.Instance.NewChapterActualPrice))
			{
				TGlobalSingleton<QnGlobals>.Instance.StopNewChapterCounter();
				_newChapterText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter") + ": " + TGlobalSingleton<QnGlobals>.Instance.LastChapter;
				_newChapterTitleText._textMeshProUgui.text = TGlobalSingleton<QnGame>.Instance.GetLocalText("chapter_" + TGlobalSingleton<QnGlobals>.Instance.LastChapter.ToString("D2"));
				_newChapterScreenAnim.Animate(1);
				_newChapterFbShare.GroupFadeOut(0.3f, 0f);
			}
			else
			{
				ShowOutOfCash();
			}
		});
	}

	public void TransitionToShop()
	{
		HideOutOfEnergy();
		TGlobalSingleton<QnShop>.Instance.ShowShop(1);
	}

	/// <summary>
	/// A null no action defaults to closing the dialog, while the yes action must close it itself.
	/// </summary>
	public void AssignQuestionDialogAction(string text, Action yes, Action no = null)
	{
		ShowQuestionDialog();
		if (no == null)
		{
			_questionDialogNo._event.PointerUpAction = HideQuestionDialog;
		}
		else
		{
			_questionDialogNo._event.PointerUpAction = no;
		}
		_questionDialogYes._event.PointerUpAction = yes;
		_questionDialogText._textMeshProUgui.text = text;
	}

	private void ShowQuestionDialog()
	{
		_questionDialog.Show();
		_notifyDialogBack.Activate();
	}

	/// <summary>
	/// Clears both actions so an old one cannot fire on the next open.
	/// </summary>
	public void HideQuestionDialog()
	{
		_questionDialogYes._event.PointerUpAction = null;
		_questionDialogNo._event.PointerUpAction = null;
		_questionDialog.Hide(0f, true);
		_notifyDialogBack.Deactivate();
	}

	/// <summary>
	/// When connected, sets checkRate and opens the store page for this app's identifier.
	/// </summary>
	public void RateApp()
	{
		TGlobalSingleton<QnGame>.Instance.CheckInternetConnection(delegate(bool isConnected)
		{
			if (isConnected)
			{
				TGlobalSingleton<QnGlobals>.Instance.checkRate = true;
				Application.OpenURL("market://details?id=" + Application.identifier);
			}
			else
			{
				ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("check_internet"));
			}
		});
	}

	public void ShowAchievements()
	{
		ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("achievements_not_supported"));
	}

	public void ShowGPGAchievements()
	{
	}

	/// <summary>
	/// On success, reports unlocked achievements and shows a success notice. On failure, logs the
	/// error and shows a cancel notice.
	/// </summary>
	private void GpgCallback(bool ok, string error)
	{
		print("GPG CALL BACK");
		if (ok)
		{
			TGlobalSingleton<QnGlobals>.Instance.ReportUnlockedAchievements();
			SetGooglePlayButtonText();
			ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("success"));

		}
		else
		{
			print(error);
			ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("gpg_auth_cancel"));
		}
	}

	public void GPGButton()
	{
	}

	public void ShowInstructions()
	{
		_instructions.Animate(1);
	}

	public void HideInstructions()
	{
		_instructions.Animate(2);
	}

	/// <summary>
	/// True from BlackNotification_Show until BlackNotification_Hide.
	/// </summary>
	private bool showingBlackNotification = false;

	/// <summary>
	/// Activates the bar if needed. A call made while a notification is showing returns without
	/// changing the text; otherwise the text shows for 1.5 s and then closes.
	/// </summary>
	public void BlackNotification_Show(string text)
	{
		if (!_blackNotificationBar.isActiveAndEnabled)
		{
			_blackNotificationBar.Activate();
		}
		if (showingBlackNotification)
		{
			return;
		}
		showingBlackNotification = true;
		_blackNotificationBar.Animate(1);
		_blackNotificationText.text = text;
		StartCoroutine(_WaitToCloseBlackNotification());
	}

	private IEnumerator _WaitToCloseBlackNotification()
	{
		yield return new WaitForSeconds(1.5f);
		BlackNotification_Hide();
		yield return new WaitForSeconds(1f);
		// A notification shown meanwhile keeps the bar.
		if (!showingBlackNotification)
		{
			_blackNotificationBar.Deactivate();
		}
	}

	public void BlackNotification_Hide()
	{
		_blackNotificationBar.Animate(2);
		showingBlackNotification = false;
	}

	public void ShowZoomInTutorial()
	{
		HideZoomOutTutorial();
	}

	public void HideZoomInTutorial()
	{
		_hoZoomInTut.Hide(0f, true);
		_hoZoomInTutMouse.Hide(0f, true);
	}

	public void ShowZoomOutTutorial()
	{
		HideZoomOutTutorial();
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "zoom_out";
	}

	/// <summary>
	/// Besides hiding, this resumes the hidden-object countdown and magnet and tells the scene
	/// script to continue the hint tutorial. ShowZoomOutTutorial calls it too.
	/// </summary>
	public void HideZoomOutTutorial()
	{
		_hoZoomOutTut.Hide(0f, true);
		_hoZoomOutTutMouse.Hide(0f, true);
		ResumeHo();
		TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("ContinueHintTutorial");
	}

	public void ShowZoomScrollTutorial()
	{
		HideZoomScrollTutorial();
	}

	/// <summary>
	/// Also releases the overlay hold.
	/// </summary>
	public void HideZoomScrollTutorial()
	{
		_keepBb = false;
		_hoZoomScroll.Hide(0f, true);
		_hoZoomMoveMouse.Hide(0f, true);
	}

	public void ShowHintTutorial()
	{
		ShowTutorialBox(TGlobalSingleton<QnGame>.Instance.GetLocalText("hint_tutorial"));
		_tutorialBox.transform.position = _tutorialHintPh.transform.position;
		_tutorialBox.AnimateFx(1);
	}

	public void ShowMagnetTutorial()
	{
		ShowTutorialBox(TGlobalSingleton<QnGame>.Instance.GetLocalText("magnet_tutorial"));
		_tutorialBox.transform.position = _tutorialMagnetPh.transform.position;
		_tutorialBox.AnimateFx(2);
	}

	public void ShowMissclickTutorial()
	{
		ShowTutorialBoxLarge(TGlobalSingleton<QnGame>.Instance.GetLocalText("missclick_tutorial"));
		_tutorialBoxLarge.transform.position = _tutorialMissclickPh.transform.position;
		StartCoroutine(_WaitForNextTutorial());
	}

	public void ShowItemCollectionSpeedTutorial()
	{
		ShowTutorialBoxLarge(TGlobalSingleton<QnGame>.Instance.GetLocalText("itemspeed_tutorial"));
		_tutorialBoxLarge.transform.position = _tutorialItemsFastCollectingPh.transform.position;
	}

	/// <summary>
	/// Pauses play, then waits 1 s before listening, so an earlier click cannot dismiss the box. It
	/// then waits for a left click or the end of the tutorial. The same wait repeats for the speed
	/// tip; after that the magnet tutorial starts unless the tutorial is done, and play resumes.
	/// </summary>
	private IEnumerator _WaitForNextTutorial()
	{
		PauseHo();
		yield return new WaitForSeconds(1f);
		while (!Input.GetMouseButtonDown(0))
		{
			if (TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted)
			{
				break;
			}
			yield return new WaitForSeconds(0f);
		}
		HideTutorialBoxLarge();
		if (!TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted)
		{
			ShowItemCollectionSpeedTutorial();
		}
		yield return new WaitForSeconds(1f);
		while (!Input.GetMouseButtonDown(0))
		{
			if (TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted)
			{
				break;
			}
			yield return new WaitForSeconds(0f);
		}
		HideTutorialBoxLarge();
		if (!TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted)
		{
			TSceneCode.Instance.ShowMagnetTutorial();
		}
		ResumeHo();
	}

	public void ShowTutorialBox(string text)
	{
		_tutorialBox.Show();
		_tutorialBoxText._textMeshProUgui.text = text;
	}

	public void ShowTutorialBoxLarge(string text)
	{
		_tutorialBoxLarge.Show();
		_tutorialBoxLargeText._textMeshProUgui.text = text;
	}

	public void HideTutorialBox()
	{
		_tutorialBox.Hide(0f, true);
	}

	public void HideTutorialBoxLarge()
	{
		_tutorialBoxLarge.Hide(0f, true);
	}

	/// <summary>
	/// The overlay fades in, and clicking it ends this tutorial, which resumes play.
	/// </summary>
	public void ShowMoveMagnetTutorial()
	{
		AssignBlackBackAction(HideMoveMagnetTutorial, true);
		_hoMagnetTutorial.Show();
		PauseHo();
	}

	public void HideMoveMagnetTutorial()
	{
		HideBlackBack();
		_hoMagnetTutorial.Hide(0f, true);
		ResumeHo();
	}

	public void ToggleCheats()
	{
		TSingleton<QnCheats>.Instance.ToggleVisible();
	}

	public void HideCheats()
	{
		TSingleton<QnCheats>.Instance.Hide();
	}

	public void UpdateCheatGameplay(QnGameplay gp)
	{
		TSingleton<QnCheats>.Instance.UpdateCheatGameplay(gp);
	}

	public void ShareChapter()
	{
	}

	/// <summary>
	/// Grants 30 energy, queues the reward display, records the share and hides the share button.
	/// </summary>
	public void OnSharedChapter()
	{
		TGlobalSingleton<QnDailyReward>.Instance.Award(QnDailyReward.RewardType.ENERGY, 30);
		TGlobalSingleton<QnReward>.Instance.SetRewardItem(QnDailyReward.RewardType.ENERGY, 30);
		ShowRewardAnimation();
		TGlobalSingleton<QnGlobals>.Instance.sharedChapterFb = true;
		_newChapterFbShare.Hide(0f, true);
	}

	public void ShowScrambleTutorial()
	{
		AssignBlackBackAction(HideScrambleTutorial, true);
		_scrambleTutorial.FadeIn(0.3f, 1f);
	}

	public void HideScrambleTutorial()
	{
		TGlobalSingleton<QnGlobals>.Instance.scrambleTutorialShown = true;
		HideBlackBack();
		_scrambleTutorial.FadeOut(0.3f, 0f);
	}

	/// <summary>
	/// The star flies from the objective's star, or from the screen center when the objective is
	/// null. Input is locked for 1 s, matching SpendStarRoutine's 0.2 + 0.6 + 0.2 s.
	/// </summary>
	public void SpendStar(QnObjective objective)
	{
		Vector3 pos = center.transform.position;
		if (objective != null)
		{
			pos = objective.star.transform.position;
		}
		_starSpendHolder.Show();
		_starSpendStar.Hide(0f, false);
		_starSpendStar.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		_starSpendStar.transform.localScale = Vector3.one;
		TGlobalSingleton<QnGame>.Instance.DisableInputFor(1f);
		StartCoroutine(SpendStarRoutine(pos));
	}

	/// <summary>
	/// The target is 2 units below the given position. The star pops to 1.25 scale, moves there in
	/// 0.6 s, then shrinks and fades.
	/// </summary>
	private IEnumerator SpendStarRoutine(Vector3 position)
	{
		position.y -= 2f;
		_starSpendStar.FadeIn(0.05f, 1f);
		_starSpendStar.AnimateScale(0.1f, 1.25f);
		yield return new WaitForSeconds(0.2f);
		_starSpendStar.AnimateMove(0.6f, position, true, true);
		yield return new WaitForSeconds(0.6f);
		_starSpendStar.AnimateScale(0.1f, 0.6f, false);
		_starSpendStar.FadeOut(0.2f, 0f);
		yield return null;
	}

	/// <summary>
	/// Waits 1.5 s, which is after the 1 s star flight has ended.
	/// </summary>
	public void ShowRewardAnimationAfterSpentStar()
	{
		StartCoroutine(WaitForAndCall(1.5f, delegate
		{
			ShowRewardAnimation();
		}));
	}

	private IEnumerator WaitForAndCall(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	/// <summary>
	/// Reads the music preference (default 1) before muting, hides the HUD, blocks input and plays
	/// the clip chosen by ReturnClipNum. The audio track is routed to QnAudio's video source only
	/// when music is on. The caption key is the cutscene name without its last 4 characters. The
	/// clip-end handler hides the picture, notifies the scene and restores music.
	/// </summary>
	public void PlayVideo(string cutscene)
	{
		int musicOn = 1;
		if (PlayerPrefs.HasKey("MusicOn"))
		{
			musicOn = PlayerPrefs.GetInt("MusicOn");
		}
		TGlobalSingleton<QnAudio>.Instance.SetMusicVolume(0f, 0.1f, false, false);
		Debug.Log("Playing video");
		HideHUD();
		_video.Show();
		_videoPlayer.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);
		TGlobalSingleton<QnGame>.Instance.disabledInput = true;
		_videoPlayer.targetCamera = Camera.main;
		int clipIndex = ReturnClipNum(cutscene);
		Debug.Log("Playing video: " + cutscene + " file: " + _videoClips[clipIndex].name);
		_videoPlayer.source = VideoSource.VideoClip;
		_videoPlayer.clip = _videoClips[clipIndex];
		if (musicOn > 0)
		{
			_videoPlayer.controlledAudioTrackCount = 1;
			_videoPlayer.SetTargetAudioSource(0, TGlobalSingleton<QnAudio>.Instance.VideoSource);
			_videoPlayer.EnableAudioTrack(0, true);
		}
		if (_videoText != null && _animatedTextObject != null)
		{
			// For "ab07.xyz" the key is "ab07".
			string textKey = cutscene.Substring(0, cutscene.Length - 4);
			_videoText.customTextKey = textKey;
			_videoText.UpdateLocalText();
			_animatedTextObject.Play(textKey);
		}
		_videoPlayer.Prepare();
		_videoPlayer.Play();
		Debug.Log("Reached end of method, and I'm playing: " + _videoPlayer.isPlaying);
	}

	/// <summary>
	/// Coroutine alternative to PlayVideo. It waits up to 300 polls of at least 0.01 s each for
	/// preparation, then up to 100 for playback. If playback never starts, it reports that, hides
	/// the picture and sends OnCutsceneComplete itself.
	/// </summary>
	private IEnumerator _PlayVideo()
	{
		_videoPlayer.Prepare();
		float threshold = 3f;
		float time = 0f;
		ShowNotifyDialog("Preparing cutscene...", false);
		while (!_videoPlayer.isPrepared)
		{
			time += 0.01f;
			if (time >= threshold)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		if (_videoPlayer.isPrepared)
		{
			_videoPlayer.Play();
		}
		threshold = 1f;
		time = 0f;
		while (!_videoPlayer.isPlaying)
		{
			time += 0.01f;
			if (time >= threshold)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		if (!_videoPlayer.isPlaying)
		{
			ShowNotifyDialog("An error occured while playing video...Continuing game.", false);

			yield return new WaitForSeconds(1f);
			_videoPlayer.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
			HideNotifyDialog();
			TGlobalSingleton<QnGame>.Instance.CurrentSceneScript.SendMessage("OnCutsceneComplete");
			Debug.Log("Sending message to OnCutSceneComplete! ");
		}
		else
		{
			HideNotifyDialog();
		}
	}

	/// <summary>
	/// Drops the first 2 and the last 4 characters and parses the rest as a one-based number, so
	/// "ab07.xyz" yields 7 and returns index 6. Non-numeric text makes int.Parse throw.
	/// </summary>
	private int ReturnClipNum(string c)
	{
		string text = c.Substring(2);
		text = text.Remove(text.Length - 4);
		int clipNumber = int.Parse(text);
		return clipNumber - 1;
	}

	public void ExitGame()
	{
		if (!_exitDialogShown)
		{
			ShowAreYouSureDialog();
		}
	}

	public void ShowAreYouSureDialog()
	{
		_exitDialogShown = true;
		_areYouSureDialog.Activate();
	}

	public void HideAreYouSureDialog()
	{
		_exitDialogShown = false;
		_areYouSureDialog.Deactivate();
	}

	public void ShowResetGameDialog()
	{
		resetScreenDialog.Show();
	}

	public void HideResetGameDialog()
	{
		resetScreenDialog.Hide(0f, true);
	}

	/// <summary>
	/// Deletes the whole persistent data folder recursively, resets the profile and clears Unity's
	/// cache. The notify button then quits the application.
	/// </summary>
	public void ResetGameClicked()
	{
		string path = Application.persistentDataPath;
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
		TGlobalSingleton<QnGame>.Instance._saveManager.ResetProfile();
		Caching.CleanCache();
		HideResetGameDialog();
		ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("notify_text"), true, "OK", delegate
		{
			Application.Quit();
		});
	}

	public void ExitGameDialog_Yes()
	{
		Application.Quit();
	}

	public void ExitGameDialog_No()
	{
		HideAreYouSureDialog();
	}

	/// <summary>
	/// Runs on every scene load: it closes the quit dialog and shows the exit button only in
	/// "00_01_main_menu".
	/// </summary>
	public void SceneWasLoaded(Scene s, LoadSceneMode mode)
	{
		HideAreYouSureDialog();
		if (s.name != "00_01_main_menu")
		{
			_exitButton.Deactivate();
		}
		else
		{
			_exitButton.Activate();
		}
	}

	/// <summary>
	/// Drops the sprite and image references held by the silhouettes and the objective slots.
	/// </summary>
	public void ClearReferences()
	{
		for (int i = 0; i < _hoSilItems.Length; i++)
		{
			_hoSilItems[i]._image.sprite = null;
		}
		for (int j = 0; j < _objectives.objectives.Length; j++)
		{
			_objectives.objectives[j]._image = null;
		}
	}

	/// <summary>
	/// Prints the active scene name with the given object name for debugging.
	/// </summary>
	public void LogSceneAndObject(string goName)
	{
		print("Scene: " + SceneManager.GetActiveScene().name + " GO: " + goName);
	}
}
