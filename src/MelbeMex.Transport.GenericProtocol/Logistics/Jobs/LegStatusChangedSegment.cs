/*
 * Carries a leg's new status for a dispatched job as a segment whose data is 9 bytes: a 4-byte
 * dispatch id, a 4-byte leg id and a 1-byte status. GetBytes builds that data and passes it to the
 * base segment. The constructor that wraps an existing segment and Decode both fill the fields
 * from Data through DecodeData.
 */
using System;
using System.Linq;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class LegStatusChangedSegment : SegmentLayer
    {
        private int _jobDispatchId;
        public int JobDispatchId { get { return _jobDispatchId; } set { _jobDispatchId = value; } }
        private int _legId;
        public int LegId { get { return _legId; } set { _legId = value; } }
        private LegStatus _legStatus;
        public LegStatus Status { get { return _legStatus; } set { _legStatus = value; } }

        public LegStatusChangedSegment()
        {
            Version = LogisticsGlobals.ProtocolVersion;
            Type = LogisticsSegmentTypes.LegStatusChanged;
        }

        public LegStatusChangedSegment(SegmentLayer segment)
        {
            // Building from a segment of another type throws, and the incoming Version is kept
            // rather than the current protocol version.
            if (segment.Type != LogisticsSegmentTypes.LegStatusChanged) throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.LegStatusChanged, segment.Type));
            Version = segment.Version;
            Type = LogisticsSegmentTypes.LegStatusChanged;
            Data = segment.Data;
            DecodeData();
        }

        public override byte[] GetBytes()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                BaseLayer.Write4ByteInteger(stream, _jobDispatchId);
                BaseLayer.Write4ByteInteger(stream, _legId);
                // Only the low byte of the status is written, so LegStatus values must fit in one
                // byte to survive the round trip.
                stream.WriteByte((byte)_legStatus);

                // Data is replaced on every call, so it reflects the current field values when
                // base.GetBytes runs.
                Data = stream.ToArray();
                stream.Close();

                return base.GetBytes();
            }
        }

        public override int Decode(byte[] payload)
        {
            // DecodeData reads from Data, so it runs only after base.Decode has processed the
            // payload.
            int result = base.Decode(payload);
            DecodeData();
            return result;
        }

        private void DecodeData()
        {
            int index = 0;
            _jobDispatchId = BaseLayer.Read4ByteInteger(Data, ref index);
            _legId = BaseLayer.Read4ByteInteger(Data, ref index);
            _legStatus = (LegStatus)Data[index++];
        }
    }
}
