/*
 * Sends four ids together as a segment: job dispatch, leg, original leg action and leg action. Its
 * data is four 4-byte integers, 16 bytes in that order. GetBytes packs them into Data before
 * handing off to the base segment. DecodeData unpacks them in the same order, both for the
 * constructor that wraps an existing segment and for Decode.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class SendCreatedLegActionIdSegment : SegmentLayer
    {
        private int _jobDispatchId;
        public int JobDispatchId { get { return _jobDispatchId; } set { _jobDispatchId = value; } }

        private int _legId;
        public int LegId { get { return _legId; } set { _legId = value; } }

        private int _originalLegActionId;
        public int OriginalLegActionId { get { return _originalLegActionId; } set { _originalLegActionId = value; } }

        private int _legActionId;
        public int LegActionId { get { return _legActionId; } set { _legActionId = value; } }

        public SendCreatedLegActionIdSegment()
        {
            Version = LogisticsGlobals.ProtocolVersion;
            Type = LogisticsSegmentTypes.SendCreatedLegActionId;
        }

        public SendCreatedLegActionIdSegment(SegmentLayer segment)
        {
            // Only a segment already typed SendCreatedLegActionId is accepted; any other type
            // throws before its data is read, and the source segment's Version is kept.
            if (segment.Type != LogisticsSegmentTypes.SendCreatedLegActionId) throw new System.Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.SendCreatedLegActionId, segment.Type));
            Version = segment.Version;
            Type = LogisticsSegmentTypes.SendCreatedLegActionId;
            Data = segment.Data;
            DecodeData();
        }

        public override byte[] GetBytes()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                // The write order here and the read order in DecodeData must stay identical, since
                // the data carries no field tags and each value is located only by its offset.
                BaseLayer.Write4ByteInteger(stream, _jobDispatchId);
                BaseLayer.Write4ByteInteger(stream, _legId);
                BaseLayer.Write4ByteInteger(stream, _originalLegActionId);
                BaseLayer.Write4ByteInteger(stream, _legActionId);

                Data = stream.ToArray();
                stream.Close();

                return base.GetBytes();
            }
        }

        public override int Decode(byte[] payload)
        {
            // Base decoding comes first because DecodeData reads Data, which has to be in place by
            // then.
            int result = base.Decode(payload);
            DecodeData();
            return result;
        }

        private void DecodeData()
        {
            int index = 0;
            _jobDispatchId = BaseLayer.Read4ByteInteger(Data, ref index);
            _legId = BaseLayer.Read4ByteInteger(Data, ref index);
            _originalLegActionId = BaseLayer.Read4ByteInteger(Data, ref index);
            _legActionId = BaseLayer.Read4ByteInteger(Data, ref index);
        }
    }
}
