/*
 * Carries a zone token and a list token as two 4-byte integers, zone first. No version or length
 * goes ahead of them, so unlike the other blocks this one cannot be skipped or extended. Decode
 * reads the two values in the order Encode writes them.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Lists
{
    /// <summary>
    /// A list token with its zone: 0, 0 is the default list, -1, -1 is none
    /// </summary>
    public class ListId
    {
        private int _zoneToken;
        public int ZoneToken { get { return _zoneToken; } set { _zoneToken = value; } }
        private int _listToken;
        public int ListToken { get { return _listToken; } set { _listToken = value; } }

        /// <summary>
        /// The parameterless constructor leaves both tokens at 0.
        /// </summary>
        public ListId()
        {
        }

        public ListId(int zoneToken, int listToken)
        {
            _zoneToken = zoneToken;
            _listToken = listToken;
        }

        public void Decode(byte[] data, ref int index)
        {
            _zoneToken = BaseLayer.Read4ByteInteger(data, ref index);
            _listToken = BaseLayer.Read4ByteInteger(data, ref index);
        }

        public void Encode(MemoryStream stream)
        {
            BaseLayer.Write4ByteInteger(stream, _zoneToken);
            BaseLayer.Write4ByteInteger(stream, _listToken);
        }
    }
}
