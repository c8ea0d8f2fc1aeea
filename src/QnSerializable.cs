/// <summary>
/// Something whose state a QnSaveState writes. Each implementer's own Deserialize reads back
/// exactly what Serialize wrote, in the same order.
/// </summary>
public interface QnSerializable
{
	void Serialize(int version, QnBinaryWriter writer);
}
