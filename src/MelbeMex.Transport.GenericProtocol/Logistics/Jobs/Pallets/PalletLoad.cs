/*
 * Holds one pallet line, a description and a quantity, and encodes it as a versioned block. The
 * block is the version, the body length, the description string passed the 64-byte limit, and then
 * a 4-byte quantity. The body goes into a scratch stream first so that its length can be written
 * ahead of it. Decode reads the header and both fields in that order and skips any declared bytes
 * beyond them.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletLoad
    {
        private string _description;
        public string Description { get { return _description; } set { _description = value; } }
        private int _quantity;
        public int Quantity { get { return _quantity; } set { _quantity = value; } }

        private int _versionNumber = 1;
        public PalletLoad()
        {
            // A new load starts with an empty description instead of null.
            _description = string.Empty;
        }

        public void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            _description = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            _quantity = BaseLayer.Read4ByteInteger(data, ref index);

            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public void Encode(MemoryStream stream)
        {
            using (MemoryStream newStream = new MemoryStream())
            {
                BaseLayer.WriteString(newStream, _description, BaseLayer.MaxStringBytes64Bytes);
                BaseLayer.Write4ByteInteger(newStream, _quantity);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
