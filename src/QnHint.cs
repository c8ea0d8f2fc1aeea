/*
 * Hint button event. After a hint is used, a 25-second cooldown coroutine fills _hintImage from 0
 * to 1, and that cooldown can be paused and resumed. Enable is called when the cooldown finishes
 * or is stopped. The glow shows on pointer enter unless the hint is cooling down. WobbleHint
 * lights the glow and schedules FadeOutGlow after 1 second, and PointerUp cancels that scheduled
 * fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Ixlerix;
using UnityEngine.EventSystems;

public class QnHint : QnEvent
{
    [Header("Main")]
    public QnElement _hintGlow;
    public QnElement _hintImage;
    private bool _cooldown = false;
    private bool _paused = false;

    Coroutine cooldownRoutine;

    public override void PointerUp(PointerEventData e)
    {
        CancelInvoke("FadeOutGlow");
    }

    public override void PointerEnter()
    {
        if (_cooldown)
            _hintGlow.Hide(0, true);
        else
            _hintGlow.FadeIn(0.3f, 1, -1);

    }

    public void SetStartHintValues()
    {
        StartHintCooldown();
    }

    public void StartHintCooldown()
    {
        // This is because we click the hint button 3 times, without this check, it will start the cooldown 3 times
        if (cooldownRoutine != null)
            StopHintCooldown();

        _cooldown = true;
        // The cooldown lasts 25 seconds; _cooldown stays true until OnCooldownFinished or
        // StopHintCooldown clears it.
        cooldownRoutine = StartCoroutine(CooldownRoutine(25));
    }

    public void PauseHintCooldown()
    {
        _paused = true;
    }

    public void ResumeHintCooldown()
    {
        _paused = false;
    }

    public void StopHintCooldown()
    {
        if (cooldownRoutine != null)
            StopCoroutine(cooldownRoutine);

        _paused = _cooldown = false;
        Enable();
    }

    private IEnumerator CooldownRoutine(float time)
    {
        float start = 0f;
        float end = 1f;
        float cropValue = start;

        // While paused, t is pulled back by this frame's deltaTime, which cancels the loop's own
        // increment, so both time and fill hold still. Example: at t = 12.5 of 25, the fill is set
        // to 0.5.
        for (float t = 0; t <= time; t += Time.deltaTime)
        {
            if (!_paused)
            {
                _hintImage._image.fillAmount = cropValue;
                cropValue = Mathf.Lerp(start, end, (t / time));
            }
            else
            {
                t -= Time.deltaTime;
            }

            yield return new WaitForEndOfFrame();
        }

        // Runs only if the loop reaches the end; StopHintCooldown stops the coroutine first and
        // does its own reset.
        OnCooldownFinished();

        yield return null;
    }


    public void WobbleHint()
    {
        // During the cooldown no glow or wobble is shown, so the hint is not advertised while it
        // is unavailable.
        if (!_cooldown)
        {
            _hintGlow.FadeIn(0.3f, 1, -1);
            _element.Wobble(1, 7, 3);
            Invoke("FadeOutGlow", 1);
        }
    }

    void FadeOutGlow()
    {
        if (_hintGlow.gameObject.activeInHierarchy)
            _hintGlow.FadeOut(0.3f, 0, -1, true);
        else
            _hintGlow.Hide(0, true);
    }

    public bool IsOnCooldown()
    {
        return _cooldown;
    }

    void OnCooldownFinished()
    {
        _hintImage._image.fillAmount = 1;
        _paused = _cooldown = false;
        Enable();
    }
}
