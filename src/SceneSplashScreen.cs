/*
 * Drives the first screen. Start resets the loading bar and loads a logo from streaming assets,
 * which is stretched to fill the view, held for two seconds and faded out before the menu group
 * replaces the expansion-file group. FadeOutLogo then starts InitGame, which pre-initializes the
 * game and HUD. If asset loading was interrupted it offers a retry; otherwise it finishes init and
 * plays menu music, then an Invoke chain fades black in and out and fades in the buttons.
 * StartGame later picks the first scene from the save or from gameNum.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class SceneSplashScreen : MonoBehaviour
{
	public GameObject hudObject;
	public QnElement bglogo;
	public QnElement black;
	public QnElement btnPlay;
	public QnElement btnSettings;
	public QnElement btnExit;
	public QnElement btnFacebook;
	public QnElement loading;
	public QnElement loading_bar;
	public QnElement loading_bar_holder;
	public QnElement try_again_btn;
	public QnElement pellaRaSplash;

	public GameObject obbGroup;

	public GameObject menuGroup;

	/// <summary>
	/// Cached shader id for _FillX, the loading bar fill from 0 to 1.
	/// </summary>
	private int CROP_X_ID;
	private int _assetsLoaded;
	/// <summary>
	/// Read only by FadeInButtons, so HideFacebookBtn has to run before the buttons fade in.
	/// </summary>
	private bool _showFacebookBtn = true;

	/// <summary>
	/// Enables the Update raycast; cleared once the menu group shows.
	/// </summary>
	private bool _obbCheck = true;
	public static bool amazonCheckedForSaves;

	private IEnumerator loadImageCo;
	private IEnumerator startLoadingLogoCo;
	private IEnumerator retrieveLogoCo;

	[SerializeField]
	private Sprite blackSprite;

	// Use this for initialization
	protected void Start()
	{
		amazonCheckedForSaves = false;
		CROP_X_ID = Shader.PropertyToID("_FillX");
		loading_bar._material.SetFloat(CROP_X_ID, 0.0f);
		try_again_btn.Hide(0, true);
		StartInit();
	}

	// Update is called once per frame
	private void Update()
	{
		// A mouse release reaches OnObbButtonPointerUp only when a 2D raycast under the pointer
		// hits an object named obb_button.
		if (_obbCheck)
		{
			if (Input.GetMouseButtonUp(0))
			{
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				var hit = Physics2D.Raycast(ray.origin, ray.direction);

				if (hit && hit.transform.name == "obb_button")
				{
					OnObbButtonPointerUp();
				}
			}
		}
	}

	private void ObbCheck()
	{
		var path = GooglePlayDownloader.GetExpansionFilePath();

		if (path == null)
			GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
		else
		{
			var mainPath = GooglePlayDownloader.GetMainOBBPath(path);

			// With a main expansion file present loading starts; without one, the loading and
			// black overlays are hidden.
			if (mainPath != null)
			{
				StartInit();
			}
			else
			{
				loading.Hide(0, true);
				black.Hide(0, true);
			}
		}
	}

	private void StartInit()
	{
		StartCoroutine(_LoadLogoFromFile());
	}

	private void SkipLogo()
	{
		obbGroup.SetActive(false);
		menuGroup.SetActive(true);
		_obbCheck = false;
		HideFacebookBtn();
		HideFacebookBtn();
		//turn off again
		Invoke("FadeOutLogo", 0.1f);
	}
	
	private IEnumerator _LoadLogoImage()
	{
		// The callback stops both the retrieval and the timeout so the five-second skip cannot
		// fire; a null texture falls back to the black sprite, and the normal logo hold follows
		// either way.
		retrieveLogoCo = AmazonS3Controller.Instance._RetrieveLogo(delegate (Texture2D tex) {
			StopCoroutine(retrieveLogoCo);
			StopCoroutine(startLoadingLogoCo);
			
			if (tex != null)
			{
			SetUpSplashImage(tex);
			
			}
			else
			{
				Debug.LogWarning("Splash Image not loaded - missing from Amazon");
				StopCoroutine(loadImageCo);
				SetUpBlackLogo();
			}

			StartCoroutine(_WaitForPellaRaLogoToEnd());
		});
		yield return StartCoroutine(retrieveLogoCo);
	}

	private void SetUpSplashImage(Texture2D tex)
	{
		var sp = pellaRaSplash.gameObject.GetComponent<SpriteRenderer>();
		// Pivot Vector2.zero is the bottom-left corner, hence the shift to the view's lower-left
		// below.
		sp.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

		//To fullscreen
		pellaRaSplash.gameObject.transform.localScale = new Vector3(1 ,1 , 1);
		// E.g. orthographic size 5 on a 1920 by 1080 display gives height 10 and width about
		// 17.78; with one display, x scale is 17.78 over the sprite width and the position is
		// about (-8.97, -4.6).
		float height = Camera.main.orthographicSize * 2f;

		float width = height / Display.main.systemHeight * Display.main.systemWidth;

		int display = Display.displays.Length;
		Debug.Log("Active displays: " + display);

		Vector3 pos = new Vector3(0, 0, 0);
		pos.y = -height / 2f + 0.4f;
		pos.x = -width/2f * display - 0.08f;

		pellaRaSplash.gameObject.transform.localScale = new Vector3(width*display / sp.sprite.bounds.size.x, height / sp.sprite.bounds.size.y, 1f);

		pellaRaSplash.gameObject.transform.localPosition = pos;

		Debug.Log("Splash Image loaded succesfully!");
	}

	private bool CheckInternetConnection()
	{
		var request = new WWW("https://www.google.com");
		if (request != null)
		{
			return true;
		}

		return false;
	}

	private void SetUpBlackLogo()
	{
		var sp = pellaRaSplash.gameObject.GetComponent<SpriteRenderer>();
		sp.sprite = blackSprite;
		pellaRaSplash.gameObject.transform.localScale = new Vector2(300f, 200f);
	}

	private IEnumerator _StartLoadingLogoImage()
	{
		// If the load's callback has not stopped this coroutine within five seconds, the load is
		// stopped and the logo is skipped with the black sprite.
		if (CheckInternetConnection())
		{
			loadImageCo = _LoadLogoImage();
			StartCoroutine(loadImageCo);

			yield return new WaitForSeconds(5.0f);
			StopCoroutine(loadImageCo);
			Debug.LogWarning("Downloading logo timeout => skiping logo scene");
			SetUpBlackLogo();
			SkipLogo();
		}
		else
		{
			Debug.LogWarning("Could not load logo. No internet connection!");
			SetUpBlackLogo();
			SkipLogo();
		}
	}

	private IEnumerator _WaitForPellaRaLogoToEnd()
	{
		yield return new WaitForSeconds(2.0f);
		pellaRaSplash.FadeOut(1.0f,0.0f, -1, true);
		yield return new WaitForSeconds(1.0f);
		obbGroup.SetActive(false);
		menuGroup.SetActive(true);
		_obbCheck = false;
		HideFacebookBtn();
		HideFacebookBtn();
		//turn off again
		Invoke("FadeOutLogo", 0.1f);
	}

	private IEnumerator _LoadLogoFromFile()
	{
		// On Android the streaming assets path is already a jar:file:// URL inside the package.
		var fullPath = Application.streamingAssetsPath + "/logo.png";
		if (!fullPath.Contains("://"))
			fullPath = "file://" + fullPath;
		Debug.Log("Load splash Image from Streaming assets: " + fullPath);

		var localFile = new WWW(fullPath);
		Texture2D tex = null;

		while (!localFile.isDone)
		{
			yield return null;
		}

		// On error no image is set, but the hold and menu handoff still run.
		if (localFile.error == null)
		{
			tex = new Texture2D(1, 1);
			Debug.Log("localfile.texture: " + localFile.texture);
			localFile.LoadImageIntoTexture(tex);
			SetUpSplashImage(tex);
		}

		StartCoroutine(_WaitForPellaRaLogoToEnd());
	}

	private IEnumerator InitGame(float delay)
	{
		// Resetting the counter and bar lets a retry start from zero.
		_assetsLoaded = 0;
		loading_bar._material.SetFloat(CROP_X_ID, 0.0f);

		yield return new WaitForSeconds(delay);

		//initialize hud and feedback outside of game.init so this can be called
		//when transition scenes simulataneously
		yield return TGlobalSingleton<QnGame>.Instance.PreInit();
		TGlobalSingleton<QnHud>.Instance.Init(hudObject);
		hudObject.SetActive(true);
		TPlainSingleton<QnHudController>.Instance.HideMainMenuHUD();
		TPlainSingleton<QnHudController>.Instance.HideHOHUD();

		// The retry button reruns InitGame with no delay.
		if (TGlobalSingleton<QnGlobals>.Instance.assetLoadingInterrupted)
		{
			TPlainSingleton<QnHudController>.Instance.ShowNotifyDialog("Error downloading data. Please check your internet connection and try again.", true, "Retry", OnTryAgainBtnPointerUp);
		}
		else
		{
			TGlobalSingleton<QnGame>.Instance.Init();
			OnInitComplete();
		}
	}

	private void OnTryAgainBtnPointerUp()
	{
		try_again_btn.Hide(0, true);
		TPlainSingleton<QnHudController>.Instance.HideNotifyDialog();
		StartCoroutine(InitGame(0.0f));
	}
	
	void OnInitComplete()
	{
		QnAudio.Instance.PlayMusic("menu");
		FadeInBlack();
	}

	private void UpdateAssetLoadingBar()
	{
		_assetsLoaded++;
		// Each asset adds 1/(chapter1.Length + 5); with 10 entries the step is 1/15, so 3 assets
		// fill 0.2.
		loading_bar._material.SetFloat(CROP_X_ID, (1.0f / (TGlobalSingleton<QnGame>.Instance.assetBundleManager.chapter1.Length + 5)) * _assetsLoaded);
	}

	private void FadeInBlack()
	{
		black.FadeIn(0.7f, 1.0f);
		// FadeOutBlack is timed to the end of the 0.7-second fade-in.
		Invoke("FadeOutBlack", 0.7f);
	}

	public void HideFacebookBtn()
	{
		print("Hide facebook button");
		_showFacebookBtn = false;
	}

	private void FadeOutLogo()
	{
		bglogo.Hide(0, true);
		black.Hide(0, true);
		//this number hsould be less than 1, becasue it is stacking with the fade from black fade, for ex, 0.9 or 0.8. but NOT 0.5 !!!
		StartCoroutine(InitGame(0.5f));
	}

	private void FadeOutBlackForLoading()
	{
		black.FadeOut(1.0f, 0.0f, -1, true);
		StartCoroutine(InitGame(1.0f));
	}

	private void FadeOutBlack()
	{
		// The loading widgets are hidden while black covers them; the buttons follow once black
		// has faded out.
		loading_bar_holder.Hide(0, true);
		loading.Hide(0, true);

		black.FadeOut(1.0f, 0.0f, -1, true);
		Invoke("FadeInButtons", 1.0f);
	}

	private void FadeInButtons()
	{
		btnPlay.GroupFadeIn(0.3f, 1.0f, 0.0f);
		btnSettings.GroupFadeIn(0.3f, 1.0f, 0.0f);
		btnExit.GroupFadeIn(0.3f, 1.0f, 0.0f);
		if (_showFacebookBtn)
		{
			btnFacebook.GroupFadeIn(0.3f, 1.0f, 0.0f);
		}
	}

	public void OnObbButtonPointerUp()
	{
		GooglePlayDownloader.FetchOBB();
	}
	

	public void StartGame()
	{
		StartCoroutine(_StartGameAfterAmazon());
	}


	private IEnumerator _StartGameAfterAmazon()
	{
		yield return null;
		if (TGlobalSingleton<QnGame>.Instance.IsCheckingConnection())
		{
			TGlobalSingleton<QnGame>.Instance.StopConnectionCheck();
		}

		TGlobalSingleton<QnGame>.Instance._saveManager.persistentSaveGame = true;
		// Zeroed first, so it stays 0 unless loaded save globals set it.
		TGlobalSingleton<QnGlobals>.Instance.CurrentChapter = 0;

		Debug.Log("SAVE GAME EXISTS: " + TGlobalSingleton<QnGame>.Instance._saveManager.SaveGameExists());

		if (TGlobalSingleton<QnGame>.Instance._saveManager.SaveGameExists())
		{
			TGlobalSingleton<QnGame>.Instance._saveManager.LoadGameGlobals();
		}

		// Chapter 0 means a new game: a notification is scheduled 86400 seconds out, and gameNum
		// picks chapter 1, 8 or 15 with its first scene; any other gameNum keeps chapter 0 and the
		// old currentSceneName.
		if (TGlobalSingleton<QnGlobals>.Instance.CurrentChapter == 0)
		{
			UTNotifications.Manager.Instance.ScheduleNotification(60 * 60 * 24, TGlobalSingleton<QnGame>.Instance.GetLocalText("notification_title"), TGlobalSingleton<QnGame>.Instance.GetLocalText("notification_text_daily"), 2, null, "default", 0);

			var startingChapter = 0;
			if (QnGlobals.gameNum == "GAME_1")
			{
				startingChapter = 1;
			}
			else if (QnGlobals.gameNum == "GAME_2")
			{
				startingChapter = 8;
			}
			else if (QnGlobals.gameNum == "GAME_3")
			{
				startingChapter = 15;
			}

			TGlobalSingleton<QnGlobals>.Instance.hoTutorialCompleted = false;
			TGlobalSingleton<QnGlobals>.Instance.gameStartTime = DateTime.UtcNow;
			TGlobalSingleton<QnGlobals>.Instance.keepLoadingShown = true;
			TGlobalSingleton<QnGlobals>.Instance.CurrentChapter = TGlobalSingleton<QnGlobals>.Instance.LastChapter = startingChapter;

			if (startingChapter == 1)
			{
				TGlobalSingleton<QnGlobals>.Instance.currentSceneName = "01_00_castle_map";
			}
			else if (startingChapter == 8)
			{
				TGlobalSingleton<QnGlobals>.Instance.currentSceneName = "08_00_murder_investigation";
			}
			else if (startingChapter == 15)
			{
				TGlobalSingleton<QnGlobals>.Instance.currentSceneName = "15_00_port";
			}

			TGlobalSingleton<QnGame>.Instance.SwitchScene(TGlobalSingleton<QnGlobals>.Instance.currentSceneName);
		}
		else
		{
			TGlobalSingleton<QnGlobals>.Instance.currentSceneName = "00_01_main_menu";
			TGlobalSingleton<QnGame>.Instance.SwitchScene("00_01_main_menu");
		}
	}

	public void OnButtonFacebookPointerUp()
	{
		// A check starts only if none is running; a failed one shows the localized check_internet
		// notice.
		if (!TGlobalSingleton<QnGame>.Instance.IsCheckingConnection())
		{
			TGlobalSingleton<QnGame>.Instance.CheckInternetConnection(delegate(bool isConnected)
			{
				if (!isConnected)
				{
					TPlainSingleton<QnHudController>.Instance.ShowNotifyDialog(TGlobalSingleton<QnGame>.Instance.GetLocalText("check_internet"), true, null, null);
				}
			});
		}
	}
}
