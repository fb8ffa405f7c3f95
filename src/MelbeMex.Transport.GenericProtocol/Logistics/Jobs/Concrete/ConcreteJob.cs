/*
 * Reads and writes a concrete job, which appends a 2-byte on-site time to the record that Job
 * encodes. Encode nests the base record and the time in a scratch stream, then writes a version
 * value, the length and the bytes. Decode reads them back in that order.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Concrete
{
    public class ConcreteJob : Job
    {
        public ConcreteJob()
        {
            JobType = JobTypes.Concrete;
            // Set at construction, before any decoding, so it holds even when no data has been
            // read.
            CompleteJobWhenAllLegsAreComplete = true;
        }

        int _onSiteTime;
        public int OnSiteTime
        {
            get { return _onSiteTime; }
            set { _onSiteTime = value; }
        }
        
        int _versionNumber = 1;
        public override void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            base.Decode(data, ref index);

            // Read as 2 bytes, so OnSiteTime only round-trips values that fit in that width.
            _onSiteTime = BaseLayer.Read2ByteInteger(data, ref index);

            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);
        }

        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                base.Encode(tempStream);

                BaseLayer.Write2ByteInteger(tempStream, _onSiteTime);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }
    }
}
