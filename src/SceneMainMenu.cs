/*
 * Drives the chapter map menu. On init it records which chapters count as fully finished. On open
 * it unlocks reachable cases, centres the map on the last chapter and sets the drag limits. Each
 * frame a two-finger pinch zooms the draggable holder, and releasing on a case opens a popup
 * pinned to that case that follows the holder as it moves. The selected case in _case is shared
 * state: HidePopup, Holder_OnUpdatePos, the pinch handler and GoToCase read it, and
 * OnCasePointerUp sets it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneMainMenu : TSceneCode
{
    #region User variables
    /// <summary>
    /// Static, so it outlives this scene instance and is shared by all instances; HidePopup and
    /// OnCasePointerUp check it to treat finished chapters differently.
    /// </summary>
    public static List<int> completedChapters = new List<int>();
    public QnAutoDrag holder;
    public QnElement popup;
    public QnElement locationName;
    public QnElement locationNumber;
    public QnElement locationImage;
    public QnElement tracks;
    public int speed2 = 4;
    public float MINSCALE2 = 2f;
    public float MAXSCALE2 = 5f;
    public float minPinchSpeed2 = 5f;
    public float varianceInDistances2 = 5f;
    #endregion

    #region Private variables

    private Camera _sceneCamera;
    private Vector3 _bounds;
    /// <summary>
    /// _coords and _coordsr hold the world positions of the screen's bottom-left and top-right
    /// corners, computed once in OnOpen.
    /// </summary>
    private Vector3 _coords;
    private Vector3 _coordsr;
    private Vector3 temp;
    private Vector3 temp2;
    /// <summary>
    /// Case whose popup is open, or null; Unity's bool test on it is false for both null and
    /// destroyed objects.
    /// </summary>
    private QnCase _case;
    /// <summary>
    /// Holder position captured in OnOpen; the bound math always uses this start position, not the
    /// current one.
    /// </summary>
    private Vector3 _holderPosition2;
    /// <summary>
    /// Working scale that starts from the holder's scale at open and accumulates every pinch step.
    /// </summary>
    private Vector3 _holderScale2;
    private float _touchDelta2;
    /// <summary>
    /// True during a pinch, so the popup is hidden only on the pinch's first frame.
    /// </summary>
    private bool _pinching;
    private Vector2 _prevDist2 = new Vector2(0f, 0f);
    private Vector2 _curDist2 = new Vector2(0f, 0f);

    #endregion

    protected override void OnInit()
    {
        // Every track child starts hidden.
        for (int i = 0; i < tracks.transform.childCount; i++)
        {
            tracks.transform.GetChild(i).GetComponent<QnElement>().Hide();
        }

        // The loop runs up to CurrentChapter inclusive. Indices are formatted with two digits, so
        // chapter 3 is looked up as "03".
        for (int i = 0; i <= TGlobalSingleton<QnGlobals>.Instance.CurrentChapter; i++)
        {
            // A chapter counts as finished only when its star count equals its total and its photo
            // puzzle is done.
            if (TGlobalSingleton<QnGlobals>.Instance.GetCaseStarCount(i.ToString("D2")) == TGlobalSingleton<QnGlobals>.Instance.GetCaseTotalStarCount(i.ToString("D2")) 
                && TGlobalSingleton<QnGlobals>.Instance.photoPuzzleComplete[i])
            {
                completedChapters.Add(i);
            }
        }
    }

    protected override void OnOpen()
    {
        TPlainSingleton<QnHudController>.Instance.ShowMainMenuHUD();
        TPlainSingleton<QnHudController>.Instance.DisableObjectivesInfo();

        // Scale and position must be captured before RecalculateHolderBounds, which reads both.
        _holderScale2 = holder.transform.localScale;
        _holderPosition2 = holder.transform.position;

        _sceneCamera = Camera.main;
        // Both corners are taken at the near clip plane; RecalculateHolderBounds needs them, so
        // they are computed before it runs.
        _coords = _sceneCamera.ScreenToWorldPoint(new Vector3(0, 0, _sceneCamera.nearClipPlane));
        _coordsr = _sceneCamera.ScreenToWorldPoint(new Vector3(_sceneCamera.pixelWidth, _sceneCamera.pixelHeight, _sceneCamera.nearClipPlane));

        RecalculateHolderBounds();
        holder.OnUpdatePos += Holder_OnUpdatePos;
        audioSystem.ChangeMusic("music");

        // Cases are unlocked before centring because centring looks up the last chapter's case
        // element.
        UpdateCases();
        CenterHolderToLastCase();
    }
    private void CenterHolderToLastCase() 
    {
        float middleScenePosX = -11.64f;
        float middleScenePosY = 7.46f;

        // Shifts the holder so that case_LL lands on the fixed point (-11.64, 7.46). For example,
        // a case at (-5, 2) moves the holder by (-6.64, 5.46), and z is kept.
        Vector3 middleChapterPos = Element("case_" + TGlobalSingleton<QnGlobals>.Instance.LastChapter.ToString("D2")).transform.position;
        holder.transform.position = new Vector3(holder.transform.position.x + (middleScenePosX - middleChapterPos.x), holder.transform.position.y + (middleScenePosY - middleChapterPos.y), holder.transform.position.z);
    }
    private void UpdateCases()
    {
        // Sets the first chapter to unlock: 1, 8 or 15 for the three game values, and 0 for any
        // other value.
        int chapterToCheck = 0;

        if (QnGlobals.gameNum == "GAME_1")
        {
            chapterToCheck = 1;
        }
        else if (QnGlobals.gameNum == "GAME_2")
        {
            chapterToCheck = 8;
        }
        else if (QnGlobals.gameNum == "GAME_3")
        {
            chapterToCheck = 15;
        }

        for (int i = chapterToCheck; i <= TGlobalSingleton<QnGlobals>.Instance.LastChapter; i++)
        {
            // Cases absent from this map are skipped. Only locked cases are unlocked, so cases that are
            // already unlocked keep their state.
            if (Element("case_" + i.ToString("D2")) && Element("case_" + i.ToString("D2"))._qnCase.currentState == QnCase.CaseState.LOCKED)
            {
                Element("case_" + i.ToString("D2"))._qnCase.Unlock();

                // Hatching is hidden only when the case was locked at this call: chapter 1 hides
                // 01, chapters 6 to 8 hide 02, 11 hides 05, 15 hides 05 and 03, and 16 hides 03.
                if (i == 1)
                {
                    Element("hatching_01").Hide();
                }
                else if (i == 6 || i == 7 || i == 8)
                {
                    Element("hatching_02").Hide();
                }
                else if (i == 11)
                {
                    Element("hatching_05").Hide();
                }
                else if (i == 15)
                {
                    Element("hatching_05").Hide();
                    Element("hatching_03").Hide();
                }
                else if (i == 16)
                {
                    Element("hatching_03").Hide();
                }
            }           
        }
    }
    /// <summary>
    /// Called whenever the holder moves. It keeps the open popup on the selected case's attacher
    /// point and preserves the popup's own z so its depth does not change.
    /// </summary>
    private void Holder_OnUpdatePos(int index, Vector3 position, float percentX, float percentY)
    {
        if (_case)
        {
            temp = _case.popupAttacher.transform.position;
            temp.z = popup.transform.position.z;
            popup.transform.position = temp;
        }
    }

    protected override void OnUpdate()
    {
        Pinchez();
    }

    private void Pinchez()
    {
        // Zooms only when exactly two touches are present and both moved this frame.
        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    if (!_pinching)
                    {
                        _pinching = true;
                        HidePopup();
                    }
                    _curDist2 = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // The previous finger spread is rebuilt by subtracting each touch's
                    // deltaPosition, so the scale change depends only on this frame's motion.
                    _prevDist2 = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                    _touchDelta2 = _curDist2.magnitude - _prevDist2.magnitude;

                    // Example: fingers 300 px apart that were 280 px apart give a delta of 20 and
                    // add 0.1 to the scale.
                    _holderScale2.x += _touchDelta2 / 200;
                    _holderScale2.y += _touchDelta2 / 200;
                    _holderScale2.x = Mathf.Clamp(_holderScale2.x, 0.8f, 1.5f);
                    // y is set from the already clamped x, so both axes end up equal, within 0.8
                    // to 1.5.
                    _holderScale2.y = Mathf.Clamp(_holderScale2.x, 0.8f, 1.5f);

                    holder.transform.localScale = _holderScale2;
                    // The collider's extents grow with the scale, so the limits must be recomputed
                    // after every zoom step.
                    RecalculateHolderBounds();

                    if (_case)
                    {
                        popup.transform.position = _case.popupAttacher.transform.position;
                    }
                    // Returning here keeps _pinching set; any frame without a two-finger move
                    // clears it, so the next pinch hides the popup again.
                    return;
                }
            }
        }

        if (_pinching)
        {
            _pinching = false;
        }


    }

    private void RecalculateHolderBounds()
    {
        // Extents are half the collider's world-space size and already include the current scale.
        _bounds = holder.GetComponent<BoxCollider2D>().bounds.extents;
        // The x limits are the right screen edge minus the start x minus the half-width, and the
        // left edge plus the start x plus the half-width; y is built the same way from the top and
        // bottom edges.
        holder.SetBounds(_coordsr.x - _holderPosition2.x - _bounds.x, _coords.x + _holderPosition2.x + _bounds.x, _coordsr.y - _holderPosition2.y - _bounds.y, _coords.y + _holderPosition2.y + _bounds.y);
        // Clamping right away pulls the holder back inside the new limits after zooming.
        holder.transform.position = holder.ClampPosition(holder.transform.position);
    }

    public void HidePopup()
    {
        if (_case)
        {
            // With a case selected, the popup closes only for a case at or after CurrentChapter
            // that is not finished. Example: with CurrentChapter 5, case 3 returns early and its
            // popup stays open, while an unfinished case 5 closes.
            if (_case.caseIndex >= TGlobalSingleton<QnGlobals>.Instance.CurrentChapter && !completedChapters.Contains(_case.caseIndex))
            {
            }
            else
            {
                return;
            }
        }

        if (_case)
        {
            // Restores the star widgets that OnCasePointerUp hid while the popup was open.
            _case.starCountText.gameObject.SetActive(true);
            _case.star.Show();
        }
        popup.Hide();
        _case = null;
    }
    private void OnCasePointerDown()
    {
        // Forwards the press to the holder so that a drag starting on a case still pans the map.
        holder.PointerDown();
    }
    private void OnCasePointerDrag()
    {
        holder.PointerDrag();
    }
    private void OnHolderPointerTap()
    {
        // A tap that ends a drag leaves the popup open.
        if (!holder.IsDragging())
        {
            HidePopup();
        }
    }
    private void OnCasePointerUp(int index)
    {
        // Releasing at the end of a drag does not select the case.
        if (!holder.IsDragging())
        {
            _case = Element("case_" + index.ToString("D2")).GetComponent<QnCase>();

            Debug.Log("Case Clicked " + _case.caseIndex);
            // A finished chapter gets its own click handling and never opens the popup, so _case
            // is cleared at once.
            if (completedChapters.Contains(_case.caseIndex))
            {
                _case.ClickedOnFinishedChapter();
                _case = null;
                return;
            }

            temp2 = _case.popupAttacher.transform.position;
            temp2.z = popup.transform.position.z;
            popup.transform.position = temp2;
            // The localization key uses the two-digit index, such as chapter_07, but the thumbnail
            // path and the number text use the plain index, such as ch7 and 7.
            locationName._textMeshPro.text = game.GetLocalText("chapter_" + index.ToString("D2"));
            locationImage._spriteRenderer.sprite = Resources.Load<Sprite>("_chapter_thumbnails/ch" + index);
            locationNumber._textMeshPro.text = game.GetLocalText("location") + " " + index;

            _case.starCountText.gameObject.SetActive(false);
            _case.star.Hide();

            popup.Show();
        }          
    }

    public void GoToCase()
    {
        // Needs a selected case; with _case null this throws a NullReferenceException.
        hud.GoToChapter(_case.caseIndex);
    }
}
