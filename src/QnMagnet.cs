using System.Collections;
using UnityEngine;

/// <summary>
/// Magnet power-up time, parallel to QnHint's cooldown: once activated the magnet works for
/// cooldown seconds, counted down in whole seconds in the HUD's countdown text, its collider
/// going with it; at the end, or when stopped, the HUD deactivates the magnet. Pausing the round
/// pauses the count.
/// </summary>
public class QnMagnet : MonoBehaviour
{
	public float cooldown = 25f;

	private bool _cooldown = false;
	private bool _paused = false;

	private Coroutine cooldownRoutine;

	/// <summary>
	/// State when an HO round opens: nothing counting, the magnet ready.
	/// </summary>
	public void SetStartMagnetValues()
	{
		StopMagnetCooldown();
	}

	public void StartMagnetCooldown()
	{
		if (cooldownRoutine != null)
		{
			StopCoroutine(cooldownRoutine);
		}
		_cooldown = true;
		_paused = false;
		cooldownRoutine = StartCoroutine(CooldownRoutine(Mathf.CeilToInt(cooldown)));
	}

	public void PauseMagnetCooldown()
	{
		_paused = true;
	}

	public void ResumeMagnetCooldown()
	{
		_paused = false;
	}

	public void StopMagnetCooldown()
	{
		if (cooldownRoutine != null)
		{
			StopCoroutine(cooldownRoutine);
			cooldownRoutine = null;
		}
		_paused = _cooldown = false;
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		hud.DeactivateMagnet();
		hud.HideMagnetTime();
	}

	public bool IsOnCooldown()
	{
		return _cooldown;
	}

	private IEnumerator CooldownRoutine(int seconds)
	{
		QnHudController hud = TPlainSingleton<QnHudController>.Instance;
		int secondsLeft = seconds;
		hud.UpdateMagnetTime(secondsLeft);
		hud.ShowMagnetTime();
		float elapsed = 0f;
		while (secondsLeft > 0)
		{
			yield return null;
			// The collider goes with the magnet; the items it touches find themselves (QnHoItem).
			hud._magnetCollider.transform.position = hud._magnet._qnFingerFollow.transform.position;
			if (_paused)
			{
				continue;
			}
			elapsed += Time.deltaTime;
			while (elapsed >= 1f && secondsLeft > 0)
			{
				elapsed -= 1f;
				secondsLeft--;
				hud.UpdateMagnetTime(secondsLeft);
			}
		}
		cooldownRoutine = null;
		StopMagnetCooldown();
	}
}
