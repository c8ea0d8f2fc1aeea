using System.IO;
using System.Text;

/// <summary>
/// Reads back what QnBinaryWriter wrote: ints, bools and strings, in the order they were written.
/// </summary>
public class QnBinaryReader
{
	private MemoryStream _stream;
	private BinaryReader _reader;

	public QnBinaryReader(MemoryStream stream, byte[] buffer)
	{
		_stream = stream;
		_reader = new BinaryReader(stream, Encoding.UTF8);
	}

	public int ReadInt()
	{
		return _reader.ReadInt32();
	}

	public bool ReadBool()
	{
		return _reader.ReadBoolean();
	}

	public string ReadString()
	{
		return _reader.ReadString();
	}

	public void SetPosition(int position)
	{
		_stream.Position = position;
	}

	public void Close()
	{
		_reader.Close();
	}
}
