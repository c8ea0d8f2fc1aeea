/*
 * Runs one loaded game scene. Awake gathers the scene's QnElement and hidden-object items, sets up
 * zoom and audio, and registers with the global game object. Start and FinishAwake then either
 * play a chapter cutscene or set up the HUD and restart this scene's pending gameplay actions.
 * Progress moves through StartAction and OnActionComplete, which schedule actions in QnGlobals and
 * call custom handlers by method name, while the Signal overloads and ProcessSignals pass messages
 * between scenes. In hidden-object scenes the play count picks the round layout, and each find
 * passes through HoItemFound, AwardScore, Animate and Flyaway, with SetNextHoItem promoting the
 * next waiting item until hoItemCount finds end the round in FinishHo. Subclasses hook in through
 * the virtual On* methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TSceneCode : QnBehaviour
{
	/// <summary>
	/// Holds every QnElement of the scene being loaded, as filled by FindAllQnElements. Element and
	/// ElementExists search it by name, and Awake hands it to the registered QnScene.
	/// </summary>
	[HideInInspector]
    public List<QnElement> elements = new List<QnElement>();
	/// <summary>
	/// Regular hidden-object items in play order after the reshuffle. Their state is ACTIVE when
	/// the item is shown on the HUD, VISIBLE when it waits for a slot, and otherwise DISABLED or
	/// FOUND.
	/// </summary>
	protected List<QnHoItem> hoElements = new List<QnHoItem>();
	/// <summary>
	/// Collection items are kept apart from the regular ones. Non-collection rounds disable and
	/// hide them, and collection rounds activate them.
	/// </summary>
	protected List<QnHoCollectionItem> hoCollectionElements = new List<QnHoCollectionItem>();
    /// <summary>
    /// Written by Serialize and read by Deserialize. It stays true until the first Start, which is
    /// when the chapter cutscene and OnInit run.
    /// </summary>
    protected bool _firstTime = true;
    [HideInInspector]
    protected string _activeSceneName;
	public enum SceneType{SCENE = 0, HO = 1, MG = 2, MAP = 3, MAIN = 4 ,SPLASH = 5, DIALOG = 6}
	public SceneType sceneType;
	[Header("Audio properties")]
	public string musicName = "";
	public float musicVolume = 1.0f;
	public bool playMusicOnOpen = true;
	public string ambientName = "";
	public float ambientVolume = 1.0f;
	public bool playAmbientOnOpen = true;
	/// <summary>
	/// Number of finds that ends a round. SetupCollectionHo sets it to 12.
	/// </summary>
	[HideInInspector]
	public int hoItemCount = 10;
	public QnDialog[] chapterDialogs;
	[HideInInspector]
	public QnGameplay gameplay;
	/// <summary>
	/// Misclicks this round, counted by OnMissclickPointerDown. Each one costs 10,000 points of the
	/// accuracy score in FinishHo.
	/// </summary>
	private int missclicks = 0;
	/// <summary>
	/// Streak multiplier, kept in the range 1 to 6. AwardScore raises it, and Update resets it to 1
	/// after 3 s pass without a find.
	/// </summary>
	private int _comboMultiplier = 1;
	/// <summary>
	/// Name of the latest find. Animate and ShowScoreText compare it with _clueItem to treat the
	/// clue differently.
	/// </summary>
	private string _lastFoundHoItem = "";
	private Objective _activeObjective = null;
	private bool _firstFrame = false;
	private int _hoItemsFound = 0;
	/// <summary>
	/// Both timers advance only while the round is unpaused. The first ends streaks; the second
	/// makes the hint button wobble.
	/// </summary>
	private float _timeSinceHoItemFound = 0.0f;
	private float _hintWobbleTimer = 0.0f;
	protected QnGlobals.QnLocationInfo _hoStartInfo;
	private QnElement _clueElement;
	/// <summary>
	/// Name of this round's clue item, set by CheckClueItem. It stays empty when no in-progress
	/// objective targets this location.
	/// </summary>
	protected string _clueItem = "";
	private Sprite _cluePopup;
	/// <summary>
	/// True while the clue window is open. While it is set, HoItemFound does not schedule the end
	/// of the round.
	/// </summary>
	private bool _clueWindowOpen = false;
	private bool _clueFound = false;

	private QnLocation _locationToUnlock;
	/// <summary>
	/// Flight speed of found items in world units per second.
	/// </summary>
	private const float FLYAWAY_SPEED = 15.0f;

	/// <summary>
	/// Count of items that SetupHoItems has given a HUD slot or a waiting place. Start resets it to
	/// 0.
	/// </summary>
	private int _hoElementsSet = 0;
	private bool _magnetTutorialCompleted = false;
	private string _tutorialItem = "saw";
	private string _tutorialItem2 = "toolbox";
	private bool _thirdHoTutorialItem = false;
	private bool _moveMagnetTutCompleted = false;
	private bool _actionCompleted = false;
	private bool _missclickTutCompleted = false;
	private bool _itemspeedTutCompleted = false;
	/// <summary>
	/// Unpaused seconds spent in the round, which feed the time score.
	/// </summary>
	private float _hoTime = 0.0f;
	private bool _hoCompleted = false;

	protected int speed = 4;
	protected float MINSCALE = 2.0f;
	protected float MAXSCALE = 5.0f;
	protected bool _canScale = false;
	protected bool _scaling = false;
	/// <summary>
	/// Accumulated zoom scale, which Pinchez keeps in the range 1 to 2. Sending a hint or the
	/// magnet resets it to one.
	/// </summary>
	protected Vector3 _holderScale = Vector3.one;
	protected float _touchDelta = 0.0f;
	protected float minPinchSpeed = 5.0f;
	protected float varianceInDistances = 5.0f;
	protected Vector2 _prevDist = new Vector2(0,0);
	protected Vector2 _curDist = new Vector2(0,0);
	/// <summary>
	/// Pivot object whose scale is the zoom. During zoom, scene_holder is parented to it.
	/// </summary>
	protected QnElement _scaler;
	protected Vector3 _scalerPosTemp;
	protected QnElement _holder;
	protected Vector3 _holderPosition;

	/// <summary>
	/// Set by PlayCutscene. While it is set, OnInit and FinishAwake are deferred to
	/// OnCutsceneComplete.
	/// </summary>
	private bool _willPlayCS;

	private static TSceneCode _instance;

	/// <summary>
	/// Runs before Start, so every list and reference later code reads is filled here: elements,
	/// hoElements, _scaler, _holder, _hoStartInfo and the clue item. A ResizeCameraResolution
	/// component is added to the main camera on each load.
	/// </summary>
	protected void Awake()
    {
		Camera.main.gameObject.AddComponent<ResizeCameraResolution>();

		_activeObjective = null;
		_clueItem = "";
		_clueWindowOpen = false;

		_actionCompleted = false;
		_hoTime = 0.0f;
		_activeSceneName = QnUtil.GetActiveSceneName();
		// For this one scene the inspector music name is cleared, so LateUpdate follows its
		// empty-name handling.
		if(_activeSceneName == "15_01_mysterio_street_night_s3")
		{
			musicName = "";
		}
		// Must run before the ElementExists checks below, because they read the list this call
		// fills.
		FindAllQnElements();
		if(sceneType == SceneType.HO)
		{
			FindAllHoItems();
			TPlainSingleton<QnHudController>.Instance.ResetHoScore();
			// A new info object is built from the selected location. FinishAwake uses its hoPlays
			// to pick the layout, and CheckClueItem uses its name, so it has to be set before
			// CheckClueItem runs.
			_hoStartInfo = new QnGlobals.QnLocationInfo(TGlobalSingleton<QnGlobals>.Instance.selectedLocation);
			missclicks = 0;
			TPlainSingleton<QnHudController>.Instance._magnet.AnimateFx(4, 1.0f, float.NegativeInfinity, 0);
			CheckClueItem();
			
		}
		else if(sceneType == SceneType.MAP)
		{
			if(TGlobalSingleton<QnGlobals>.Instance.ShowDailyReward == true)
			{
			}
			if(TGlobalSingleton<QnGlobals>.Instance.SpecialOfferActive && !TGlobalSingleton<QnGlobals>.Instance.SpecialOfferTimerStarted)
			{
				TGlobalSingleton<QnGlobals>.Instance.StartSpecialOffer();
			}
		
			TPlainSingleton<QnHudController>.Instance.ShowStarterPackButton();
			TPlainSingleton<QnHudController>.Instance.ShowFreeGiftButton();
			TPlainSingleton<QnHudController>.Instance.ShowWatchVideoButton();
			TPlainSingleton<QnHudController>.Instance.ShowSpinningWheelButton();

		}
		

		if(sceneType == SceneType.HO)
		{
			// FindObjectsOfTypeAll also returns components on inactive objects, so this removes
			// every leftover QnMissclick, not just the active ones.
			QnMissclick[] misclicks = Resources.FindObjectsOfTypeAll<QnMissclick>();
			for(int i = 0; i < misclicks.Length; i++)
			{
				Destroy(misclicks[i]);
			}

			if(ElementExists("scaler") == false)
			{
				// The scaler is the zoom pivot. Update moves it to the pinch point and parents
				// scene_holder under it.
				GameObject go = new GameObject("scaler");
				elements.Add(go.AddComponent<QnElement>());
			}
	
			if(ElementExists("scene_holder") == false)
			{
				GameObject go = new GameObject("scene_holder");
				if(go)
				{
					elements.Add(go.AddComponent<QnElement>());
					// z 49 matches the depth Update gives the scaler, so reparenting does not
					// shift the scene in depth.
					go.transform.position = new Vector3(0.0f, 0.0f, 49.0f);
					QnMissclick missclick = go.AddComponent<QnMissclick>();
					missclick.usePositionBounds = true;
					missclick.SetZ(49.0f);
					missclick.horizontalStartOffset = 0.02f;
					missclick.verticalStartOffset = 0.02f;
					BoxCollider2D missclickCollider = missclick.GetComponent<BoxCollider2D>();
					// The collider is sized to the whole orthographic view: width is
					// orthographicSize × 2 × aspect and height is orthographicSize × 2. With size
					// 5 on a 16:9 screen that is about 17.8 × 10 world units.
					missclickCollider.size = new Vector2(Camera.main.orthographicSize * 2.0f * Camera.main.aspect, Camera.main.orthographicSize * 2.0f);
				}
			}
			if(ElementExists(_activeSceneName) == false)
			{
				// The scene's root object is found by the active scene name and registered as an
				// element, so that it can be parented under scene_holder below.
				elements.Add(GameObject.Find(_activeSceneName).AddComponent<QnElement>());
			}
		}
		// Zoom is enabled only when all three objects exist. Moving the root under scene_holder
		// makes any scale on the scaler, which holds scene_holder, apply to the whole scene.
		if(ElementExists("scaler") && Element("scene_holder") && ElementExists(_activeSceneName))
		{
			_scaler = Element("scaler");
			_holder = Element("scene_holder");
			Element(_activeSceneName).transform.SetParent(Element("scene_holder").transform);
			_canScale = true;
			Debug.Log("scaling enabled");
		}
		TGlobalSingleton<QnAudio>.Instance.OnLevelLoaded(_activeSceneName);

		// loading music
		if(ambientName != "")
		{
			// A different ambient track fades out the old one over 0.5 s and starts the new one.
			// If the same track is already playing, it keeps playing, unless playAmbientOnOpen is
			// false, in which case it is rewound.
			if(ambientName != TGlobalSingleton<QnAudio>.Instance.GetCurrentAmbientPlayingName())
			{
				TGlobalSingleton<QnAudio>.Instance.StopAmbient(0.5f);
				TGlobalSingleton<QnAudio>.Instance.PlayAmbient(ambientName);
			}
			else
			{
				if(playAmbientOnOpen == false)
				{
					TGlobalSingleton<QnAudio>.Instance.RewindAmbient(0.0f);
				}
			}
		}
		else
		{
			// An empty ambientName stops whatever ambient track is playing.
			TGlobalSingleton<QnAudio>.Instance.StopAmbient(0.5f);
		}
		if(TGlobalSingleton<QnGame>.Instance)
		{
			QnScene scene = TGlobalSingleton<QnGame>.Instance.RegisterScene(_activeSceneName);
			// Only set elements in case scene was created, not if it was loaded
			if(scene != null)
			{
				scene.SetSceneElements(elements);
				// Removing the handler before adding it leaves a single Close subscription, even
				// if the same scene object is registered again.
				scene._SceneClosingCallback -= Close;
				scene._SceneClosingCallback += Close;
			}
		}
    }

#region Gameplay structure methods
	/// <summary>
	/// Coroutine that runs when an action finishes. A pending custom action first gets its
	/// On&lt;name&gt;End method invoked by name, and this scene's scheduled action is removed. A
	/// null id starts actions[0]. Otherwise the parsed id indexes gameplay.actions directly, so "2"
	/// reads actions[2], whereas GetActionById subtracts one.
	/// </summary>
	public IEnumerator OnActionComplete(string id)
	{
		if(gameplay == null)
		{
			Debug.LogError("Gameplay not set in scene_code!");
			yield break;
		}
		
		_actionCompleted = true;
		
		// Fight bug where gameplay actions get invoked more than once 
		bool custom = false;
		// When the finished action was CUSTOM, its end handler runs here. The custom flag then
		// blocks any further action from starting in this call, unless id is null.
		if(TGlobalSingleton<QnGlobals>.Instance.pendingAction != null && TGlobalSingleton<QnGlobals>.Instance.pendingAction.type == QnGameAction.QnGameActionType.CUSTOM)
		{
			custom = true;
			Invoke("On"+TGlobalSingleton<QnGlobals>.Instance.pendingAction.name+"End", -1.0f);
		}
		// Removal must come before StartAction, which schedules the next action under the same
		// scene name.
		TGlobalSingleton<QnGlobals>.Instance.RemoveAction(_activeSceneName);
		
		if(id == null)
		{
			StartAction(gameplay.actions[0]);
		}
		else if(custom == false)
		{
			int actionId = int.Parse(id);
			if(gameplay.actions[actionId].type == QnGameAction.QnGameActionType.CHAPTER_END)
			{
				Debug.Log("Chapter end!");
				if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 1)
				{
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 3)
				{
				}
				// Ending a chapter queues the photo puzzle objective with 6 stars and starts the
				// next chapter's countdown and cost. No further action starts in this case.
				TGlobalSingleton<QnGlobals>.Instance.AddObjective("photo_puzzle",6 , 0, 0, Objective.ObjectiveType.PHOTO_PUZZLE, -1);
				TGlobalSingleton<QnGlobals>.Instance.SetNewChapterCountdown(gameplay.nextChapterTime, gameplay.nextChapterCost);
			}
			else if(gameplay.actions[actionId].type == QnGameAction.QnGameActionType.CUSTOM)
			{
				// A fresh copy carries the type, name and id into ScheduleAction. Unity's Invoke
				// then calls the method on this component whose name is the action's name.
				QnGameAction action = new QnGameAction(QnGameAction.QnGameActionType.CUSTOM, gameplay.actions[actionId].name);
				action.type = QnGameAction.QnGameActionType.CUSTOM;
				action.name = gameplay.actions[actionId].name;
				action.id = gameplay.actions[actionId].id;
				TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, action);
				Invoke(gameplay.actions[actionId].name, -1.0f);
			}
			else
			{
				if(Debug.isDebugBuild)
				{
				}
				StartAction(gameplay.actions[actionId]);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Action ids are one-based: id "1" returns actions[0]. int.Parse throws on a non-numeric id.
	/// </summary>
	protected QnGameAction GetActionById(string id)
	{
		int actionId = int.Parse(id);
		return gameplay.actions[actionId-1];
	}

	protected void StartNextAction()
	{
		StartAction(GetActionById(TGlobalSingleton<QnGlobals>.Instance.pendingAction.id));
	}

	protected void StartAction(string id)
	{
		StartAction(GetActionById(id));
	}

	/// <summary>
	/// Each branch records the action with ScheduleAction under this scene's name; in the OBJECTIVE
	/// case this happens only for a matching objective. FinishAwake restarts entries of
	/// pendingActions whose key is this scene's name.
	/// </summary>
	protected void StartAction(QnGameAction action)
	{
		switch(action.type)
		{
		case QnGameAction.QnGameActionType.OBJECTIVE:
			// Every objective whose name matches is added through the call for its type, then the
			// action is scheduled and the HUD list redrawn. A matching objective of any other type
			// is only scheduled and redrawn.
			for(int i = 0; i < gameplay.objectives.objectives.Count; i++)
			{
				if(gameplay.objectives.objectives[i].name == action.name)
				{
					switch(gameplay.objectives.objectives[i].type)
					{
					case Objective.ObjectiveType.CLUE:
						TGlobalSingleton<QnGlobals>.Instance.AddObjectiveInvestigation(gameplay.objectives.objectives[i].name, gameplay.objectives.objectives[i].location, gameplay.objectives.objectives[i].item, gameplay.objectives.objectives[i].imageId);
						break;
					case Objective.ObjectiveType.DIALOGUE:
						TGlobalSingleton<QnGlobals>.Instance.AddObjective(gameplay.objectives.objectives[i].name, gameplay.objectives.objectives[i].starCount, 0, 0, Objective.ObjectiveType.DIALOGUE, gameplay.objectives.objectives[i].imageId);
						break;
					case Objective.ObjectiveType.PUZZLE:
						TGlobalSingleton<QnGlobals>.Instance.AddObjective(gameplay.objectives.objectives[i].name, gameplay.objectives.objectives[i].starCount, 0, 0, Objective.ObjectiveType.PUZZLE, gameplay.objectives.objectives[i].imageId);
						break;
					case Objective.ObjectiveType.TIMED:
						TGlobalSingleton<QnGlobals>.Instance.AddObjectiveTimed(gameplay.objectives.objectives[i].name, gameplay.objectives.objectives[i].time, gameplay.objectives.objectives[i].cashCost , gameplay.objectives.objectives[i].imageId);
						break;
					}
					TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, action);
					TPlainSingleton<QnHudController>.Instance.UpdateObjectives(gameplay.objectives);
				}
			}
			break;
		case QnGameAction.QnGameActionType.DIALOG:
			TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, action);
			game.ShowCharacterDialog(action.name);
			break;
		case QnGameAction.QnGameActionType.LOCATION_UNLOCK:
			TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, action);
			// EnableLocation only shows the unlock dialog. The action completes later, through
			// FinishLocationUnlock and FinishUnlockAnim.
			EnableLocation(action.name);
			break;
		case QnGameAction.QnGameActionType.MINIGAME:
			TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, action);
			game.SwitchScene(action.name);
			break;
		case QnGameAction.QnGameActionType.CUSTOM:
			QnGameAction act = new QnGameAction(QnGameAction.QnGameActionType.CUSTOM, action.name);
			act.type = QnGameAction.QnGameActionType.CUSTOM;
			act.name = action.name;
			act.id = action.id;
			TGlobalSingleton<QnGlobals>.Instance.ScheduleAction(_activeSceneName, act);
			Invoke(action.name, -1.0f);
			break;
		}
	}
#endregion

	/// <summary>
	/// Ends a minigame. It counts the minigame, then sends an OnActionComplete signal with the
	/// pending action's id to the case map scene. That scene is looked up from the chapter number
	/// formatted with two digits, so chapter 3 gives "03". The HUD then exits to the case map.
	/// </summary>
	public void OnMgEnd()
	{
		TGlobalSingleton<QnGlobals>.Instance.UpdateMgsCompleted();
		string sceneToReturn = TGlobalSingleton<QnGlobals>.Instance.GetCaseMapLevel(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter.ToString("D2"));
		if(TGlobalSingleton<QnGlobals>.Instance.pendingAction != null)
		{
			Signal(sceneToReturn, "OnActionComplete", TGlobalSingleton<QnGlobals>.Instance.pendingAction.id, 0.0f);
		}

		hud.ExitToCaseMap();
	}

    /// <summary>
    /// Runs after Awake. When a cutscene is about to play, OnInit and FinishAwake are left for
    /// OnCutsceneComplete to call.
    /// </summary>
    protected void Start()
    {
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "";
		TGlobalSingleton<QnGlobals>.Instance.keepLoadingShown = false;
       // Makes LateUpdate do its fade-in and audio setup once, at the end of this first frame.
       _firstFrame = true;
		_clueFound = false;
		_hoElementsSet = 0;
		_hintWobbleTimer = 0.0f;
		_hoItemsFound = 0;

		Debug.Log("Tscene code start: first time" + _firstTime);
		if(_firstTime)
        {
			_firstTime = false;
			if(sceneType == SceneType.MAP)
			{
				// Chapters 1 to 20 each play the file ep<chapter>.mp4. Any other chapter number
				// plays nothing, and setup continues at once.
				if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 1)
				{
					PlayCutscene("ep1.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 2)
				{
					PlayCutscene("ep2.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 3)
				{
					PlayCutscene("ep3.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 4)
				{
					PlayCutscene("ep4.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 5)
				{
					PlayCutscene("ep5.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 6)
				{
					PlayCutscene("ep6.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 7)
				{
					PlayCutscene("ep7.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 8)
				{
					PlayCutscene("ep8.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 9)
				{
					PlayCutscene("ep9.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 10)
				{
					PlayCutscene("ep10.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 11)
				{
					PlayCutscene("ep11.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 12)
				{
					PlayCutscene("ep12.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 13)
				{
					PlayCutscene("ep13.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 14)
				{
					PlayCutscene("ep14.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 15)
				{
					PlayCutscene("ep15.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 16)
				{
					PlayCutscene("ep16.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 17)
				{
					PlayCutscene("ep17.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 18)
				{
					PlayCutscene("ep18.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 19)
				{
					PlayCutscene("ep19.mp4");
				}
				else if(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 20)
				{
					PlayCutscene("ep20.mp4");
				}	
			}
			// PlayCutscene sets _willPlayCS, which holds back both OnInit here and FinishAwake
			// below.
			if(!_willPlayCS)
			{
				OnInit();
			}
		}
		if(!_willPlayCS)
		{
			FinishAwake();
		}
	}

	/// <summary>
	/// Second half of setup, run either from Start or, after a cutscene, from OnCutsceneComplete.
	/// It sets up the HUD for the scene type, picks the hidden-object layout, calls OnOpen,
	/// processes queued signals and then restarts this scene's pending actions.
	/// </summary>
	private void FinishAwake()
	{
		if(sceneType == SceneType.MAP)
		{
			hud.SetBackPortal("00_01_main_menu");
			hud.ShowMainMenuHUD();
			hud.ShowBackPortal();
			hud.ShowStarsHolder();
			hud.EnableObjectivesInfo();
			hud.UpdateStarsCount();
		}
		else if(sceneType == SceneType.MAIN)
		{
			hud.HideStarsHolder();
		}
		else if(sceneType == SceneType.HO)
		{
			// The play count is tested in order: divisible by 4 gives scrambled, else divisible by
			// 3 gives collection, else even gives silhouette, else default. For example, 12 and 0
			// give scrambled, 9 and 6 give collection, 10 gives silhouette and 7 gives default.
			// The % 1 test holds for every integer.
			if(_hoStartInfo.hoPlays % 4 == 0)
			{
				SetupScrambledHo();
			}
			else if(_hoStartInfo.hoPlays % 3 == 0)
			{
				SetupCollectionHo();
			}
			else if(_hoStartInfo.hoPlays % 2 == 0)
			{
				SetupSilouetteHo();
			}
			else if(_hoStartInfo.hoPlays % 1 == 0)
			{
				SetupDefaultHo();
			}
		}
		OnOpen();
		// Signals queued for this scene, such as OnActionComplete from OnMgEnd, are processed here
		// with zero elapsed time. Update then processes them every frame.
		TGlobalSingleton<QnGlobals>.Instance.ProcessSignals(_activeSceneName, this, 0.0f);

		// After a cutscene this flag is already true, because OnActionComplete runs synchronously
		// up to its first yield. In that case the pending actions are not started a second time
		// here.
		if(_actionCompleted == false && TGlobalSingleton<QnGlobals>.Instance.pendingActions != null)
		{
			foreach(KeyValuePair<string, QnGameAction> action in TGlobalSingleton<QnGlobals>.Instance.pendingActions)
	        {
	            if(action.Key == _activeSceneName)
	            {
	                StartAction(action.Value);
	            }
	        }
    	}
	}

	private void PlayCutscene(string cutscene)
	{
		Debug.Log("Playing cutscene");
		_willPlayCS = true;
		hud.PlayVideo(cutscene);
	}

	/// <summary>
	/// Runs after the cutscene. It starts the first gameplay action, then runs the setup that Start
	/// deferred. When keepLoadingShown is set, the screen is turned black at once.
	/// </summary>
	private void OnCutsceneComplete()
	{
		StartCoroutine(OnActionComplete(null));
		OnInit();
		FinishAwake();
		if(TGlobalSingleton<QnGlobals>.Instance.keepLoadingShown == true)
		{
			hud.FadeToBlack(0.0f);
		}
	}

	private IEnumerator MT()
	{
		yield return null;
	}

	/// <summary>
	/// Turns input into a zoom step. With no scroll, the delta is this frame's change in distance
	/// between the two touches, in pixels; with scroll, it is the scroll amount × 10. Each axis of
	/// the accumulated scale grows by delta / 200 and is clamped to 1–2. For example, fingers
	/// moving 40 px further apart raise 1.0 to 1.2, and a scroll of 1 adds 0.05.
	/// </summary>
	private void Pinchez()
	{
		if(Input.mouseScrollDelta.y == 0.0f)
		{
			_curDist = Input.GetTouch(0).position - Input.GetTouch(1).position; //current distance between finger touches
			_prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition)); //difference in previous locations using delta positions
			_touchDelta = _curDist.magnitude - _prevDist.magnitude;
		}
		else
		{
			_touchDelta = Input.mouseScrollDelta.y * 10.0f;
		}
		_holderScale.x += _touchDelta / 200.0f;
		_holderScale.y += _touchDelta / 200.0f;
		_holderScale.x = Mathf.Clamp(_holderScale.x, 1.0f, 2.0f);
		_holderScale.y = Mathf.Clamp(_holderScale.y, 1.0f, 2.0f);
		_holderScale.z = 1.0f;
		_scaler.transform.localScale = _holderScale;
	}

	protected void Update()
	{
			// && binds tighter than ||, so the zoom_in and zoom_out tutorial events turn on zoom
			// input by themselves, without the _canScale, pause and magnet checks.
			if(_canScale 
			&& !_hoCompleted 
			&& TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == ""
			&& !TPlainSingleton<QnHudController>.Instance._scrambleTutorial.IsVisible()
			&& !hud.IsHoPaused()
			&& !hud.magnetActive
			|| TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_in"
			|| TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_out"
			)
			{
				if(Input.touchCount == 2)
				{
					// When the second finger lands, the holder is detached, the scaler is moved to
					// the midpoint of the touches at z 49, and the holder is reattached. SetParent
					// keeps world positions by default, so the scene stays still while its zoom
					// pivot moves to the pinch point.
					if(Input.GetTouch(1).phase == TouchPhase.Began)
					{
						_holder.transform.SetParent(null);
						_scalerPosTemp = Vector2.Lerp(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position), 0.5f);
						_scalerPosTemp.z = 49.0f;
						_scaler.transform.position = _scalerPosTemp;
						_holder.transform.SetParent(_scaler.transform);
					}
					else if(Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						if(Input.GetTouch(1).phase == TouchPhase.Moved)
						{
							// During the zoom tutorials any pinch plays a fixed animation instead
							// of free scaling: zoom_in scales to 2 over 1 s and zoom_out back to 1
							// over 0.7 s. Each animation's completion callback advances the
							// tutorial.
							if(TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_in")
							{
								_scaler.AnimateScale(1.0f, 2.0f, false, ShowPanTutorial);
							}
							else if(TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_out")
							{
								_scaler.AnimateScale(0.7f, 1.0f, false, HideZoomOutTutorial);
							}
							else
							{
								_scaling = true;
								Pinchez();
								TPlainSingleton<QnHudController>.Instance.ResetHint();
							}
						}
					}
				}
				else if (_scaling == true)
				{
					// Lifting a finger ends the pinch. The scroll wheel is not read on this frame.
					_scaling = false;
				}
				else if(Input.mouseScrollDelta.y != 0.0f)
				{
					// Scroll zoom pivots on the cursor. Both ends of the Lerp are the same point,
					// so the scaler lands under the mouse.
					_holder.transform.SetParent(null);
					_scalerPosTemp = Vector2.Lerp(Camera.main.ScreenToWorldPoint(Input.mousePosition), Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.5f);
					_scalerPosTemp.z = 49.0f;
					_scaler.transform.position = _scalerPosTemp;
					_holder.transform.SetParent(_scaler.transform);
					if(TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_in")
					{
						_scaler.AnimateScale(1.0f, 2.0f, false, ShowPanTutorial);
					}
					else if(TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "zoom_out")
					{
						_scaler.AnimateScale(0.7f, 1.0f, false, HideZoomOutTutorial);
					}
					else
					{
						Pinchez();
						TPlainSingleton<QnHudController>.Instance.ResetHint();
					}
				}
				if(_scaler.transform.localScale.x <= 1.0f)
				{
					_scaler.transform.localScale = Vector3.one;
				}
			}

		// Runs every frame for every scene type, with this frame's elapsed time.
		TGlobalSingleton<QnGlobals>.Instance.ProcessSignals(_activeSceneName, this, Time.deltaTime);

        if(sceneType == SceneType.HO)
		{
			if(!TPlainSingleton<QnHudController>.Instance.IsHoPaused())
			{
				// These timers stop while the round is paused, so paused time counts neither
				// toward the time score nor toward the end of a streak.
				_timeSinceHoItemFound += Time.deltaTime;
				_hintWobbleTimer += Time.deltaTime;
				_hoTime += Time.deltaTime;

				// While no streak is going, the hint button wobbles after every 5 s of unpaused
				// time. HoItemFound and the hint and magnet buttons reset this timer.
				if(_hintWobbleTimer > 5.0f && _comboMultiplier == 1)
				{
					TPlainSingleton<QnHudController>.Instance.WobbleHint();
					_hintWobbleTimer = 0.0f;
				}

				// A streak lapses after 3 s without a find. The multiplier drops back to 1, and
				// AwardScore raises it to 2 on the next find.
				if(_timeSinceHoItemFound > 3.0f && _comboMultiplier > 1)
				{
					_comboMultiplier = 1;
					_timeSinceHoItemFound = 0.0f;
				}
			}
		
			// Escape opens the pause menu, except during a tutorial step, while input is disabled,
			// after the round is finished, or while the scramble tutorial shows.
			if(Input.GetKeyUp(KeyCode.Escape) 
			&& TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == ""
			&& !TGlobalSingleton<QnGame>.Instance.disabledInput
			&& !_hoCompleted
			&& !TPlainSingleton<QnHudController>.Instance._scrambleTutorial.IsVisible())
			{
				TPlainSingleton<QnHudController>.Instance.ShowPauseMenu();
			}
		}
		else if(sceneType == SceneType.MG)
		{
		}
		else if(sceneType == SceneType.MAP)
		{
			if(Input.GetKeyUp(KeyCode.Escape)
			&& !TGlobalSingleton<QnGame>.Instance.disabledInput)
			{
				TPlainSingleton<QnHudController>.Instance.ActivateBackPortal();
			}
		}
		else if(sceneType == SceneType.MAIN)
		{
			if(Input.GetKeyUp(KeyCode.Escape)
			&& !TGlobalSingleton<QnGame>.Instance.disabledInput)
			{
				// On the main menu, Escape asks for confirmation before quitting the application.
				TPlainSingleton<QnHudController>.Instance.AssignQuestionDialogAction(
				game.GetLocalText("quit_message"), 
				()=>{Application.Quit();},
								null);
			}
		}
		// Subclass per-frame logic runs after the base handling, so it sees this frame's zoom and
		// signal results.
		OnUpdate();
	}

	/// <summary>
	/// Completion callback of the zoom-in tutorial animation. It swaps to the scroll tutorial and
	/// sets tutorialEvent to scene_holder, which takes Update out of its zoom_in branch.
	/// </summary>
	private void ShowPanTutorial()
	{
		TPlainSingleton<QnHudController>.Instance.HideZoomInTutorial();
		TPlainSingleton<QnHudController>.Instance.ShowZoomScrollTutorial();
		TPlainSingleton<QnHudController>.Instance.scrollTutorial = true;
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "scene_holder";
	}

	private void HideZoomScrollTutorial()
	{
		TPlainSingleton<QnHudController>.Instance.HideZoomScrollTutorial();
		TPlainSingleton<QnHudController>.Instance.ShowZoomOutTutorial();
	}

	private void HideZoomOutTutorial()
	{
		TPlainSingleton<QnHudController>.Instance.HideZoomOutTutorial();
	}

	public void ShowGameplayCheat()
	{
		if(sceneType == SceneType.MAP && TSingleton<QnCheats>.Instance.IsVisible())
		{
			TPlainSingleton<QnHudController>.Instance.UpdateCheatGameplay(gameplay);
		}
	}

	/// <summary>
	/// Does its work only once, on the first frame after Start. Unless the loading screen is kept,
	/// it fades in and starts the audio. Ambient starts only if it is not already the playing
	/// track. In HO scenes an empty musicName falls back to the track named ho. In other scenes an
	/// empty name leaves the music alone, and a set name changes track only when another track is
	/// current or the current one has stopped.
	/// </summary>
	protected void LateUpdate()
	{
		if( _firstFrame )
		{
			_firstFrame = false;

			if(TGlobalSingleton<QnGlobals>.Instance.keepLoadingShown == false)
			{
				TPlainSingleton<QnHudController>.Instance.FadeFromBlack();
				TPlainSingleton<QnHudController>.Instance.HideLoading();

				if(playAmbientOnOpen && ambientName != "" && ambientName != TGlobalSingleton<QnAudio>.Instance.GetCurrentAmbientPlayingName())
				{ 
					TGlobalSingleton<QnAudio>.Instance.PlayAmbient(ambientName);
					TGlobalSingleton<QnAudio>.Instance.SetAmbientVolume(ambientVolume, 0.0f);
				}

				if(playMusicOnOpen)
				{
					if(sceneType == SceneType.HO)
					{
						// check if we got music set in inspector for hos
						if(musicName == "")
						{
							TGlobalSingleton<QnAudio>.Instance.ChangeMusic("ho");
						}
						else
						{
							TGlobalSingleton<QnAudio>.Instance.ChangeMusic(musicName);
						}
					}
					else
					{
						if(musicName != "")
						{
							if(musicName != TGlobalSingleton<QnAudio>.Instance.GetCurrentMusicPlayingName())
							{
								TGlobalSingleton<QnAudio>.Instance.ChangeMusic(musicName);
							}
							else if(TGlobalSingleton<QnAudio>.Instance.IsCurrentMusicPlaying() == false)
							{
								TGlobalSingleton<QnAudio>.Instance.ChangeMusic(musicName);
							}
						}
					}
				}
			}
			// On maps the objective list is refreshed even while the loading screen is kept. It is
			// unfolded when any objective can be solved.
			if(sceneType == SceneType.MAP)
			{
				TPlainSingleton<QnHudController>.Instance.UpdateObjectives(gameplay.objectives);
				if(TGlobalSingleton<QnGlobals>.Instance.CheckIfAnyObjectiveSolvable())
				{
					TPlainSingleton<QnHudController>.Instance.UnfoldObjectivesInfo();
				}
			}
		}
	}
#region HO functionality
	/// <summary>
	/// Runs once when an HO scene opens. _activeObjective ends up as the last in-progress objective
	/// seen before the loop stops. The first in-progress objective whose location matches this
	/// scene supplies the clue item name and the popup image, and ends the scan. With no match,
	/// _clueItem stays empty and SetupHoItems hides every item flagged as a clue.
	/// </summary>
	private void CheckClueItem()
	{
		// check if we got any objectives in progress and get clue name from them
		for(int i = 0; i < TGlobalSingleton<QnGlobals>.Instance.GetObjectives().Count; i++)
		{
			if(TGlobalSingleton<QnGlobals>.Instance.GetObjectives()[i].currentState == Objective.ObjectiveState.IN_PROGRESS)
			{
				_activeObjective = TGlobalSingleton<QnGlobals>.Instance.GetObjectives()[i];
			}
			if(TGlobalSingleton<QnGlobals>.Instance.GetObjectives()[i].currentState == Objective.ObjectiveState.IN_PROGRESS 
			&& TGlobalSingleton<QnGlobals>.Instance.GetObjectives()[i].location == _hoStartInfo.name)
			{
				_clueItem = TGlobalSingleton<QnGlobals>.Instance.GetObjectives()[i].item;
				_cluePopup = TGlobalSingleton<QnGlobals>.Instance.currentObjective;
				if(_cluePopup != null)
				{
					hud.SetClueImage(_cluePopup);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Entry point for one find, and the order of its steps matters. The item is detached, counted,
	/// scored, tutorial steps are advanced and the subclass hook is called. Next, the end of the
	/// round is scheduled if the count is reached. Only then does Animate run, which can cancel
	/// that schedule when the find is the clue.
	/// </summary>
	protected void HoItemFound(QnHoItem element)
	{
		TPlainSingleton<QnHudController>.Instance.ResetHint();
		element.transform.SetParent(null);

		if(element.name != _clueItem)
		{
			// The item is brought to camera z + 5 so it draws in front of the scene while it
			// flies. The clue keeps its depth until OnHideClueWindow moves it.
			element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y, Camera.main.transform.position.z + 5.0f);
		}

		if(element.GetComponent<Animator>())
		{
			element.GetComponent<Animator>().enabled = false;
		}
		_hoItemsFound++;
		_hintWobbleTimer = 0.0f;
		_lastFoundHoItem = element.name;

		// Pitch rises with the streak: multiplier 1 plays at 1.0 and multiplier 3 at 1.4. The
		// value is read before AwardScore raises it.
		audioSystem.PlayEffect("ho_collect", false, 0.1f, 1.0f +  (_comboMultiplier - 1) * 0.2f, 1.0f);
		AwardScore();

		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			// The misclick tutorial shows once, after the third find, if that find is not the
			// clue. It also marks the item-speed step as done.
			if(_hoItemsFound > 2 && (_missclickTutCompleted == false && element.name != _clueItem))
			{
				_missclickTutCompleted = _itemspeedTutCompleted = true;
				TPlainSingleton<QnHudController>.Instance.ShowMissclickTutorial();
			}
		}

		if(_comboMultiplier > 2)
		{
			TPlainSingleton<QnHudController>.Instance.StartHoBarCountdown();
		}
		// mul is the multiplier after AwardScore, minus one. The first find of a streak shows 1,
		// the next shows 2, and so on up to 5.
		StartCoroutine(ShowScoreText(element, _comboMultiplier -1));

		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			// Finding the first tutorial item points the circles at the second one and moves
			// tutorialEvent to its name. Finding the second item starts the zoom tutorial.
			if(element.name == _tutorialItem)
			{
				// enable second tutorial item and indicate the arrow
				for(int i = 0; i < hoElements.Count; i++)
				{
					if(hoElements[i].name == _tutorialItem2)
					{
						TPlainSingleton<QnHudController>.Instance.SetTutorialCircles(QnUtil.CalculatePositionFromTransformToRectTransform(TPlainSingleton<QnHudController>.Instance._canvas , hoElements[i].transform.position, Camera.main));
						break;
					}
				}
				TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = _tutorialItem2;
			}
			else if(element.name == _tutorialItem2)
			{
				// enable tutorial for zoom and scroll
				TPlainSingleton<QnHudController>.Instance.HideTutorialCircles();
				TPlainSingleton<QnHudController>.Instance.ShowZoomInTutorial();
			}
		}
		OnHoItemFound(element);
		// While the clue window is open the finish waits. OnHideClueWindow schedules it when the
		// window closes.
		if(CheckHoFinish() && _clueWindowOpen == false)
		{
			InvokeFinishHo();
		}
		TPlainSingleton<QnHudController>.Instance.HintParticlePuff();
		Animate(element.GetComponent<QnElement>());
    }

	/// <summary>
	/// Restarts the first-round tutorial and picks the pair of tutorial item names for the game
	/// number. An unlisted game number keeps the names already set.
	/// </summary>
	public void ResetTutorialValues()
	{
		TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted = false;
		TPlainSingleton<QnHudController>.Instance.ShowSkipTutorialButton();
		// for some scenes instead saw-tooltbox, we have some other items to indicate
		if(QnGlobals.gameNum == "GAME_1")
		{
			_tutorialItem = "saw";
			_tutorialItem2 = "toolbox";
		}
		
		else if(QnGlobals.gameNum == "GAME_2")
		{
			_tutorialItem = "item_monitor";
			_tutorialItem2 = "item_plant";
		}
		else if(QnGlobals.gameNum == "GAME_3")
		{
			_tutorialItem = "item_pinecone";
			_tutorialItem2 = "item_manhole";
		}

		_magnetTutorialCompleted = false;
		_thirdHoTutorialItem = false;
		_moveMagnetTutCompleted = false;
		_missclickTutCompleted = false;
		_itemspeedTutCompleted = false;
	}

	/// <summary>
	/// Setting _thirdHoTutorialItem lets SendMagnet go on to activate the magnet during the
	/// tutorial, instead of returning early.
	/// </summary>
	public void ShowMagnetTutorial()
	{
		_magnetTutorialCompleted = true;
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "magnet_hud";
		TPlainSingleton<QnHudController>.Instance.ShowMagnetTutorial();
		_thirdHoTutorialItem = true;
	}

	public void ContinueHintTutorial()
	{
		TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "hint";
		TPlainSingleton<QnHudController>.Instance.ShowHintTutorial();
	}


	/// <summary>
	/// True once the finds reach hoItemCount, which is 10 by default and 12 in collection rounds.
	/// The clue counts as a find.
	/// </summary>
	private bool CheckHoFinish()
    {
        if(_hoItemsFound >= hoItemCount)
        {
			return true;
        }
		return false;
    }

	/// <summary>
	/// Input is blocked for the same 1 s that FinishHo waits, so no further taps land on the
	/// finished scene.
	/// </summary>
	private void InvokeFinishHo()
	{
		game.DisableInputFor(1.0f);
		Invoke("FinishHo", 1.0f);
	}

	/// <summary>
	/// A clue find pauses the round, cancels any scheduled FinishHo, plays the camera animation and
	/// opens the clue window after 1.5 s. The clue element is kept in _clueElement until
	/// OnHideClueWindow flies it away. Any other find is scaled down at once, scaled again after
	/// 0.2 s, and after 0.4 s starts flying to its HUD slot, or to the collection target in
	/// collection rounds.
	/// </summary>
	public void Animate(QnElement element)
	{
		if(_lastFoundHoItem == _clueItem)
		{
			_clueFound = true;
			if(CheckHoFinish())
			{
				CancelInvoke("FinishHo");
			}

			_clueElement = element;
			PlayClueAnim();
			_clueWindowOpen = true;
			StartCoroutine(ShowClueWindow(element.name, game.GetLocalText(":ho_"+element.name),1.5f));
		} 
		else
		{
			// scale down item
			element.AnimateScale(0.1f, 0.1f, true); // 0.1 sec anim and destroy on complete
			StartCoroutine(Scale(element, 0.2f));

			// flyaway item to its hud slot, collection items fly to the collection target
			if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type != QnGlobals.HoType.COLLECTION)
			{
				// The HUD slot is looked up by the item's localized name, the same key that
				// SetHoItem stored.
				StartCoroutine(Flyaway(element, TPlainSingleton<QnHudController>.Instance.GetHoItemFlyawayPosition(game.GetLocalText(":ho_"+element.name)),FLYAWAY_SPEED, 0.4f));
			}
			else
			{
				StartCoroutine(Flyaway(element, QnUtil.CalculatePositionFromRectTransformToTransform(TPlainSingleton<QnHudController>.Instance._canvas, TPlainSingleton<QnHudController>.Instance._collectionFlyawayTarget.transform.position, Camera.main), FLYAWAY_SPEED, 0.4f));
			}
		}
	}

	private void PlayClueAnim()
	{
		TPlainSingleton<QnHudController>.Instance.PauseHo();
		TPlainSingleton<QnHudController>.Instance.PlayClueAnim();
		// The camera sound is delayed 0.6 s after the clue animation starts.
		Invoke("CameraSound", 0.6f);
	}

	private IEnumerator ShowClueWindow( string clueName, string clueTitle, float delay )
    {
        yield return new WaitForSeconds( delay );
        TPlainSingleton<QnHudController>.Instance.ShowHoClueWindow(_cluePopup, clueTitle);
    }

	private void CameraSound()
	{
		audioSystem.PlayEffect("phone_camera", false, 0.1f, 1.0f, 1.0f);
	}
	
	protected virtual void OnHelpButtonPointerUp()
	{		
		this.Element("tutorial_holder").GroupFadeIn(0.3f, 1.0f);
	}
	
	protected virtual void OnTutorialHolderPointerUp()
	{		
		this.Element("tutorial_holder").GroupFadeOut(0.3f, 0.0f);
	}

	/// <summary>
	/// Skipping a minigame asks for confirmation, then ends the minigame the same way as completing
	/// it, through OnMgEnd.
	/// </summary>
	public void OnSkipButtonPointerUp()
	{		
		TPlainSingleton<QnHudController>.Instance.AssignQuestionDialogAction(
		game.GetLocalText("mg_skip"), 
		()=>
		{
			TPlainSingleton<QnHudController>.Instance.HideQuestionDialog();
			OnMgEnd();
		},
		null);
	}
	
	public void OnHelpBoxPointerUp()
	{		
		this.Element("help_box").Hide(0.0f);
	}
	#endregion
	
	#region HO Clue Handling functions
	/// <summary>
	/// Runs when the clue window closes. It does the flyaway that Animate deferred for the clue. If
	/// this was the last find, InvokeFinishHo runs after 0.5 s, so FinishHo follows about 1.5 s
	/// after the window closes.
	/// </summary>
	public void OnHideClueWindow()
	{
		_clueElement.transform.position = new Vector3(_clueElement.transform.position.x, _clueElement.transform.position.y, Camera.main.transform.position.z + 5.0f);
		_clueElement.AnimateScale(0.1f, 0.1f, true); // 0.1 sec anim and destroy on complete
		StartCoroutine(Scale(_clueElement, 0.2f));

		Vector3 target = TPlainSingleton<QnHudController>.Instance.GetHoItemFlyawayPosition(game.GetLocalText(":ho_"+_clueElement.name));
		StartCoroutine(Flyaway(_clueElement, target, FLYAWAY_SPEED, 0.4f));

		if(CheckHoFinish())
		{
			Invoke("InvokeFinishHo", 0.5f);
		}
		_clueWindowOpen = false;
		_clueElement = null;
	}

	/// <summary>
	/// Fades the element's group out over 0.1 s after the delay.
	/// </summary>
	private IEnumerator FadeOut(QnElement element, float delayTime)
    {
        yield return new WaitForSeconds( delayTime );
        element.GroupFadeOut(0.1f, 0.0f);
		yield return null;
	}

	/// <summary>
	/// Second scale step, applied after the delay, following the one Animate starts at once.
	/// </summary>
	private IEnumerator Scale(QnElement element, float delayTime)
    {
        yield return new WaitForSeconds( delayTime );
		element.AnimateScale(0.1f, 1.1f, true);
		yield return null;
	}

	/// <summary>
	/// Moves a found item in a straight line to target while a pooled HUD particle effect follows
	/// it. The particles track the item's hint_target child when it has one, or else the item
	/// itself. Travel time is distance / speed, so at FLYAWAY_SPEED 15 a 6-unit trip takes 0.4 s.
	/// On arrival, 10 × multiplier particles burst at the target, the item fades, and SetNextHoItem
	/// fills its slot.
	/// </summary>
	private IEnumerator Flyaway( QnElement element, Vector3 target, float speed , float delayTime)
    {
		GameObject flyaway = TPlainSingleton<QnHudController>.Instance.GetFlyaway();
		Transform particleTarget = element.transform;
		for(int i = 0; i < element.transform.childCount; i++)
		{
			if(element.transform.GetChild(i).name == "hint_target")
			{
				particleTarget = element.transform.GetChild(i);
				break;
			}
		}

		flyaway.SetActive(false);
		flyaway.transform.position = new Vector3(particleTarget.position.x, particleTarget.position.y, 0.0f);
		flyaway.gameObject.SetActive(true);
		flyaway.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
		// The starting puff scales with the streak: multiplier 3 emits 6 particles, and the trail
		// below then emits 15 per second.
		flyaway.GetComponent<ParticleSystem>().Emit( _comboMultiplier * 2 );

		if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type != QnGlobals.HoType.SILOUETTE && TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type != QnGlobals.HoType.COLLECTION)
		{
			// The target is raised 1 unit in default and scrambled rounds and 2.1 in silhouette
			// rounds; collection targets are used as given. z is set to the item's depth so the
			// move stays in one plane.
			target.y += 1.0f;
		}
		else if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.SILOUETTE)
		{
			target.y += 2.1f;
		}
		target.z = element.transform.position.z;
		yield return new WaitForSeconds( delayTime );
		ParticleSystem.EmissionModule em = flyaway.transform.GetChild(0).GetComponent<ParticleSystem>().emission;
		em.rate = new ParticleSystem.MinMaxCurve(_comboMultiplier * 5);
		flyaway.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
		Vector3 start = element.transform.position;
		// The distance is taken in x and y only, which matches the move because z already matches.
		float time = Vector2.Distance( start, target ) / speed;
		for(var t = 0.0f; t <= time ; t += Time.deltaTime )
		{
			
			element.transform.position = Vector3.Lerp( start, target, t / time );
			flyaway.transform.position = particleTarget.position;
			yield return new WaitForEndOfFrame();
		}
		flyaway.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
		flyaway.transform.position = new Vector3(target.x, target.y, 0.0f);
		flyaway.transform.GetChild(1).GetComponent<ParticleSystem>().Emit((_comboMultiplier * 10));
		StartCoroutine(FadeOut(element, 0.0f));
		// Runs only after the item has arrived, so the HUD slot changes when the flight ends.
		SetNextHoItem(element.GetComponent<QnHoItem>());
		if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.COLLECTION)
		{
			// update hoItem count in collection canvas
			TPlainSingleton<QnHudController>.Instance.UpdateHoCollectionCountText((hoItemCount - _hoItemsFound).ToString());
		}
		yield return null;
    }
	#endregion
#region HO Score
	
	/// <summary>
	/// Waits 0.1 s, then shows the score text. When the latest find is the clue, -1 is passed in
	/// place of a multiplier.
	/// </summary>
	private IEnumerator ShowScoreText(QnHoItem element, int mul)
	{
		yield return new WaitForSeconds(0.1f);
		if(_lastFoundHoItem == _clueItem)
		{
			TPlainSingleton<QnHudController>.Instance.ShowScoreText(element, -1);
		}
		else
		{
			TPlainSingleton<QnHudController>.Instance.ShowScoreText(element, mul);
		}
	}
	
#endregion
#region End of HO Handling Functions
	/// <summary>
	/// Scores and closes the round. Accuracy is 50,000 minus 10,000 per misclick, with a floor of
	/// 0: 2 misclicks give 30,000 and 5 or more give 0. Time is 100,000 minus the unpaused
	/// milliseconds, with a floor of 0: 42.5 s gives 57,500 and anything past 100 s gives 0.
	/// </summary>
	private void FinishHo()
	{
		_hoCompleted = true;
		int accuracyScore = 50000 - 10000 * missclicks;
		if(accuracyScore < 0)
		{
			accuracyScore = 0;
		}
		int timeScore = 100000 - ((int)(_hoTime * 1000.0f));
		if(timeScore < 0)
		{
			timeScore = 0;
		}
		TGlobalSingleton<QnGlobals>.Instance.UpdateHiddenScenesCompleted();
		// The objective completes only if the clue was found this round. CheckClueItem set
		// _activeObjective when the scene opened.
		if(_clueFound == true)
		{
			TGlobalSingleton<QnGlobals>.Instance.CompleteObjective(_activeObjective.name, null);
		}
		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			// hide tutorial skip buttons
			TPlainSingleton<QnHudController>.Instance.HideSkipTutorialButton();
			TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted = true;
		}
		// Music is lowered to 0.2 for the completion sound. OnSceneCompletedEffectComplete
		// restores it to full volume 4.5 s later.
		audioSystem.SetMusicVolume(0.2f, 0.1f, false, false);
		audioSystem.PlayEffect("scene_completed", false, 0.1f, 1.0f, 1.0f);
		
		Invoke("OnSceneCompletedEffectComplete", 4.5f);
		
		// Check rewards
		
		// Reward choices in HO complete dialog
		QnDailyReward.RewardType choiceOneRewardType = QnDailyReward.RewardType.CLAIMED;
		int choiceOneAmount = -1;
		QnDailyReward.RewardType choiceTwoRewardType = QnDailyReward.RewardType.CLAIMED; 
		int choiceTwoAmount = -1;
		// Dailies
		if(TPlainSingleton<QnHudController>.Instance.GainedLastStar())
		{
			int chance = UnityEngine.Random.Range(0,4); // 0 to 3
			int cash = UnityEngine.Random.Range(1,5); // 1 to 4
		}
		
		// Photo pieces
		if(TGlobalSingleton<QnGlobals>.Instance.IsChapterComplete() && !TGlobalSingleton<QnGlobals>.Instance.photoPuzzleComplete[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter] && hud.PhotoPiece < 6)
		{
			// A photo piece is offered when the chapter is complete, its puzzle is unsolved and
			// fewer than 6 pieces are held. At exactly 3 pieces nothing is added and no reward
			// slot is filled. Otherwise the count rises by one (2 becomes 3) and the first free
			// choice shows one photo piece.
			bool lastChapterPhotoPiece = false;
			if(hud.PhotoPiece == 3)
			{
				lastChapterPhotoPiece = true;
			}
			
			if(!lastChapterPhotoPiece)
			{
				// add the photo piece
				hud.PhotoPiece += 1;
			}
			
			// Check if there's an open spot in the rewards choices
			if(choiceOneRewardType == QnDailyReward.RewardType.CLAIMED)
			{
				if(!lastChapterPhotoPiece)
				{
					choiceOneRewardType = QnDailyReward.RewardType.PHOTO_PIECE;
					choiceOneAmount = 1;
				}
			}
			else
			{
				if(!lastChapterPhotoPiece)
				{
					choiceTwoRewardType = QnDailyReward.RewardType.PHOTO_PIECE;
					choiceTwoAmount = 1;
				}
			}	
		}
		
		// Set the rewards to the dialog
		hud._hoScoreInfo._qnHoScoreInfo.SetReward(choiceOneRewardType, choiceOneAmount, choiceTwoRewardType, choiceTwoAmount);
		
		TPlainSingleton<QnHudController>.Instance.UpdateHoPlays();
		TPlainSingleton<QnHudController>.Instance.DeactivateMagnet();
		TPlainSingleton<QnHudController>.Instance.HideHoBar();
		// Scores and stars are recorded only for chapters not in completedChapters. Replaying a
		// completed chapter leaves its stored values unchanged.
		if(SceneMainMenu.completedChapters.Contains(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter) == false)
		{
			TPlainSingleton<QnHudController>.Instance.SetAccuracyScore(accuracyScore);
			TPlainSingleton<QnHudController>.Instance.SetTimeScore(timeScore);
			TGlobalSingleton<QnGlobals>.Instance.UpdateLocationScore();
			TGlobalSingleton<QnGlobals>.Instance.UpdateLocationStarCount();
		}
		OnHoFinished();
		TPlainSingleton<QnHudController>.Instance.ShowSceneCompleted();
		// Input stays blocked for 1.4 s, the same delay after which ScoreInfo shows the score
		// panel.
		game.DisableInputFor(1.4f);
		Invoke("ScoreInfo", 1.4f);
		// SAVE LOCATION
		TGlobalSingleton<QnGlobals>.Instance.SaveLocation(TGlobalSingleton<QnGlobals>.Instance.selectedLocation);
		// Saving comes last, after the score, stars and play count have been updated.
		TGlobalSingleton<QnGame>.Instance._saveManager.SaveGameGlobals();
	}

	private void ScoreInfo()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHoScoreInfo(_activeObjective);
	}
	
	private void ShowHoScoreInfoInvocation()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHoScoreInfo(_activeObjective);
	}
	
	private void OnSceneCompletedEffectComplete()
	{
		audioSystem.SetMusicVolume(1.0f, 0.1f, false, false);
	}

	/// <summary>
	/// Raises the streak multiplier by one, up to 6, before scoring. Consecutive finds therefore
	/// score 20,000, then 30,000, and so on, capped at 60,000. The timer restarts just above zero,
	/// and Update compares it with 3 s to end the streak.
	/// </summary>
	private void AwardScore()
	{
		if(_comboMultiplier < 6)
		{
			_comboMultiplier++;
		}
		TPlainSingleton<QnHudController>.Instance.UpdateHoScore(10000 * _comboMultiplier);
		_timeSinceHoItemFound = 0.01f;
	}
#endregion
#region Virtual methods
//to be implemented in child classes only where required
	protected virtual void OnUpdate()
	{
	}
	
	/// <summary>
	/// Runs once for a scene's first open, after any cutscene. OnOpen, by contrast, runs on every
	/// open, after the HO layout is set.
	/// </summary>
	protected virtual void OnInit()
	{
	}
	
	protected virtual void OnOpen()
	{
	}
	
	/// <summary>
	/// Called from Close, which the scene's closing callback triggers.
	/// </summary>
	protected virtual void OnClose()
	{
	}
	
	/// <summary>
	/// Called from HoItemFound after scoring and tutorial handling, and before the finish check.
	/// </summary>
	protected virtual void OnHoItemFound(QnHoItem element)
	{
	}
	
	/// <summary>
	/// Called from FinishHo after the scores are recorded and before the completion panel shows.
	/// </summary>
	protected virtual void OnHoFinished()
	{
	}

	protected virtual void OnDialogEnd()
	{
	}
#endregion

#region HO overloads

	private void UpdateObjectives()
	{
		if(gameplay != null)
        {
            TPlainSingleton<QnHudController>.Instance.UpdateObjectives(gameplay.objectives);
        }
	}

	
	/// <summary>
	/// Subscribed to the QnScene closing callback in Awake. On a map it refreshes the HUD
	/// objectives before calling the subclass hook.
	/// </summary>
	public void Close()
    {
		if(sceneType == SceneType.MAP)
        {
            TPlainSingleton<QnHudController>.Instance.UpdateObjectives(gameplay.objectives);
        }
		OnClose();
    }

	/// <summary>
	/// Used by every non-collection layout, so collection items neither show nor react in those
	/// rounds.
	/// </summary>
	private void DisableCollectionElements()
	{
		for(int i = 0; i < hoCollectionElements.Count; i++)
		{
			hoCollectionElements[i].state = QnHoItem.HoItemState.DISABLED;
			hoCollectionElements[i].Disable();
			hoCollectionElements[i].GetComponent<QnElement>().Hide();
		}
	}

	/// <summary>
	/// Unlike DisableHoItem, this hides the item's element but does not call Disable on it.
	/// </summary>
	private void HideClueItem(QnHoItem item)
	{
		item.state = QnHoItem.HoItemState.DISABLED;
		item.GetComponent<QnElement>().Hide();
	}

	private void HideClueItems()
	{
		for(int i = 0; i < hoElements.Count; i++)
		{
			if(hoElements[i].isClueItem)
			{
				hoElements[i].GetComponent<QnElement>().Hide();
			}
		}
	}

	/// <summary>
	/// Uses the default HUD but records the SCRAMBLED type, which Flyaway handles like default. The
	/// type must be set before SetupHoItems, which reads it, and the shuffle decides which items
	/// fill the HUD.
	/// </summary>
	private void SetupScrambledHo()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHOHUD(QnGlobals.HoType.DEFAULT);
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type = QnGlobals.HoType.SCRAMBLED;
		hoElements = QnUtil.Reshuffle(hoElements);
		DisableCollectionElements();
		SetupHoItems();
		if(TGlobalSingleton<QnGlobals>.Instance.scrambleTutorialShown == false)
		{
			hud.ShowScrambleTutorial();
		}
	}

	protected void SetupDefaultHo()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHOHUD(QnGlobals.HoType.DEFAULT);
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type = QnGlobals.HoType.DEFAULT;
		hoElements = QnUtil.Reshuffle(hoElements);
		DisableCollectionElements();
		SetupHoItems();
	}

	private void DisableHoItem(QnHoItem item)
	{
		item.state = QnHoItem.HoItemState.DISABLED;
		item.Disable();
	}

	/// <summary>
	/// Assigns item states in list order. The first four usable items become ACTIVE and fill HUD
	/// slots 0–3. The rest, up to hoItemCount, become VISIBLE but disabled, waiting for
	/// SetNextHoItem. Later items are disabled. A clue-flagged item counts only when it is this
	/// round's clue; otherwise it is hidden and skipped.
	/// </summary>
	private void SetupHoItems()
	{

		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			ResetTutorialValues();
		}
		bool clueSet = false;
		for(int i = 0; i < hoElements.Count; i++)
		{
			if(_hoElementsSet < 4) // the first four items go to the hud
			{
				if(hoElements[i].isClueItem == false)
				{
					TPlainSingleton<QnHudController>.Instance.SetHoItem(_hoElementsSet, game.GetLocalText(":ho_"+hoElements[i].name));
					if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.SILOUETTE)
					{
						TPlainSingleton<QnHudController>.Instance.SetHoSilItem(_hoElementsSet, hoElements[i].silouette);
					}
					hoElements[i].state = QnHoItem.HoItemState.ACTIVE;
					_hoElementsSet++;
				}
				else if(hoElements[i].name == _clueItem)
				{
					TPlainSingleton<QnHudController>.Instance.SetHoItem(_hoElementsSet, game.GetLocalText(":ho_"+hoElements[i].name));
					if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.SILOUETTE)
					{
						TPlainSingleton<QnHudController>.Instance.SetHoSilItem(_hoElementsSet, hoElements[i].silouette);
					}
					hoElements[i].state = QnHoItem.HoItemState.ACTIVE;
					_hoElementsSet++;
					clueSet = true;
				}
				else
				{
					HideClueItem(hoElements[i]);
				}
				continue;
			}
			// Later hoElements
			if(_hoElementsSet < hoItemCount)
			{
				// When only the last slot is left and the clue is still unplaced, that slot is
				// kept for it, and any other item reached meanwhile is disabled. With hoItemCount
				// 10, once 9 items are set, only the clue can take the tenth slot, even when it
				// comes late in the shuffled list.
				if(_hoElementsSet == hoItemCount - 1 && clueSet == false && _clueItem != "")
				{
					if(hoElements[i].name == _clueItem)
					{
						hoElements[i].state = QnHoItem.HoItemState.VISIBLE;
						hoElements[i].Disable();
						_hoElementsSet++;
						clueSet = true;
					}
					else if(hoElements[i].isClueItem == false)
					{
						DisableHoItem(hoElements[i]);
					}
					else
					{
						HideClueItem(hoElements[i]);
					}
				}
				else if(hoElements[i].isClueItem == false)
				{
					// Items beyond the HUD slots are VISIBLE but disabled until SetNextHoItem
					// promotes them, in list order, as items are found.
					hoElements[i].state = QnHoItem.HoItemState.VISIBLE;
					hoElements[i].Disable();
					_hoElementsSet++;
				}
				else if(hoElements[i].name == _clueItem)
				{
					hoElements[i].state = QnHoItem.HoItemState.VISIBLE;
					hoElements[i].Disable();
					clueSet = true;
					_hoElementsSet++;
				}
				else
				{
					HideClueItem(hoElements[i]);
				}
				continue;
			}
			// Items past hoItemCount stay disabled: they are not part of this round.
			if(hoElements[i].isClueItem == false)
			{
				DisableHoItem(hoElements[i]);
			}
			else
			{
				HideClueItem(hoElements[i]);
			}
		}

		// if it is first hand, substitute the last item with tutorial items so they are visible
		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			// Starts at 4 because indices 0-3 hold HUD items or hidden clues. A tutorial item that
			// is not in a HUD slot yet is forced active and takes the first HUD slot that holds
			// neither the other tutorial item nor the clue.
			for(int i = 4; i < hoElements.Count; i++)
			{
				// An item already in a HUD slot needs no swap.
				if(hoElements[i].state == QnHoItem.HoItemState.ACTIVE)
				{
					continue;
				}
				if(hoElements[i].name == _tutorialItem)
				{
					// store the state 
					QnHoItem.HoItemState state = hoElements[i].state;
					hoElements[i].state = QnHoItem.HoItemState.ACTIVE;
					hoElements[i].Enable();
					// now since we'll most likely be covering a non clue item, find one and substitute it with tutoriail item2
					for(int j = 0; j < 4; j++)
					{
						if(hud.GetHoItemAtIndex(j) != game.GetLocalText(":ho_"+_tutorialItem2) && hud.GetHoItemAtIndex(j) != game.GetLocalText(":ho_"+_clueItem))
						{
							// The item shown in slot j, found by the slot's plain name: a hidden
							// clue item among the first entries shifts list indices from HUD slots.
							QnHoItem slotItem = hoElements.Find(item => game.GetLocalText(":ho_"+item.name) == hud._hoItems[j].name);
							slotItem.Disable();
							// The displaced item inherits the tutorial item's old state, so a
							// DISABLED tutorial item leaves its replacement out of the round.
							if(state == QnHoItem.HoItemState.DISABLED)
							{
								slotItem.state = QnHoItem.HoItemState.DISABLED;
							}
							else
							{
								slotItem.state = QnHoItem.HoItemState.VISIBLE;
							}
							hud.SetHoItem(j, game.GetLocalText(":ho_"+hoElements[i].name));
							break;
						}
					}
				}
				else if(hoElements[i].name == _tutorialItem2)
				{
					// store the state 
					QnHoItem.HoItemState state = hoElements[i].state;
					hoElements[i].state = QnHoItem.HoItemState.ACTIVE;
					hoElements[i].Enable();
					// now since we'll most likely be covering a non clue item, find one and substitute it with tutoriail item1
					for(int j = 0; j < 4; j++)
					{
						if(hud.GetHoItemAtIndex(j) != game.GetLocalText(":ho_"+_tutorialItem) && hud.GetHoItemAtIndex(j) != game.GetLocalText(":ho_"+_clueItem))
						{
							QnHoItem slotItem = hoElements.Find(item => game.GetLocalText(":ho_"+item.name) == hud._hoItems[j].name);
							slotItem.Disable();
							if(state == QnHoItem.HoItemState.DISABLED)
							{
								slotItem.state = QnHoItem.HoItemState.DISABLED;
							}
							else
							{
								slotItem.state = QnHoItem.HoItemState.VISIBLE;
							}
							hud.SetHoItem(j, game.GetLocalText(":ho_"+hoElements[i].name));
							break;
						}
					}
				}
			}
			// setup the right circle around object
			TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = _tutorialItem;
			// tutorialEvent now names the first tutorial item, and the circles point at it.
			// HoItemFound moves the event to the second item once the first is found.
			for(int i = 0; i < hoElements.Count; i++)
			{
				if(hoElements[i].name == _tutorialItem)
				{
					TPlainSingleton<QnHudController>.Instance.SetTutorialCircles(QnUtil.CalculatePositionFromTransformToRectTransform(TPlainSingleton<QnHudController>.Instance._canvas , hoElements[i].transform.position, Camera.main));
					break;
				}
			}
		}
	}

	protected void SetupSilouetteHo()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHOHUD(QnGlobals.HoType.SILOUETTE);
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type = QnGlobals.HoType.SILOUETTE;
		hoElements = QnUtil.Reshuffle(hoElements); 
		DisableCollectionElements();
		SetupHoItems();
	}

	/// <summary>
	/// Collection rounds use only the collection items and set hoItemCount to 12. Every regular
	/// item is disabled, clue-flagged ones are also hidden, and every collection item becomes
	/// ACTIVE. No clue is placed and no HUD slots are assigned.
	/// </summary>
	public void SetupCollectionHo()
	{
		TPlainSingleton<QnHudController>.Instance.ShowHOHUD(QnGlobals.HoType.COLLECTION);
		TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type = QnGlobals.HoType.COLLECTION;
		hoItemCount = 12;
		TPlainSingleton<QnHudController>.Instance.UpdateHoCollectionCountText(hoItemCount.ToString());
		TPlainSingleton<QnHudController>.Instance.SetCollectionText(_activeSceneName);
		
		for(int i = 0; i < hoElements.Count; i++)
		{
			hoElements[i].Disable();
			hoElements[i].state = QnHoItem.HoItemState.DISABLED;
		}
		
		// hide all dem damn clue items!
		HideClueItems();
		
		// no clue we enable all 12 collection elements from begining
		for(int i = 0; i < hoCollectionElements.Count; i++)
		{
			hoCollectionElements[i].state = QnHoItem.HoItemState.ACTIVE;
		}
	}
#endregion
#region Hint and magnet functions

	/// <summary>
	/// Plays the hint sound and sends the hint to GetHintTarget's position, unless that position is
	/// zero. During the tutorial it also adds one to the hint count and clears the tutorial step.
	/// _holderScale is reset so the next pinch starts from scale 1, matching the scaler's reset in
	/// OnHintPointerUp.
	/// </summary>
	private void SendHint()
	{
		audioSystem.PlayEffect("ho_use_hint", false, 0.1f, 1.0f, 1.0f);
		Vector3 hintTarget = GetHintTarget();
		if(hintTarget != Vector3.zero)
		{
			TPlainSingleton<QnHudController>.Instance.SendHintTo(hintTarget);
		}
		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			TPlainSingleton<QnHudController>.Instance.Hint += 1;
			TPlainSingleton<QnHudController>.Instance.HideTutorialCircles();
			TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "";
			TPlainSingleton<QnHudController>.Instance.HideTutorialBox();
		}

		_holderScale = Vector3.one;
	}

	/// <summary>
	/// When zoomed in, the scaler animates back to 1 over 0.13 s, with input blocked for as long,
	/// and the hint is sent when that animation completes. A hint on cooldown or unavailable shows
	/// the recharging notice instead.
	/// </summary>
	public void OnHintPointerUp()
	{
		if(TPlainSingleton<QnHudController>.Instance._hint.IsOnCooldown() == false && TPlainSingleton<QnHudController>.Instance.UseHint())
		{
			if(_scaler.transform.localScale.x > 1.0f)
			{
				game.DisableInputFor(0.13f);
				_scaler.AnimateScale(0.13f, 1.0f, false, SendHint);
			}
			else
			{
				SendHint();
			}
		}
		else
		{
			TPlainSingleton<QnHudController>.Instance.BlackNotification_Show(TGlobalSingleton<QnGame>.Instance.GetLocalText("hint_recharging"));
		}
		_hintWobbleTimer = 0.0f;
	}

	/// <summary>
	/// During the tutorial, one is added to the magnet count and the tutorial box closes. Until
	/// ShowMagnetTutorial has set _thirdHoTutorialItem, the method stops there without activating
	/// the magnet. The move-magnet tutorial is shown only once.
	/// </summary>
	private void SendMagnet()
	{
		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false)
		{
			TPlainSingleton<QnHudController>.Instance.Magnet += 1;
			TPlainSingleton<QnHudController>.Instance.HideTutorialBox();
			TGlobalSingleton<QnGlobals>.Instance.tutorialEvent = "";
			if(_thirdHoTutorialItem == false)
			{
				return;
			}
		}
		audioSystem.PlayEffect("magnet_hint", false, 0.1f, 1.0f, 1.0f);
		audioSystem.PlayEffect("magnet_ambience", true, 0.1f, 1.0f, 1.0f);
		TPlainSingleton<QnHudController>.Instance.ActivateMagnet();
		if(TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted == false && _moveMagnetTutCompleted == false)
		{
			_moveMagnetTutCompleted = true;
			TPlainSingleton<QnHudController>.Instance.ShowMoveMagnetTutorial();
		}
		_holderScale = Vector3.one;
	}

	/// <summary>
	/// Same flow as the hint button: zoom resets over 0.1 s first when the scene is zoomed in, then
	/// SendMagnet runs.
	/// </summary>
	public void OnMagnetHudPointerUp()
	{
		if(TPlainSingleton<QnHudController>.Instance._qnMagnet.IsOnCooldown() == false && TPlainSingleton<QnHudController>.Instance.UseMagnet())
		{
			if(_scaler.transform.localScale.x > 1.0f)
			{
				game.DisableInputFor(0.1f);
				_scaler.AnimateScale(0.1f, 1.0f, false, SendMagnet);
			}
			else
			{
				SendMagnet();
			}
			
		}
		_hintWobbleTimer = 0.0f;
	}

	/// <summary>
	/// FinishHo turns this count into the accuracy score.
	/// </summary>
	public void OnMissclickPointerDown()
	{
		missclicks++;
	}

#endregion
	/// <summary>
	/// Clears all objectives, then starts the action by its one-based id, so "3" starts actions[2].
	/// </summary>
	public void GoToGameplayAction(string id)
	{
		TGlobalSingleton<QnGlobals>.Instance.ClearObjectives();
		StartAction(id);
	}

	/// <summary>
	/// Promotes the first VISIBLE item in list order, other than the found one, to ACTIVE, and
	/// enables it after 0.25 s. It then marks the found item FOUND and swaps its HUD entry for the
	/// new one. The first loop must run first, because it sets the hoItemName and sprite used by
	/// the HUD update below. With no VISIBLE item left, the slot gets an empty name.
	/// </summary>
	protected void SetNextHoItem(QnHoItem item)
	{
		string hoItemName = "";
		Sprite sprite = null;
		for(int i = 0; i < hoElements.Count; i++)
		{
			if(hoElements[i].state == QnHoItem.HoItemState.VISIBLE && hoElements[i] != item)
			{
				hoElements[i].state = QnHoItem.HoItemState.ACTIVE;
				if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type != QnGlobals.HoType.COLLECTION)
				{
					hoItemName = game.GetLocalText(":ho_"+hoElements[i].name);
				}
				if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.SILOUETTE)
				{
					sprite = hoElements[i].silouette;
				}
				StartCoroutine(EnableHoItem(hoElements[i], item.name, hoItemName, sprite, 0.25f));
				break;
			}
		}
		if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.COLLECTION)
		{
			for(int i = 0; i < hoCollectionElements.Count; i++)
			{
				if(hoCollectionElements[i] == item)
				{
					hoCollectionElements[i].state = QnHoItem.HoItemState.FOUND;
					break;
				}
			}
		}
		else
		{
			for(int i = 0; i < hoElements.Count; i++)
			{
				if(hoElements[i] == item)
				{
					hoElements[i].state = QnHoItem.HoItemState.FOUND;
					if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type != QnGlobals.HoType.COLLECTION)
					{
						TPlainSingleton<QnHudController>.Instance.UpdateHoItem(game.GetLocalText(":ho_"+hoElements[i].name), hoItemName, sprite);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// The item becomes tappable only after the delay, together with the HUD text change from the
	/// previous name to the next.
	/// </summary>
	private IEnumerator EnableHoItem(QnHoItem item, string prev, string next, Sprite sprite, float delay)
    {
        yield return new WaitForSeconds( delay );
        item.Enable();
        hud.UpdateHoItemText(game.GetLocalText(":ho_"+prev), next, sprite);
    }

	/// <summary>
	/// Returns the position of the first ACTIVE item in list order, using its hint_target child
	/// when it has one. Vector3.zero means no active item was found, and SendHint then sends
	/// nothing.
	/// </summary>
	private Vector3 GetHintTarget()
	{
		if(TGlobalSingleton<QnGlobals>.Instance.selectedLocation.type == QnGlobals.HoType.COLLECTION)
		{
			for(int i = 0; i < hoCollectionElements.Count; i++)
			{
				if(hoCollectionElements[i].state == QnHoItem.HoItemState.ACTIVE)
				{
					for(int j = 0; j < hoCollectionElements[i].transform.childCount; j++)
					{
						if(hoCollectionElements[i].transform.GetChild(j).name == "hint_target")
						{
							return(hoCollectionElements[i].transform.GetChild(j).transform.position);
						}
					}
					return hoCollectionElements[i].transform.position;
				}
			}
		}
		else
		{
			for(int i = 0; i < hoElements.Count; i++)
			{
				if(hoElements[i].state == QnHoItem.HoItemState.ACTIVE)
				{
					for(int j = 0; j < hoElements[i].transform.childCount; j++)
					{
						if(hoElements[i].transform.GetChild(j).name == "hint_target")
						{
							return(hoElements[i].transform.GetChild(j).transform.position);
						}
					}
					return hoElements[i].transform.position;
				}
			}
		}
		Debug.LogError("Couldn't find hint target");
		return Vector3.zero;
	}

	/// <summary>
	/// Sending the app to the background, or losing focus below, mid-round opens the pause menu
	/// under the same conditions as the Escape key.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus && sceneType == SceneType.HO && !_hoCompleted && TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "" && !TPlainSingleton<QnHudController>.Instance._scrambleTutorial.IsVisible())
		{
			hud.ShowPauseMenu();
		}
	}

	public void OnApplicationFocus (bool focusState) 
	{
		if(!focusState && sceneType == SceneType.HO && !_hoCompleted && TGlobalSingleton<QnGlobals>.Instance.tutorialEvent == "" && !TPlainSingleton<QnHudController>.Instance._scrambleTutorial.IsVisible())
		{
			hud.ShowPauseMenu();
		}
	}
	
	/// <summary>
	/// The field order must match Deserialize: base data, _firstTime, playMusicOnOpen,
	/// playAmbientOnOpen, then the subclass's OnSerialize data.
	/// </summary>
	public override void Serialize(int version, QnBinaryWriter writer)
	{
		base.Serialize(version, writer);
		
		writer.WriteBool(_firstTime);
		writer.WriteBool(playMusicOnOpen);
		writer.WriteBool(playAmbientOnOpen);
		OnSerialize(version, writer);
	}

	public override void Deserialize(int version, QnBinaryReader reader)
	{
		base.Deserialize(version, reader);
		
		_firstTime = reader.ReadBool();
		playMusicOnOpen = reader.ReadBool();
		playAmbientOnOpen = reader.ReadBool();
		OnDeserialize(version, reader);
	}

	protected override void OnSerialize(int version, QnBinaryWriter writer)
	{
	}

	protected override void OnDeserialize(int version, QnBinaryReader reader)
	{
	}
	
	/// <summary>
	/// Overloads without a scene name target this scene, and those without a parameter send an
	/// empty string.
	/// </summary>
	protected void Signal(string signalName, float timeout = 0.0f)
	{
		TGlobalSingleton<QnGlobals>.Instance.Signal(_activeSceneName, signalName, timeout, string.Empty);
	}
	
	protected void Abort(string signalName)
	{
		TGlobalSingleton<QnGlobals>.Instance.AbortSignal(_activeSceneName, signalName);
	}
	
	protected void Signal(string sceneName, string signalName, float timeout = 0.0f)
	{
		TGlobalSingleton<QnGlobals>.Instance.Signal(sceneName, signalName, timeout, string.Empty);
	}
	
	/// <summary>
	/// QnGlobals.Signal takes the timeout before the parameter, the reverse of this method's order.
	/// </summary>
	protected void Signal(string sceneName, string signalName, string param, float timeout = 0.0f)
	{
		TGlobalSingleton<QnGlobals>.Instance.Signal(sceneName, signalName, timeout, param);
	}
	
	protected void Abort(string sceneName, string signalName)
	{
		TGlobalSingleton<QnGlobals>.Instance.AbortSignal(sceneName, signalName);
	}
	/// <summary>
	/// Rebuilds the list from every loaded QnElement, inactive ones included, and keeps those whose
	/// scene name equals QnGlobals.NextScene.
	/// </summary>
	public void FindAllQnElements()
	{            
        elements.Clear();
		QnElement[] all = Resources.FindObjectsOfTypeAll(typeof(QnElement)) as QnElement[];
		for (int i = 0; i < all.Length; i++)
		{
		    if (all[i] != null)
		    {
		        if ((all[i].gameObject.scene).name == QnGlobals.NextScene)
		        {
		            elements.Add(all[i]);
		        }
		    }
		}
	}

	protected void RemoveElement(QnElement element)
	{
		elements.Remove(element);
	}

	/// <summary>
	/// Sorts every loaded QnHoItem into the collection list or the regular list by whether it is a
	/// QnHoCollectionItem. It adds without clearing, and Awake calls it once.
	/// </summary>
	private void FindAllHoItems()
	{            
        Object[] all = Resources.FindObjectsOfTypeAll(typeof(QnHoItem));
		for(int i = 0; i < all.Length; i++)
        {
			if((all[i] is QnHoCollectionItem))
            {
				hoCollectionElements.Add((QnHoCollectionItem)all[i]);
            }
            else
            {
                hoElements.Add((QnHoItem)all[i]);
            }
        }
	}

	/// <summary>
	/// Returns the list index of the first item with the name, or -1 if there is none.
	/// </summary>
	protected int GetHoItemIndex(string name)
	{
		for(int i = 0; i < hoElements.Count; i++)
		{
			if(hoElements[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Compares every pair of elements. It returns true at the first null member of a pair or the
	/// first repeated name.
	/// </summary>
	public bool CheckDuplicates()
	{
		for(int i = 0; i < elements.Count; i++)
		{
			for(int j = i+1; j < elements.Count; j++)
			{
				// This null check only runs when j exists, so a list of one null element is not caught.
				if(elements[i] == null || elements[j] == null)
				{
					Debug.LogError("QnElementHolder for scene has not been updated. Game will Crash!");
					return true;
				}
				if(elements[i].name == elements[j].name)
				{
					Debug.LogError("DUPLICATE OBJECT: " + elements[i].name + " SAVE GAME WONT FUNCTION PROPERLY!");
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first element with the name, passing over null or destroyed entries. When none
	/// match it logs an error and returns null.
	/// </summary>
	public QnElement Element(string elementName)
    {
        for(int i = 0; i < elements.Count; i++)
        {
			if(!elements[i])
			{
				Debug.Log("nema "+i);
				continue;
			}
            if(elements[i].name == elementName)
            {
                return elements[i];
            }
        }

        Debug.LogError("Requested QnElement not found: " + elementName);       
        return null;
    }

    /// <summary>
    /// Unlike Element, this does not pass over null entries, and it logs nothing when the name is
    /// absent.
    /// </summary>
    public bool ElementExists(string elementName)
    {
        for(int i = 0; i < elements.Count; i++)
        {
            if(elements[i].name == elementName)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Searches every loaded QnLocation by name, keeps the first match in _locationToUnlock and
	/// shows the unlock dialog for it. The unlock itself runs through FinishLocationUnlock: 0.5 s
	/// later the location is enabled and animated, and 0.5 s after that the pending action
	/// completes.
	/// </summary>
	protected void EnableLocation(string loc)
	{
		QnLocation[] locs = Resources.FindObjectsOfTypeAll<QnLocation>();
		for(int i = 0; i < locs.Length; i++)
		{	
			if(locs[i].locationName == loc)
			{
				_locationToUnlock = locs[i];
				break;
			}
		}
		if(_locationToUnlock == null)
		{
			Debug.LogError("Failed to find location to unlock");
		}
		TPlainSingleton<QnHudController>.Instance.ShowUnlockLocationDialog(_locationToUnlock.GetActualLocationName(), _locationToUnlock.thumbnail);
	}

	public void FinishLocationUnlock()
	{
		Invoke("LocationUnlockAnim", 0.5f);
	}

	private void LocationUnlockAnim()
	{
		_locationToUnlock.Enable();
		_locationToUnlock.PlayUnlockAnim();
		Invoke("FinishUnlockAnim", 0.5f);
	}

	private void FinishUnlockAnim()
	{
		_locationToUnlock = null;
		// Completes the LOCATION_UNLOCK action through OnActionComplete, using the pending
		// action's id.
		StartCoroutine(OnActionComplete(TGlobalSingleton<QnGlobals>.Instance.pendingAction.id));
	}
	
	private static object _lock = new object();

	/// <summary>
	/// Finds the component on first access and caches it. OnDestroy clears the cache so the next
	/// scene's component is found. If more than one exists, it logs an error and returns the one it
	/// found.
	/// </summary>
	public static TSceneCode Instance
	{
		get
		{
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (TSceneCode)FindObjectOfType(typeof(TSceneCode));
					var singletons = FindObjectsOfType(typeof(TSceneCode));
					
					if (singletons.Length > 1)
					{
						Debug.LogError("[Singleton] Something went really wrong - there should never be more than 1 singleton! Reopening the scene might fix it.");
						return _instance;
					}
					if (_instance == null)
					{ 
						Debug.LogError("[Singleton] Accessing unassigned script: " + typeof(TSceneCode));
					}
				}
				return _instance;
			}
		}
	}

	/// <summary>
	/// Drops the sprite references held by the gameplay objectives, empties that list and clears
	/// the cached Instance.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(gameplay != null)
		{
			for(int i = 0; i < gameplay.objectives.objectives.Count; i++)
			{
				gameplay.objectives.objectives[i].cluePopup = null;
				gameplay.objectives.objectives[i].thumbnail = null;
			}
			gameplay.objectives.objectives.Clear();
		}

		_cluePopup = null;
		_instance = null;
	}

}
