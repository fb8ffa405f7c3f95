/*
 * Adds a 4-byte trailer id to the LegAction base fields and converts it to and from a versioned,
 * length-prefixed body holding the base fields then the id; UpdateLegActionSegment uses it for the
 * add and drop trailer types.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Trailer
{
    public class TrailerLegAction : LegAction
    {
        private int _trailerId;
        public int TrailerId { get { return _trailerId; } set { _trailerId = value; } }

        // This is used to version this segment layer
        private int _versionNumber = 1;
        public TrailerLegAction() { }

        public override void Decode(byte[] data, ref int index)
        {
            // The version is discarded because version 1 has no optional fields to select.
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            _trailerId = BaseLayer.Read4ByteInteger(data, ref index);

            // Any bytes after the id that the length still covers are skipped, so index lands at
            // the next field of the enclosing data.
            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public override void Encode(System.IO.MemoryStream stream)
        {
            using (System.IO.MemoryStream newStream = new System.IO.MemoryStream())
            {
                base.Encode(newStream);

                BaseLayer.Write4ByteInteger(newStream, _trailerId);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
