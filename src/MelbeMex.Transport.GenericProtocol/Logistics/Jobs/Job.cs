/*
 * Reads and writes the shared job fields, the job type and the complete-when-all-legs-complete
 * flag, as a block led by a version number and the body's byte length. Encode fills a scratch
 * stream first so that the length, which precedes the body, is known. Decode reads the fields in
 * the same order and skips whatever declared bytes remain.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// The base of every job
    /// </summary>
    public class Job : IPacketEncode
    {
        private JobTypes _jobType;
        public JobTypes JobType { get { return _jobType; } set { _jobType = value; } }
        private bool _completeJobWhenAllLegsAreComplete;
        public bool CompleteJobWhenAllLegsAreComplete { get { return _completeJobWhenAllLegsAreComplete; } set { _completeJobWhenAllLegsAreComplete = value; } }

        private int _versionNumber = 1;

        public virtual void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            // The job type is one raw byte cast to JobTypes with no range check, so a byte such as
            // 9 yields a JobTypes value with no named member.
            _jobType = (JobTypes)data[index++];
            _completeJobWhenAllLegsAreComplete = BaseLayer.ReadBool(data, ref index);

            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public virtual void Encode(MemoryStream stream)
        {
            using (MemoryStream newStream = new MemoryStream())
            {
                newStream.WriteByte((byte)_jobType);
                BaseLayer.WriteBool(newStream, _completeJobWhenAllLegsAreComplete);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
