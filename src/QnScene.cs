using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One registered scene: its elements and its save state. The save holds the version, the element
/// count, each element's name followed by its own state, then a flag and the scene script's state.
/// </summary>
public class QnScene : QnSerializable
{
	public string name;
	public QnSaveState saveState;
	public Action _SceneClosingCallback;

	private List<QnElement> _elements = new List<QnElement>();

	public QnScene(string sceneName)
	{
		name = sceneName;
		saveState = new QnSaveState(sceneName, this);
	}

	/// <summary>
	/// Keeps the scene script's own list, so elements it adds or removes later are saved too.
	/// </summary>
	public void SetSceneElements(List<QnElement> elements)
	{
		_elements = elements;
	}

	/// <summary>
	/// Runs the closing handlers, skipping (and dropping) those of destroyed scene scripts.
	/// </summary>
	public void Close()
	{
		if (_SceneClosingCallback == null)
		{
			return;
		}
		foreach (Delegate handler in _SceneClosingCallback.GetInvocationList())
		{
			UnityEngine.Object target = handler.Target as UnityEngine.Object;
			if (handler.Target is UnityEngine.Object && target == null)
			{
				_SceneClosingCallback -= (Action)handler;
				continue;
			}
			((Action)handler)();
		}
	}

	public void Serialize(int version, QnBinaryWriter writer)
	{
		List<QnElement> live = new List<QnElement>();
		for (int i = 0; i < _elements.Count; i++)
		{
			if (_elements[i] != null)
			{
				live.Add(_elements[i]);
			}
		}

		writer.WriteInt(live.Count);
		for (int i = 0; i < live.Count; i++)
		{
			writer.WriteString(live[i].name);
			live[i].Serialize(version, writer);
		}

		TSceneCode script = FindScript(name);
		writer.WriteBool(script != null);
		if (script != null)
		{
			script.Serialize(version, writer);
		}
	}

	public void Deserialize(int version, QnBinaryReader reader)
	{
		// QnSaveState rewinds scenes to the start, so the version comes first.
		int savedVersion = reader.ReadInt();

		int count = reader.ReadInt();
		for (int i = 0; i < count; i++)
		{
			string elementName = reader.ReadString();
			QnElement element = FindElement(elementName);
			if (element == null)
			{
				// An element's state has no length, so nothing after an unknown one can be read.
				Debug.LogWarning("Saved element " + elementName + " not found in scene " + name + ", the rest of the save is skipped");
				return;
			}
			element.Deserialize(savedVersion, reader);
		}

		if (reader.ReadBool())
		{
			TSceneCode script = FindScript(name);
			if (script != null)
			{
				script.Deserialize(savedVersion, reader);
			}
		}
	}

	private QnElement FindElement(string elementName)
	{
		for (int i = 0; i < _elements.Count; i++)
		{
			if (_elements[i] != null && _elements[i].name == elementName)
			{
				return _elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The live scene script of the named scene; when none belongs to it by name but this is the
	/// active scene, the first live one.
	/// </summary>
	public static TSceneCode FindScript(string sceneName)
	{
		TSceneCode[] scripts = UnityEngine.Object.FindObjectsOfType<TSceneCode>();
		TSceneCode first = null;
		for (int i = 0; i < scripts.Length; i++)
		{
			if (scripts[i].gameObject.scene.name == sceneName)
			{
				return scripts[i];
			}
			if (first == null)
			{
				first = scripts[i];
			}
		}
		if (sceneName == QnUtil.GetActiveSceneName())
		{
			return first;
		}
		return null;
	}
}
