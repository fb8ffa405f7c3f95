/*
 * Holds a list of answers and encodes it as one versioned block. Its body is a 2-byte count
 * followed by each Answer's own versioned block. The outer length covers all the nested blocks, so
 * Decode can still skip to the end after reading every answer. Decode clears the list first, so
 * decoding into a used object replaces its answers instead of adding to them.
 */
using System.Collections.Generic;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Lists
{
    public class AnsweredQuestions
    {
        private List<Answer> _answers;
        public List<Answer> Answers { get { return _answers; } set { _answers = value; } }

        private int _versionNumber = 1;
        public AnsweredQuestions()
        {
            _answers = new List<Answer>();
        }

        public void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            // With two answers, the body is the count 2 followed by two Answer blocks, each
            // carrying its own version and length.
            int count = BaseLayer.Read2ByteInteger(data, ref index);
            _answers.Clear();
            for (int x = 0; x < count; x++)
            {
                Answer answer = new Answer();
                answer.Decode(data, ref index);
                _answers.Add(answer);
            }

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
                BaseLayer.Write2ByteInteger(newStream, _answers.Count);
                foreach (Answer answer in _answers)
                {
                    answer.Encode(newStream);
                }

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
