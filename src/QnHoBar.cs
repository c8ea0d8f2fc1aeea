/*
 * Runs a 3-second countdown bar by writing a value from 1 down to 0 into the "_FillX" float of the
 * Image's material. The countdown can be paused, and it hides the bar through QnHudController when
 * it ends. Init runs only once, so StartCountdown also works if it is called before Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixlerix;
using UnityEngine.UI;

public class QnHoBar : QnBehaviour
{
    private int CROP_X_ID;
    private Material _material;

    Coroutine _cropRoutine;

    private float cropValue = 1;

    private bool _initialized;
    private bool _paused;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (!_initialized)
        {
            CROP_X_ID = Shader.PropertyToID("_FillX");
            // The material is read once and cached; every later fill change goes through this
            // reference.
            _material = GetComponent<Image>().material;
            _material.SetFloat(CROP_X_ID, cropValue);
            _initialized = true;
        }
    }

    public void StartCountdown()
    {
        Init();
        // Stops any running countdown first, so only one coroutine writes the fill value at a
        // time.
        StopCountdown();

        _cropRoutine = StartCoroutine(Countdown(3));
    }

    public void StopCountdown()
    {
        if (_cropRoutine != null)
        {
            StopCoroutine(_cropRoutine);
            _cropRoutine = null;
        }
    }

    public void PauseCountdown()
    {
        _paused = true;
    }

    public void ResumeCountdown()
    {
        _paused = false;
    }

    public bool IsHoPaused()
    {
        return _paused;
    }

    private IEnumerator Countdown(float time)
    {
        float start = 1f;
        float end = 0f;
        cropValue = start;

        _material.SetFloat(CROP_X_ID, start);
        for (float t = 0; t <= time; t += Time.deltaTime)
        {
            if (!_paused)
            {
                _material.SetFloat(CROP_X_ID, cropValue);
                cropValue = Mathf.Lerp(start, end, (t / time));
            }
            else
            {
                // Cancels the loop's increment so a paused countdown keeps its remaining time.
                t -= Time.deltaTime;
            }

            yield return new WaitForEndOfFrame();
        }

        // Forces the final value to 0, because the last lerp step can stop just short of the end.
        _material.SetFloat(CROP_X_ID, end);
        QnHudController.Instance.HideHoBar();

        yield return null;
    }
}
