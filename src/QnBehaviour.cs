using UnityEngine;

/// <summary>
/// Base of the game's scripts: quick access to the game, the HUD and the audio, and the save hooks.
/// Serialize and Deserialize write and read nothing here; subclasses add their own state.
/// </summary>
public class QnBehaviour : MonoBehaviour, QnSerializable
{
	protected QnGame game
	{
		get
		{
			return TGlobalSingleton<QnGame>.Instance;
		}
	}

	protected QnHudController hud
	{
		get
		{
			return TPlainSingleton<QnHudController>.Instance;
		}
	}

	protected QnAudio audioSystem
	{
		get
		{
			return TGlobalSingleton<QnAudio>.Instance;
		}
	}

	public virtual void Serialize(int version, QnBinaryWriter writer)
	{
	}

	public virtual void Deserialize(int version, QnBinaryReader reader)
	{
	}

	protected virtual void OnSerialize(int version, QnBinaryWriter writer)
	{
	}

	protected virtual void OnDeserialize(int version, QnBinaryReader reader)
	{
	}
}
