using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game itself: start-up, registered scenes and their saves, scene switching with chapter
/// preloading, localisation, character dialogs, input blocking and the connection check.
/// </summary>
public class QnGame : TGlobalSingleton<QnGame>
{
	public delegate void LocalizationLoadedEventHandler();

	public event LocalizationLoadedEventHandler LocalizationLoaded;

	private const string DEFAULT_LANGUAGE = "English";
	private const int NEW_GAME_ENERGY = 30;

	public QnSaveManager _saveManager;
	public Dictionary<string, QnScene> _registeredScenes = new Dictionary<string, QnScene>();
	public bool disabledInput;

	public bool ChapterPreloadOk { get; set; }
	public bool ShowLoadRetryDialog { get; set; }

	private QnAssetBundleManager _assetBundleManager;
	private Dictionary<string, string> _localTexts;
	private string _language = DEFAULT_LANGUAGE;
	private bool _initialized;
	private bool _sceneLoadedHooked;
	private int _preloadedChapter;
	private bool _isLoading;
	private string _loadingSceneName;
	private Coroutine _switchRoutine;
	private float _inputDisabledUntil;
	private bool _inputTimerRunning;
	private Coroutine _connectionRoutine;
	private bool _checkingConnection;

	public QnAssetBundleManager assetBundleManager
	{
		get
		{
			if (_assetBundleManager == null)
			{
				_assetBundleManager = GetComponent<QnAssetBundleManager>();
				if (_assetBundleManager == null)
				{
					_assetBundleManager = gameObject.AddComponent<QnAssetBundleManager>();
				}
			}
			return _assetBundleManager;
		}
	}

	/// <summary>
	/// The open scene's script: its TSceneCode, or the splash screen. Null while a scene switch is
	/// under way, so chapter preloading steps the HUD's loading bar instead.
	/// </summary>
	public MonoBehaviour CurrentSceneScript
	{
		get
		{
			if (_isLoading)
			{
				return null;
			}
			TSceneCode script = QnScene.FindScript(QnUtil.GetActiveSceneName());
			if (script != null)
			{
				return script;
			}
			return FindObjectOfType<SceneSplashScreen>();
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

#region Start-up
	/// <summary>
	/// Loads the localisation and preloads chapter 1's bundles (the splash's loading bar).
	/// </summary>
	public IEnumerator PreInit()
	{
		// A retry from the splash is a fresh attempt.
		TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted = false;
		ShowLoadRetryDialog = false;

		ChangeLanguage(_language);

		yield return StartCoroutine(assetBundleManager.PreloadChapter(1));
		if (ChapterPreloadOk)
		{
			_preloadedChapter = 1;
		}
	}

	/// <summary>
	/// Creates the save manager and the app settings, loads the saved settings and starts the cloud
	/// client. Runs once; the HUD exists by then.
	/// </summary>
	public void Init()
	{
		HookSceneLoaded();
		if (_initialized)
		{
			return;
		}
		_initialized = true;

		_saveManager = new QnSaveManager(Application.persistentDataPath);

		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		globals.appSettings = new QnAppSettings();
		globals.appSettings.Init();
		_saveManager.LoadAppGlobals();

		TGlobalSingleton<AmazonS3Controller>.Instance.Initialize();

		// A cutscene blocks input (QnHudController.PlayVideo); its end gives it back.
		QnHudController hud = Hud();
		hud._videoPlayer.loopPointReached += OnCutsceneEnded;
		// Nothing else sets the cap: a new game starts with a full bar, a loaded save overwrites both.
		hud.MaxEnergy = hud.Energy = NEW_GAME_ENERGY;
	}

	private void OnCutsceneEnded(UnityEngine.Video.VideoPlayer source)
	{
		disabledInput = false;
	}
#endregion

#region Scenes
	/// <summary>
	/// The scene registered under the name, created on first use (also the "GAMEGLOBALS" and
	/// "APPGLOBALS" pseudo-scenes).
	/// </summary>
	public QnScene RegisterScene(string sceneName)
	{
		QnScene scene;
		if (!_registeredScenes.TryGetValue(sceneName, out scene))
		{
			scene = new QnScene(sceneName);
			_registeredScenes[sceneName] = scene;
		}
		return scene;
	}

	public bool IsLoading()
	{
		return _isLoading;
	}

	/// <summary>
	/// Saves and closes the open scene, then loads the named one, preloading its chapter's bundles
	/// first when the chapter changed. Its saved state comes back before its Start.
	/// </summary>
	public void SwitchScene(string sceneName)
	{
		HookSceneLoaded();
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		string openScene = QnUtil.GetActiveSceneName();

		_saveManager.SaveGameGlobals();
		// Only a scene with a script has state; the target's save must not be overwritten
		// when a caller already set currentSceneName to it.
		if (QnScene.FindScript(openScene) != null)
		{
			globals.currentSceneName = openScene;
			_saveManager.SaveCurrentScene();
		}

		QnScene closing;
		if (_registeredScenes.TryGetValue(openScene, out closing))
		{
			closing.Close();
		}

		QnGlobals.NextScene = sceneName;
		globals.currentSceneName = sceneName;

		Hud().ShowLoading();
		_isLoading = true;
		_loadingSceneName = sceneName;

		if (_switchRoutine != null)
		{
			StopCoroutine(_switchRoutine);
		}
		_switchRoutine = StartCoroutine(_SwitchScene(sceneName));
	}

	private IEnumerator _SwitchScene(string sceneName)
	{
		// Like Unity's own LoadScene, the switch completes in a later frame.
		yield return null;

		int chapter = ChapterOf(sceneName);
		if (chapter > 0 && chapter != _preloadedChapter)
		{
			yield return StartCoroutine(assetBundleManager.PreloadChapter(chapter));
			if (!ChapterPreloadOk)
			{
				ShowLoadRetryDialog = false;
				QnHudController hud = Hud();
				hud.ShowNotifyDialog(GetLocalText("check_internet"), true, "Retry", delegate
				{
					hud.HideNotifyDialog();
					hud.ResetLoadingBar();
					TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted = false;
					_switchRoutine = StartCoroutine(_SwitchScene(sceneName));
				});
				yield break;
			}
			_preloadedChapter = chapter;
		}

		SceneManager.LoadScene(sceneName);
		_switchRoutine = null;
	}

	/// <summary>
	/// Restores the saved state of the scene being switched to; this comes after its Awake and
	/// before its Start. A round or a minigame opens as its scene lays it out, every time.
	/// </summary>
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (!_isLoading || scene.name != _loadingSceneName)
		{
			return;
		}
		TSceneCode script = QnScene.FindScript(scene.name);
		if (script == null || (script.sceneType != TSceneCode.SceneType.HO && script.sceneType != TSceneCode.SceneType.MG))
		{
			_saveManager.LoadCurrentScene();
		}
		_isLoading = false;

		// A scene script hides the loading screen itself (TSceneCode.LateUpdate); nothing else does.
		if (script == null)
		{
			Hud().HideLoading();
		}
	}

	private void HookSceneLoaded()
	{
		if (!_sceneLoadedHooked)
		{
			_sceneLoadedHooked = true;
			SceneManager.sceneLoaded += OnSceneLoaded;
		}
	}

	/// <summary>
	/// The chapter of a scene from its "NN_" prefix; 0 for "00_" scenes and names without one.
	/// </summary>
	private static int ChapterOf(string sceneName)
	{
		int chapter;
		if (sceneName[2] == '_' && int.TryParse(sceneName.Substring(0, 2), out chapter))
		{
			return chapter;
		}
		return 0;
	}

	private static QnHudController Hud()
	{
		return TPlainSingleton<QnHudController>.Instance;
	}
#endregion

#region Localisation
	/// <summary>
	/// The localised text, or the key itself when the table has none.
	/// </summary>
	public string GetLocalText(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		if (_localTexts == null)
		{
			LoadTable(_language);
		}
		string text;
		if (_localTexts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	/// <summary>
	/// Switches to the language's table (English when empty or unknown) and raises
	/// LocalizationLoaded.
	/// </summary>
	public void ChangeLanguage(string language)
	{
		if (string.IsNullOrEmpty(language) || !LoadTable(language))
		{
			LoadTable(DEFAULT_LANGUAGE);
		}

		TGlobalSingleton<QnGlobals>.Instance.appSettings.language = _language;
		if (LocalizationLoaded != null)
		{
			LocalizationLoaded();
		}
	}

	/// <summary>
	/// Reads Resources/Localization/&lt;language&gt;: one "key=value" a line, "#" starts a comment,
	/// "\n" in a value is a line break.
	/// </summary>
	private bool LoadTable(string language)
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
		if (asset == null)
		{
			Debug.LogWarning("No localisation for " + language);
			if (_localTexts == null)
			{
				_localTexts = new Dictionary<string, string>();
			}
			return false;
		}

		Dictionary<string, string> table = new Dictionary<string, string>();
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			int split = line.IndexOf('=');
			if (line.StartsWith("#") || split <= 0)
			{
				continue;
			}
			table[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
		}
		_localTexts = table;
		_language = language;
		Debug.Log("Localisation loaded: " + language);
		return true;
	}
#endregion

#region Dialogs and input
	/// <summary>
	/// Shows the open scene's dialog of that name line by line on the HUD; closing the last line
	/// completes the pending action.
	/// </summary>
	public void ShowCharacterDialog(string dialogName)
	{
		TSceneCode script = QnScene.FindScript(QnUtil.GetActiveSceneName());
		ShowDialogLine(Array.Find(script.chapterDialogs, d => d.name == dialogName), 0);
	}

	private void ShowDialogLine(QnDialog dialog, int index)
	{
		QnHudController hud = Hud();
		if (index >= dialog.lines.Length)
		{
			hud.HideNotifyDialog();
			QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
			globals.Signal(QnUtil.GetActiveSceneName(), "OnActionComplete", 0.0f, globals.pendingAction.id);
			return;
		}
		hud.ShowNotifyDialog(GetLocalText(dialog.lines[index]), true, null, delegate
		{
			ShowDialogLine(dialog, index + 1);
		});
	}

	/// <summary>
	/// Blocks input for the given seconds of game time; overlapping calls keep the later end.
	/// </summary>
	public void DisableInputFor(float seconds)
	{
		disabledInput = true;
		_inputDisabledUntil = Mathf.Max(_inputDisabledUntil, Time.time + seconds);
		if (!_inputTimerRunning)
		{
			_inputTimerRunning = true;
			StartCoroutine(_EnableInputLater());
		}
	}

	private IEnumerator _EnableInputLater()
	{
		while (Time.time < _inputDisabledUntil)
		{
			yield return null;
		}
		disabledInput = false;
		_inputTimerRunning = false;
	}
#endregion

#region Connection
	public void CheckInternetConnection(Action<bool> callback)
	{
		StopConnectionCheck();
		_checkingConnection = true;
		_connectionRoutine = StartCoroutine(_CheckInternetConnection(callback));
	}

	public bool IsCheckingConnection()
	{
		return _checkingConnection;
	}

	public void StopConnectionCheck()
	{
		if (_connectionRoutine != null)
		{
			StopCoroutine(_connectionRoutine);
			_connectionRoutine = null;
		}
		_checkingConnection = false;
	}

	private IEnumerator _CheckInternetConnection(Action<bool> callback)
	{
		WWW www = new WWW("https://www.google.com");
		while (!www.isDone)
		{
			yield return null;
		}
		bool connected = string.IsNullOrEmpty(www.error);
		www.Dispose();
		_checkingConnection = false;
		_connectionRoutine = null;
		callback(connected);
	}
#endregion
}
