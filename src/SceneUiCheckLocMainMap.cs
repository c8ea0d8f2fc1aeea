/// <summary>
/// Scene script whose save, load, init, open and update hooks are all empty.
/// </summary>
public class SceneUiCheckLocMainMap : TSceneCode
{
	protected override void OnSerialize(int version, QnBinaryWriter writer)
	{
	}

	protected override void OnDeserialize(int version, QnBinaryReader reader)
	{
	}

	protected override void OnInit()
	{
	}

	protected override void OnOpen()
	{
	}

	protected override void OnUpdate()
	{
	}
}
