/*
 * Holds one answer, a question id and its text. It is written as a block of version, body length,
 * a 4-byte question id, and a string passed the 64-byte limit. Encode measures the body in a
 * scratch stream before writing the header. Decode reads in the same order and skips leftover
 * declared bytes, so a longer block still leaves index at its end.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Lists
{
    public class Answer
    {
        private int _questionId;
        public int QuestionId { get { return _questionId; } set { _questionId = value; } }
        private string _text;
        public string Text { get { return _text; } set { _text = value; } }

        private int _versionNumber = 1;
        public Answer()
        {
            // Text starts empty rather than null.
            _text = string.Empty;
        }

        public void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            _questionId = BaseLayer.Read4ByteInteger(data, ref index);
            _text = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);

            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public void Encode(MemoryStream stream)
        {
            using (MemoryStream newStream = new MemoryStream())
            {
                BaseLayer.Write4ByteInteger(newStream, _questionId);
                BaseLayer.WriteString(newStream, _text, BaseLayer.MaxStringBytes64Bytes);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
