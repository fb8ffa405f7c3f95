/*
 * Reads and writes the shared leg fields, the leg type and the complete-when-all-actions-complete
 * flag, inside a block that starts with a version number and the body length. Encode must build
 * the body in a scratch stream before it can write that length. Decode follows the same field
 * order and then steps over any declared bytes it did not consume.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// The base of every leg
    /// </summary>
    public class Leg : IPacketEncode
    {
        private LegTypes _legType;
        public LegTypes LegType { get { return _legType; } set { _legType = value; } }
        private bool _completeLegWhenAllActionsAreComplete;
        public bool CompleteLegWhenAllActionsAreComplete { get { return _completeLegWhenAllActionsAreComplete; } set { _completeLegWhenAllActionsAreComplete = value; } }

        private int _versionNumber = 1;

        public virtual void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            _legType = (LegTypes)data[index++];
            _completeLegWhenAllActionsAreComplete = BaseLayer.ReadBool(data, ref index);

            // A declared length of 5 with 2 bytes read moves index forward by 3. If fewer bytes
            // were declared than read, index stays where reading stopped.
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
                newStream.WriteByte((byte)_legType);
                BaseLayer.WriteBool(newStream, _completeLegWhenAllActionsAreComplete);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
