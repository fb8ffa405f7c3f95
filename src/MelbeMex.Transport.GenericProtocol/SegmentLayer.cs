/*
 * Frames a segment as a type, a version and a data length, each written by WriteMoreFlag, followed
 * by the raw data bytes. Decode reads the same three values in the same order and copies out
 * exactly length bytes.
 */
using System;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol
{
    /// <summary>
    /// The outer layer of every segment: its type, version and data
    /// </summary>
    public class SegmentLayer
    {
        private int _version;
        public int Version { get { return _version; } set { _version = value; } }
        private int _type;
        public int Type { get { return _type; } set { _type = value; } }
        /// <summary>
        /// Starts empty, so a fresh layer encodes a zero length and no data. Data must not be set
        /// to null, because GetBytes reads its Length.
        /// </summary>
        private byte[] _data = new byte[0];
        public byte[] Data { get { return _data; } set { _data = value; } }

        public virtual byte[] GetBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BaseLayer.WriteMoreFlag(stream, _type);
                BaseLayer.WriteMoreFlag(stream, _version);
                BaseLayer.WriteMoreFlag(stream, _data.Length);
                stream.Write(_data, 0, _data.Length);
                return stream.ToArray();
            }
        }

        public virtual int Decode(byte[] payload)
        {
            int index = 0;
            _type = BaseLayer.ReadMoreFlag(payload, ref index);
            _version = BaseLayer.ReadMoreFlag(payload, ref index);
            int length = BaseLayer.ReadMoreFlag(payload, ref index);
            _data = new byte[length];
            // Array.Copy throws ArgumentException if the payload holds fewer than length bytes
            // after the header; bytes past the data are ignored.
            Array.Copy(payload, index, _data, 0, length);
            index += length;
            // Reading started at 0, so the result is the number of payload bytes this segment
            // used.
            return index;
        }
    }
}
