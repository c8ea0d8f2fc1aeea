using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Wraps a scene or HUD object: visibility and alpha, fades, numbered animations, scale and move
/// tweens, collider state, localised text and its state in scene saves. The typed parts are
/// taken from the element's own GameObject when they are not set.
/// </summary>
public class QnElement : QnBehaviour
{
	public Image _image;

	public SpriteRenderer _spriteRenderer;

	public TextMeshPro _textMeshPro;

	public TextMeshProUGUI _textMeshProUgui;

	public Material _material;

	public QnEvent _event;

	public QnCase _qnCase;

	public QnObjective _qnObjective;

	public QnShopItem _qnShopItem;

	public QnHoScoreInfo _qnHoScoreInfo;

	public QnLocationInfo _qnLocationInfo;

	public QnFingerFollow _qnFingerFollow;

	public string customTextKey = "";

	private Animator _animator;

	private Animation _animation;

	private bool _initialized;

	private float _alpha = 1f;

	private Coroutine _fadeRoutine;

	private Coroutine _scaleRoutine;

	private Coroutine _moveRoutine;

	private Coroutine _wobbleRoutine;

	private Vector3 _wobbleScale;

	protected void Awake()
	{
		Init();
	}

	protected void Start()
	{
		// Parts added after Awake (a host building the object) are picked up here.
		FindParts();
	}

	private void Init()
	{
		FindParts();
		if (!_initialized)
		{
			_initialized = true;
			_alpha = ReadAlpha();
		}
	}

	private void FindParts()
	{
		if (_image == null)
		{
			_image = GetComponent<Image>();
		}
		if (_spriteRenderer == null)
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}
		if (_textMeshPro == null)
		{
			_textMeshPro = GetComponent<TextMeshPro>();
		}
		if (_textMeshProUgui == null)
		{
			_textMeshProUgui = GetComponent<TextMeshProUGUI>();
		}
		if (_event == null)
		{
			_event = GetComponent<QnEvent>();
		}
		if (_qnCase == null)
		{
			_qnCase = GetComponent<QnCase>();
		}
		if (_qnObjective == null)
		{
			_qnObjective = GetComponent<QnObjective>();
		}
		if (_qnShopItem == null)
		{
			_qnShopItem = GetComponent<QnShopItem>();
		}
		if (_qnHoScoreInfo == null)
		{
			_qnHoScoreInfo = GetComponent<QnHoScoreInfo>();
		}
		if (_qnLocationInfo == null)
		{
			_qnLocationInfo = GetComponent<QnLocationInfo>();
		}
		if (_qnFingerFollow == null)
		{
			_qnFingerFollow = GetComponent<QnFingerFollow>();
		}
		if (_animator == null)
		{
			_animator = GetComponent<Animator>();
		}
		if (_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		if (_material == null)
		{
			if (_image != null && _image.material != null)
			{
				_material = _image.material;
			}
			else
			{
				_material = new Material((Shader)null);
			}
		}
	}

	private float ReadAlpha()
	{
		if (_image != null)
		{
			return _image.color.a;
		}
		if (_spriteRenderer != null)
		{
			return _spriteRenderer.color.a;
		}
		if (_textMeshProUgui != null)
		{
			return _textMeshProUgui.color.a;
		}
		if (_textMeshPro != null)
		{
			return _textMeshPro.color.a;
		}
		return 1f;
	}

	#region Visibility

	public void Show(float alpha = 1f)
	{
		Init();
		StopFade();
		gameObject.SetActive(true);
		SetAlpha(alpha, false);
	}

	public void Hide(float time = 0f, bool deactivate = true)
	{
		Init();
		StopFade();
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			SetAlpha(0f, false);
			if (deactivate)
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			_fadeRoutine = StartCoroutine(FadeRoutine(_alpha, 0f, time, 0f, deactivate, false));
		}
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public bool IsVisible()
	{
		Init();
		return gameObject.activeInHierarchy && _alpha > 0f;
	}

	public float GetAlpha()
	{
		Init();
		return _alpha;
	}

	#endregion

	#region Fades

	// The int argument's meaning is not visible from the callers (always -1); it is not used.
	public void FadeIn(float time, float alpha, int arg2 = -1)
	{
		StartFadeIn(time, alpha, 0f, false);
	}

	public void FadeOut(float time, float alpha, int arg2 = -1, bool deactivate = true)
	{
		StartFadeOut(time, alpha, deactivate, false);
	}

	public void GroupFadeIn(float time, float alpha, float delay = 0f)
	{
		StartFadeIn(time, alpha, delay, true);
	}

	public void GroupFadeOut(float time, float alpha)
	{
		StartFadeOut(time, alpha, true, true);
	}

	public void StopFade()
	{
		if (_fadeRoutine != null)
		{
			StopCoroutine(_fadeRoutine);
			_fadeRoutine = null;
		}
	}

	private void StartFadeIn(float time, float alpha, float delay, bool group)
	{
		Init();
		StopFade();
		// An element that was not showing fades in from nothing.
		if (!gameObject.activeInHierarchy)
		{
			SetAlpha(0f, group);
		}
		gameObject.SetActive(true);
		if ((time <= 0f && delay <= 0f) || !gameObject.activeInHierarchy)
		{
			SetAlpha(alpha, group);
			return;
		}
		_fadeRoutine = StartCoroutine(FadeRoutine(_alpha, alpha, time, delay, false, group));
	}

	private void StartFadeOut(float time, float alpha, bool deactivate, bool group)
	{
		Init();
		StopFade();
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			SetAlpha(alpha, group);
			if (deactivate)
			{
				gameObject.SetActive(false);
			}
			return;
		}
		_fadeRoutine = StartCoroutine(FadeRoutine(_alpha, alpha, time, 0f, deactivate, group));
	}

	private IEnumerator FadeRoutine(float from, float to, float time, float delay, bool deactivate, bool group)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetAlpha(Mathf.Lerp(from, to, t / time), group);
			yield return null;
		}
		SetAlpha(to, group);
		_fadeRoutine = null;
		if (deactivate)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Applies the alpha to the element's own visual parts; a group also takes every visual part
	/// and element below it.
	/// </summary>
	private void SetAlpha(float alpha, bool group)
	{
		_alpha = alpha;
		ApplyAlpha(_image, alpha);
		ApplyAlpha(_spriteRenderer, alpha);
		ApplyAlpha(_textMeshPro, alpha);
		ApplyAlpha(_textMeshProUgui, alpha);
		if (!group)
		{
			return;
		}
		QnElement[] elements = GetComponentsInChildren<QnElement>(true);
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i] != this)
			{
				elements[i].Init();
				elements[i].SetAlpha(alpha, false);
			}
		}
		Image[] images = GetComponentsInChildren<Image>(true);
		for (int i = 0; i < images.Length; i++)
		{
			ApplyAlpha(images[i], alpha);
		}
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			ApplyAlpha(renderers[i], alpha);
		}
		TMP_Text[] texts = GetComponentsInChildren<TMP_Text>(true);
		for (int i = 0; i < texts.Length; i++)
		{
			ApplyAlpha(texts[i], alpha);
		}
	}

	private static void ApplyAlpha(Graphic graphic, float alpha)
	{
		if (graphic != null)
		{
			Color c = graphic.color;
			c.a = alpha;
			graphic.color = c;
		}
	}

	private static void ApplyAlpha(SpriteRenderer spriteRenderer, float alpha)
	{
		if (spriteRenderer != null)
		{
			Color c = spriteRenderer.color;
			c.a = alpha;
			spriteRenderer.color = c;
		}
	}

	#endregion

	#region Animations

	// Speed is not applied: the animator only plays states by name.
	public void Animate(int index, float speed = 1f)
	{
		PlayAnimation(AnimationName(index));
	}

	public void Animate(string animationName)
	{
		PlayAnimation(animationName);
	}

	// The extra arguments follow Animator.Play's layer and normalised time; states are played by
	// name only.
	public void AnimateFx(int index, float speed = 1f, float normalizedTime = float.NegativeInfinity, int layer = 0)
	{
		PlayAnimation(AnimationName(index));
	}

	public void AnimateFx(string animationName, float speed = 1f, float normalizedTime = float.NegativeInfinity, int layer = 0)
	{
		PlayAnimation(animationName);
	}

	private static string AnimationName(int index)
	{
		if (index < 10)
		{
			return "anim_0" + index;
		}
		return "anim_" + index;
	}

	private void PlayAnimation(string animationName)
	{
		Init();
		if (_animator != null)
		{
			_animator.Play(animationName);
		}
		if (_animation != null)
		{
			_animation.Play(animationName);
		}
	}

	/// <summary>
	/// Tweens the local scale to (scale, scale) keeping z, then calls onComplete. The flag drops the
	/// tween, not the object, once it is done (found HO items are scaled with it and still fly to
	/// their HUD slot); this tween is always dropped when done.
	/// </summary>
	public void AnimateScale(float time, float scale, bool destroyOnComplete = false, Action onComplete = null)
	{
		Init();
		if (_scaleRoutine != null)
		{
			StopCoroutine(_scaleRoutine);
			_scaleRoutine = null;
		}
		Vector3 target = new Vector3(scale, scale, transform.localScale.z);
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localScale = target;
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		_scaleRoutine = StartCoroutine(ScaleRoutine(transform.localScale, target, time, onComplete));
	}

	private IEnumerator ScaleRoutine(Vector3 from, Vector3 to, float time, Action onComplete)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(from, to, t / time);
			yield return null;
		}
		transform.localScale = to;
		_scaleRoutine = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	// The two flags' meaning is not visible from the only caller (both true); they are not used.
	public void AnimateMove(float time, Vector3 position, bool arg2, bool arg3)
	{
		Init();
		if (_moveRoutine != null)
		{
			StopCoroutine(_moveRoutine);
			_moveRoutine = null;
		}
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.position = position;
			return;
		}
		_moveRoutine = StartCoroutine(MoveRoutine(transform.position, position, time));
	}

	private IEnumerator MoveRoutine(Vector3 from, Vector3 to, float time)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, to, t / time);
			yield return null;
		}
		transform.position = to;
		_moveRoutine = null;
	}

	/// <summary>
	/// A short scale wobble: vibrato swings over time seconds, strength in twentieths of the
	/// scale, fading out and ending at the scale it started from.
	/// </summary>
	public void Wobble(float time, float vibrato, float strength)
	{
		Init();
		if (_wobbleRoutine != null)
		{
			StopCoroutine(_wobbleRoutine);
			transform.localScale = _wobbleScale;
			_wobbleRoutine = null;
		}
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			return;
		}
		_wobbleScale = transform.localScale;
		_wobbleRoutine = StartCoroutine(WobbleRoutine(time, vibrato, strength * 0.05f));
	}

	private IEnumerator WobbleRoutine(float time, float vibrato, float amplitude)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			float k = 1f + amplitude * (1f - t / time) * Mathf.Sin(2f * Mathf.PI * vibrato * t / time);
			transform.localScale = new Vector3(_wobbleScale.x * k, _wobbleScale.y * k, _wobbleScale.z);
			yield return null;
		}
		transform.localScale = _wobbleScale;
		_wobbleRoutine = null;
	}

	#endregion

	public void SetColider2DState(bool state)
	{
		Collider2D collider = GetComponent<Collider2D>();
		if (collider != null)
		{
			collider.enabled = state;
		}
	}

	public void UpdateLocalText()
	{
		Init();
		if (string.IsNullOrEmpty(customTextKey))
		{
			return;
		}
		string text = game.GetLocalText(customTextKey);
		if (_textMeshProUgui != null)
		{
			_textMeshProUgui.text = text;
		}
		if (_textMeshPro != null)
		{
			_textMeshPro.text = text;
		}
	}

	#region Save state

	/// <summary>
	/// The scene writes the element's name first; the element adds whether it is active and its
	/// alpha (in thousandths).
	/// </summary>
	public override void Serialize(int version, QnBinaryWriter writer)
	{
		Init();
		base.Serialize(version, writer);
		writer.WriteBool(gameObject.activeSelf);
		writer.WriteInt(Mathf.RoundToInt(_alpha * 1000f));
	}

	public override void Deserialize(int version, QnBinaryReader reader)
	{
		Init();
		base.Deserialize(version, reader);
		bool active = reader.ReadBool();
		float alpha = reader.ReadInt() / 1000f;
		StopFade();
		SetAlpha(alpha, false);
		gameObject.SetActive(active);
	}

	#endregion
}
