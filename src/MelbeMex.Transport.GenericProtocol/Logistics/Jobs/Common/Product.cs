/*
 * Holds a named product with a quantity and reads and writes it as a record made of a version
 * number, the body's byte length, then the body. Because the length comes before the body, Decode
 * can step over body bytes it does not read.
 */
using System;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Common
{
    public class Product
    {
        private string _name;
        public string Name { get { return _name; } set { _name = value; } }
        private float _quantity;
        public float Quantity { get { return _quantity; } set { _quantity = value; } }

        private int _versionNumber = 1;
        public Product()
        {
            _name = string.Empty;
        }

        public void Decode(byte[] data, ref int index)
        {
            // The version is read only to move past it, and its value is not used.
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            _name = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            // the quantity is sent in hundredths
            _quantity = (float)BaseLayer.Read4ByteInteger(data, ref index) / 100;

            int bytesRead = index - startIdx;
            // Any body bytes beyond the name and quantity are skipped, so index ends at the next
            // record.
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public void Encode(MemoryStream stream)
        {
            // The body is built first so that its length is known before the header is written.
            using (MemoryStream newStream = new MemoryStream())
            {
                BaseLayer.WriteString(newStream, _name, BaseLayer.MaxStringBytes64Bytes);
                // Quantity goes out as whole hundredths. For example, 100 × 1.17f is about
                // 116.99999, and Math.Round brings it to 117.
                BaseLayer.Write4ByteInteger(newStream, (int)Math.Round(100 * _quantity));

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
