using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Small helpers: scene name, sprite sizing, HUD/world position conversions, shuffling and time
/// text. The HUD canvas and the world share the main camera, so canvas positions are screen points.
/// </summary>
public static class QnUtil
{
	public static string GetActiveSceneName()
	{
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// Sizes the image so its sprite's larger side is <paramref name="size"/>, keeping the aspect.
	/// </summary>
	public static void SetImageSpriteSize(ref Image image, float size)
	{
		if (image == null || image.sprite == null)
		{
			return;
		}
		float width = image.sprite.rect.width;
		float height = image.sprite.rect.height;
		float larger = Mathf.Max(width, height);
		if (larger <= 0.0f)
		{
			return;
		}
		image.rectTransform.sizeDelta = new Vector2(width / larger * size, height / larger * size);
	}

	public static Vector3 CalculatePositionFromTransformToRectTransform(Canvas canvas, Vector3 worldPosition, Camera camera)
	{
		Vector3 screenPoint = camera.WorldToScreenPoint(worldPosition);
		screenPoint.z = 0.0f;
		return screenPoint;
	}

	public static Vector3 CalculatePositionFromRectTransformToTransform(Canvas canvas, Vector3 rectPosition, Camera camera)
	{
		Vector3 worldPoint = camera.ScreenToWorldPoint(rectPosition);
		worldPoint.z = 0.0f;
		return worldPoint;
	}

	public static Vector3 CalculatePositionFromMouseToRectTransform(Canvas canvas, Camera camera)
	{
		Vector3 mouse = Input.mousePosition;
		mouse.z = 0.0f;
		return mouse;
	}

	/// <summary>
	/// Shuffles the list in place and returns it.
	/// </summary>
	public static List<T> Reshuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
		return list;
	}

	/// <summary>
	/// Shuffles the letters of each word. A word with two or more different letters never comes
	/// back unchanged.
	/// </summary>
	public static string ScrambleHoItemName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return name;
		}
		string[] words = name.Split(' ');
		for (int w = 0; w < words.Length; w++)
		{
			words[w] = ScrambleWord(words[w]);
		}
		return string.Join(" ", words);
	}

	private static string ScrambleWord(string word)
	{
		char[] letters = word.ToCharArray();
		for (int i = letters.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			char temp = letters[i];
			letters[i] = letters[j];
			letters[j] = temp;
		}
		string scrambled = new string(letters);
		if (scrambled == word)
		{
			// Same text again: swap the first letter with the first one that differs from it.
			for (int i = 1; i < letters.Length; i++)
			{
				if (letters[i] != letters[0])
				{
					char temp = letters[0];
					letters[0] = letters[i];
					letters[i] = temp;
					break;
				}
			}
			scrambled = new string(letters);
		}
		return scrambled;
	}

	public static int SecondsToWeeks(int seconds)
	{
		return seconds / 604800;
	}

	public static int SecondsToDays(int seconds)
	{
		return seconds / 86400;
	}

	/// <summary>
	/// "hh:mm:ss", e.g. 3725 gives "01:02:05".
	/// </summary>
	public static string SecondsToTimeString(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return (seconds / 3600).ToString("D2") + ":" + (seconds % 3600 / 60).ToString("D2") + ":" + (seconds % 60).ToString("D2");
	}
}
