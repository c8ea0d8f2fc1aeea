using System.IO;
using System.Text;

/// <summary>
/// Writes ints, bools and strings of one save into a stream. QnBinaryReader reads them back.
/// </summary>
public class QnBinaryWriter
{
	private BinaryWriter _writer;

	public QnBinaryWriter(MemoryStream stream, string fileName)
	{
		_writer = new BinaryWriter(stream, Encoding.UTF8);
	}

	public void WriteInt(int value)
	{
		_writer.Write(value);
	}

	public void WriteBool(bool value)
	{
		_writer.Write(value);
	}

	// A null string is written as an empty one.
	public void WriteString(string value)
	{
		_writer.Write(value ?? string.Empty);
	}

	public void Close()
	{
		_writer.Close();
	}
}
