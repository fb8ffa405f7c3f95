/*
 * Adds an auto-complete flag to the Job base fields for trailer jobs. It converts the job to and
 * from a versioned, length-prefixed body holding the base fields followed by one bool.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Trailer
{
    public class TrailerJob : Job
    {
        private bool _autoComplete;
        public bool AutoComplete { get { return _autoComplete; } set { _autoComplete = value; CompleteJobWhenAllLegsAreComplete = _autoComplete; } }

        private int _versionNumber = 1;
        public TrailerJob()
        {
            JobType = JobTypes.Trailer;
            // Matches the false default of _autoComplete, so the flag and its inherited
            // counterpart start out in step.
            CompleteJobWhenAllLegsAreComplete = false;
        }

        public override void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            // Set through the property so CompleteJobWhenAllLegsAreComplete follows the decoded
            // value after base.Decode has run.
            AutoComplete = BaseLayer.ReadBool(data, ref index);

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

                BaseLayer.WriteBool(newStream, _autoComplete);
                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
