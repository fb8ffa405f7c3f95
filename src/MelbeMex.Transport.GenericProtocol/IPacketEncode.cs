/*
 * Shared contract for types that read themselves from a byte array at a moving index and write
 * themselves to a stream.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol
{
    public interface IPacketEncode
    {
        void Decode(byte[] data, ref int index);
        void Encode(MemoryStream stream);
    }
}
