/// <summary>
/// Something whose state a QnSaveState writes and reads back. Deserialize must read exactly what
/// Serialize wrote, in the same order.
/// </summary>
public interface QnSerializable
{
	void Serialize(int version, QnBinaryWriter writer);

	void Deserialize(int version, QnBinaryReader reader);
}
