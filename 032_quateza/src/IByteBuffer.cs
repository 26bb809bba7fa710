/// <summary>
/// A digest that collects bytes through Write and gives the hash through ToArray, or hashes one
/// array at once through Transform. GetLength gives the hash size in bytes.
/// </summary>
internal interface IByteBuffer
{
  void Write(byte[] objByteArray, int offset, int length);

  byte[] ToArray();

  int GetLength();

  byte[] Transform(byte[] objByteArray);
}
