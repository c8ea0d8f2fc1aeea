/*
 * Runs a drag-and-drop photo puzzle. OnOpen picks the photo name and piece count, either from the
 * pending action or from the current chapter. SetupGame then loads the matching asset bundle,
 * copies per-piece sprites and positions onto the pieces and targets, and shows a background.
 * While a piece is dragged, TangramPhoto trigger messages keep _collidedTarget, the only target a
 * release will accept. Each accepted drop snaps the piece and counts toward photoPieces, and
 * reaching that count leaves the scene after END_DELAY.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SceneMgTangram : TSceneCode
{
	[Header("SceneMgTangram Properties")]
	public int photoPieces = 6;

	public string photo = "ch3_loc1_photo";
	/// <summary>
	/// pieces and targets are paired by index, and SetupGame and SetupPhoto each loop over one
	/// array while indexing the other, so the two arrays need the same length.
	/// </summary>
	public QnElement[] pieces;
	public QnElement[] targets;

	/// <summary>
	/// Target the dragged piece overlaps right now; the trigger messages set and clear it, and
	/// every release clears it.
	/// </summary>
	private GameObject _collidedTarget;
	/// <summary>
	/// Count of pieces dropped onto a target, compared with photoPieces to detect the end.
	/// </summary>
	private int _completed;
	private const float END_DELAY = 3.0f;
	private QnElement _currentDrag;
	private AssetBundle gameTypeBundle;

	private IEnumerator SetupGame()
	{
		// Waits until the callback has stored gameTypeBundle, which the next line reads; the
		// bundle name is "mg_tangram_" plus photo, e.g. "mg_tangram_ch3".
		yield return StartCoroutine(game.assetBundleManager.GetAssetBundle("mg_tangram_" + photo, delegate(AssetBundle bundle) { gameTypeBundle = bundle; }, 3));

		var gameType = Instantiate(gameTypeBundle.LoadAsset<GameObject>("t_" + photo));

		gameType.transform.SetParent(Element("photo_holder").transform);

		for (var i = 0; i < gameType.transform.childCount; i++)
		{
			// The prefab's children join elements before SetupPhoto, which fetches them by name
			// through Element.
			elements.Add(gameType.transform.GetChild(i).GetComponent<QnElement>());
		}

		//Setup photo and background
		SetupPhoto();
		SetupBg();

		// Runs after SetupPhoto, so each target copies its piece's photo sprite; it is then faded
		// to zero alpha at once and shows only as a hover hint.
		for (var i = 0; i < targets.Length; i++)
		{
			targets[i]._spriteRenderer.sprite = pieces[i]._spriteRenderer.sprite;
			targets[i].FadeOut(0.0f, 0.0f, -1, false);
		}

		// The prefab only supplies sprites and positions, so its holder is hidden.
		Element("photo_holder").Hide(0.0f, true);
		

		TPlainSingleton<QnHudController>.Instance.FadeFromBlack();
		TPlainSingleton<QnHudController>.Instance.HideLoading();
	}

	protected override void OnOpen()
	{
		// Keeps the loading screen up until SetupGame hides it.
		TGlobalSingleton<QnGlobals>.Instance.keepLoadingShown = true;
		hud.HideHUD();
		// One parameter gives the photo and 6 pieces; a second sets the piece count, and int.Parse
		// throws if it is not an integer.
		if(TGlobalSingleton<QnGlobals>.Instance.pendingAction != null && TGlobalSingleton<QnGlobals>.Instance.pendingAction.parameters.Count > 0)
		{
			photo = TGlobalSingleton<QnGlobals>.Instance.pendingAction.parameters[0];
			if(TGlobalSingleton<QnGlobals>.Instance.pendingAction.parameters.Count > 1)
			{
				photoPieces = int.Parse(TGlobalSingleton<QnGlobals>.Instance.pendingAction.parameters[1]);
			}
			else
			{
				photoPieces = 6;
			}
		}
		else if(!TGlobalSingleton<QnGlobals>.Instance.photoPuzzleComplete[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter]  && TGlobalSingleton<QnGlobals>.Instance.IsChapterComplete())
		{
			// A finished chapter whose photo puzzle is not done plays the chapter photo, e.g.
			// chapter 3 gives "ch3", with no skip button.
			photo = "ch" + TGlobalSingleton<QnGlobals>.Instance.CurrentChapter;
			Element("skip_button").Hide(0, true);
			photoPieces = 6;
		}
		else
		{
			Debug.LogError(_activeSceneName + " is missing required MG parameter! MG will revert to default settings.");
		}

		StartCoroutine(SetupGame());

	}

	//Setup the Tangram pieces to overlay the photo
	private void SetupPhoto()
	{
		// Counts from 1 to match the element suffix: with photo "ch3" and photoPieces 4, pieces 1
		// to 4 take sprites from "ch3_01" to "ch3_04" and targets move to their x and y, keeping
		// their own z; pieces 5 and 6 and their targets are deactivated.
		for (var i = 1; i <= pieces.Length; i++)
		{
			if (i <= photoPieces)
			{
				var targetElement = Element(photo + "_" + i.ToString("D2"));
				pieces[i - 1]._spriteRenderer.sprite = targetElement._spriteRenderer.sprite;
				targets[i - 1].transform.position = new Vector3(targetElement.transform.position.x, targetElement.transform.position.y, targets[i - 1].transform.position.z);
			}
			else
			{
				pieces[i - 1].Deactivate();
				targets[i - 1].Deactivate();
			}
		}
	}

	private void SetupBg()
	{
		if (photo == "ch4_loc5_mayor" || photo == "ch4_loc2_phonebook" || photo == "ch5_loc4_photo")
		{
			Element("bg").Hide(0.0f, true);
			Element("bg_phonebook").Show(1.0f);
		}
		else
		{
			Element("bg").Show(1.0f);
			Element("bg_phonebook").Hide(0.0f, true);
		}
	}

	public void OnPhotoPointerDown(int index)
	{
		//We only care on 0 - 5
		index--;
		// The 1-based number becomes an index, e.g. 1 drives pieces[0].
		_currentDrag = pieces[index];
		pieces[index].AnimateScale(0.2f, 1.4f);

		//Move up to the camera
		pieces[index].transform.position = new Vector3(pieces[index].transform.position.x, pieces[index].transform.position.y, Camera.main.transform.position.z + 1.0f);
	}

	/// <summary>
	/// Calculation for when the player lifts their finger off of a photo.
	/// </summary>
	public void OnPhotoPointerUp(int index)
	{
		index--;
		_currentDrag = null;
		pieces[index].AnimateScale(0.2f, 1.0f);
		// Back to camera z plus 2, behind a held piece at plus 1.
		pieces[index].transform.position = new Vector3(pieces[index].transform.position.x, pieces[index].transform.position.y, Camera.main.transform.position.z + 2.0f);

		// A drop counts only while a matching target is recorded; otherwise the piece stays where
		// it was released.
		if (_collidedTarget)
		{
			StartCoroutine(SnapPhotoToGrid(index, _collidedTarget.transform.position));
			_collidedTarget.GetComponent<QnElement>().FadeOut(0.15f, 0.0f, -1, true);

			pieces[index]._event.Complete();

			_completed++;
		}

		_collidedTarget = null;

		//If we're done, then animate sparkles and move to the next scene.
		if (_completed == photoPieces)
		{
			// The first completion of a finished chapter's photo marks it done and adds the
			// chapter to completedChapters when its stars equal its total stars.
			if (!TGlobalSingleton<QnGlobals>.Instance.photoPuzzleComplete[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter] && TGlobalSingleton<QnGlobals>.Instance.IsChapterComplete())
			{
				print("Setting photo puzzle complete!");
				TGlobalSingleton<QnGlobals>.Instance.photoPuzzleComplete[TGlobalSingleton<QnGlobals>.Instance.CurrentChapter] = true;

				if (TGlobalSingleton<QnGlobals>.Instance.GetCaseStarCount(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter.ToString("D2")) == TGlobalSingleton<QnGlobals>.Instance.GetCaseTotalStarCount(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter.ToString("D2")) && !SceneMainMenu.completedChapters.Contains(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter))
					SceneMainMenu.completedChapters.Add(TGlobalSingleton<QnGlobals>.Instance.CurrentChapter);

				var award = Random.Range(0, 4);

				var reward = -1;

				switch (award)
				{
					case 0:
						reward = 50;
						break;
					case 1:
						reward = 5;
						break;
					case 2:
						reward = 3;
						break;
					case 3:
						reward = 5;
						break;
				}

				// Input stays blocked while ps_holder shows, then ShowAward switches to the main
				// menu.
				game.DisableInputFor(END_DELAY);
				Element("ps_holder").Show(1.0f);
				Invoke("ShowAward", END_DELAY);
			}
			else
			{
				print("Ended photo puzzle regularly.");
				game.DisableInputFor(END_DELAY);
				Element("ps_holder").Show(1.0f);
				// The regular end hands over to OnMgEnd after the same delay.
				Invoke("OnMgEnd", END_DELAY);
			}
		}
	}


	private void ShowAward()
	{
		FinishTangram();
	}

	public void FinishTangram()
	{
		game.SwitchScene("00_01_main_menu");
	}

	private IEnumerator SnapPhotoToGrid(int index, Vector3 pos)
	{
		// Moves at most 0.1 units per frame; Vector2.MoveTowards drops z, so the piece sits at z 0
		// while moving, until the final assignment takes pos including its z.
		while (pieces[index].transform.position.x != pos.x && pieces[index].transform.position.y != pos.y)
		{
			pieces[index].transform.position = Vector2.MoveTowards(pieces[index].transform.position, pos, 0.1f);
			yield return new WaitForEndOfFrame();
		}

		pieces[index].transform.position = pos;

		yield return null;
	}


	/// <summary>
	/// Called by Unity when the user is dragging
	/// </summary>
	public void OnPhotoPointerDrag(int index)
	{
		index--;

		var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		//Confine the Area to set boundaries:
		pos.x = Mathf.Clamp(pos.x, -5, 5);
		// Clamped to the board, e.g. a pointer at x 7.2 leaves the piece at 5; z is kept, so the
		// lifted depth holds.
		pos.y = Mathf.Clamp(pos.y, -3, 3);

		pieces[index].transform.position = new Vector3(pos.x, pos.y, pieces[index].transform.position.z);
	}

	/// <summary>
	/// Remembers and highlights the target a puzzle piece has entered.
	/// </summary>
	public void OnPhotoTrigger2DEnter(Collider2D collision)
	{
		// Only tag-matched colliders reach here, so this is the piece's own target, shown at 0.4
		// alpha.
		_collidedTarget = collision.gameObject;
		_collidedTarget.GetComponent<QnElement>().FadeIn(0.15f, 0.4f);
	}

	public void OnPhotoTrigger2DExit(Collider2D collision)
	{
		if (_collidedTarget)
		{
			_collidedTarget.GetComponent<QnElement>().FadeOut(0.15f, 0.0f, -1, false);
		}

		_collidedTarget = null;
	}

	protected override void OnDestroy()
	{
		// Unload(true) also unloads assets loaded from the bundle, so the sprites taken from it
		// are cleared below; the bool checks skip objects that are already destroyed.
		if (gameTypeBundle)
		{
			gameTypeBundle.Unload(true);
		}

		for (var i = 0; i < pieces.Length; i++)
		{
			if (pieces[i] && pieces[i]._spriteRenderer)
			{
				pieces[i]._spriteRenderer.sprite = null;
			}
		}

		for (var i = 0; i < targets.Length; i++)
		{
			if (targets[i] && targets[i]._spriteRenderer)
			{
				targets[i]._spriteRenderer.sprite = null;
			}
		}

	}
}
