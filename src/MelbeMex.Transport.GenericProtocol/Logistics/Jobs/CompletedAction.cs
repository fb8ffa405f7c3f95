/*
 * Adds a start time, an end time and a distance to the inherited leg action fields, and writes
 * them as one block preceded by a version and a byte length. Encode builds the body in a scratch
 * stream first, because the length has to be written before the body it measures. Decode reads the
 * same header and the fields in the same order, then skips any declared bytes it did not read.
 */
using System;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// The base of every completed leg action: a leg action plus the start and end times and distance
    /// </summary>
    public class CompletedAction : LegAction, ICompetedAction
    {
        private DateTime _startTime;
        public DateTime StartTime { get { return _startTime; } set { _startTime = value; } }
        private DateTime _endTime;
        public DateTime EndTime { get { return _endTime; } set { _endTime = value; } }
        private int _distance;
        public int Distance { get { return _distance; } set { _distance = value; } }

        private int _versionNumber = 1;

        public override void Decode(byte[] data, ref int index)
        {
            // The version value is read only to move past it; nothing here depends on it.
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            _startTime = BaseLayer.ReadDateTime(data, ref index);
            _endTime = BaseLayer.ReadDateTime(data, ref index);
            _distance = BaseLayer.Read4ByteInteger(data, ref index);

            // A longer declared block is skipped past. For example, length 30 with 24 bytes read
            // moves index on by 6, so the next item is read from the right place.
            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream newStream = new MemoryStream())
            {
                base.Encode(newStream);

                BaseLayer.WriteDateTime(newStream, _startTime);
                BaseLayer.WriteDateTime(newStream, _endTime);
                BaseLayer.Write4ByteInteger(newStream, _distance);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
