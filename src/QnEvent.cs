using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer events of an element. Unless input is disabled or a tutorial step names another
/// element, a pointer up runs PointerUpAction when one is set, otherwise the scene script gets
/// On&lt;Name&gt;Pointer&lt;Down|Up|Drag|Tap&gt;, the name being the GameObject's in PascalCase without
/// a trailing "_&lt;number&gt;", which is passed as an int (help_button -> OnHelpButtonPointerUp,
/// case_07 -> OnCasePointerUp(7)). A tap is a pointer up without a drag since the pointer down.
/// </summary>
public class QnEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerEnterHandler
{
	protected QnElement _element;

	public Action PointerUpAction;

	private bool _disabled;

	private bool _completed;

	private bool _dragged;

	protected void Awake()
	{
		_element = GetComponent<QnElement>();
	}

	public void Enable()
	{
		_disabled = false;
	}

	public void Disable()
	{
		_disabled = true;
	}

	public void Complete()
	{
		_completed = true;
	}

	#region Hooks for derived events

	public virtual void PointerUp(PointerEventData e)
	{
	}

	public virtual void PointerEnter()
	{
	}

	#endregion

	#region EventSystems handlers

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!Allowed())
		{
			return;
		}
		_dragged = false;
		Dispatch("Down");
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!Allowed())
		{
			return;
		}
		PointerUp(eventData);
		if (PointerUpAction != null)
		{
			PointerUpAction();
			return;
		}
		Dispatch("Up");
		if (!_dragged)
		{
			Dispatch("Tap");
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!Allowed())
		{
			return;
		}
		_dragged = true;
		Dispatch("Drag");
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!Allowed())
		{
			return;
		}
		PointerEnter();
	}

	#endregion

	private bool Allowed()
	{
		if (_disabled || _completed || !isActiveAndEnabled)
		{
			return false;
		}
		if (TGlobalSingleton<QnGame>.Instance.disabledInput)
		{
			return false;
		}
		QnGlobals globals = TGlobalSingleton<QnGlobals>.Instance;
		return string.IsNullOrEmpty(globals.tutorialEvent) || SameName(globals.tutorialEvent, gameObject.name);
	}

	private void Dispatch(string pointerEvent)
	{
		MonoBehaviour sceneScript = TGlobalSingleton<QnGame>.Instance.CurrentSceneScript;
		if (sceneScript == null)
		{
			return;
		}
		int number;
		string message = MessageName(gameObject.name, pointerEvent, out number);
		if (number >= 0)
		{
			sceneScript.SendMessage(message, number, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			sceneScript.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// "case_07" with "Up" gives "OnCasePointerUp" and number 7; number is -1 when the name has no
	/// trailing "_&lt;number&gt;".
	/// </summary>
	private static string MessageName(string objectName, string pointerEvent, out int number)
	{
		number = -1;
		string[] parts = objectName.Split('_');
		int count = parts.Length;
		int parsed;
		if (count > 1 && int.TryParse(parts[count - 1], NumberStyles.None, CultureInfo.InvariantCulture, out parsed))
		{
			number = parsed;
			count--;
		}
		return "On" + PascalCase(parts, count) + "Pointer" + pointerEvent;
	}

	private static bool SameName(string a, string b)
	{
		string[] partsA = a.Split('_');
		string[] partsB = b.Split('_');
		return PascalCase(partsA, partsA.Length) == PascalCase(partsB, partsB.Length);
	}

	private static string PascalCase(string[] parts, int count)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < count; i++)
		{
			string part = parts[i];
			bool first = true;
			for (int j = 0; j < part.Length; j++)
			{
				char c = part[j];
				if (!char.IsLetterOrDigit(c))
				{
					continue;
				}
				builder.Append(first ? char.ToUpperInvariant(c) : c);
				first = false;
			}
		}
		return builder.ToString();
	}
}
