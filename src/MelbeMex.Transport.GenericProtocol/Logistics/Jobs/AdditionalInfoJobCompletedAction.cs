/*
 * Reads and writes the completed form of an additional-info action, which is a list of Answer
 * entries on top of CompletedJobAction's type and id. Encode puts the base record, a 2-byte answer
 * count and each answer into a scratch stream. It then writes a version value, the scratch length
 * and the bytes. Decode follows the same order and then skips any bytes left inside the declared
 * length.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class AdditionalInfoJobCompletedAction : CompletedJobAction
    {
        public AdditionalInfoJobCompletedAction()
        {
            _answers = new List<Answer>();
            JobActionType = JobActionTypes.AdditionalInfo;
        }

        /// <summary>
        /// Stores the caller's list instance itself, so later changes the caller makes to it show
        /// up in Answers and in what Encode writes.
        /// </summary>
        public AdditionalInfoJobCompletedAction(int actionId, List<Answer> answers)
            : base(JobActionTypes.AdditionalInfo, actionId)
        {
            this._answers = answers;
        }

        List<Answer> _answers;

        public List<Answer> Answers
        {
            get { return _answers; }
            set { _answers = value; }
        }

        int _versionNumber = 1;
        public override void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            base.Decode(data, ref index);


       
            int count = BaseLayer.Read2ByteInteger(data, ref index);
            // Cleared before the loop so that decoding into an existing object replaces its
            // answers instead of appending to them.
            this._answers.Clear();
            for (int i = 0; i < count; i++)
            {
                Answer item = new Answer();
                item.Decode(data, ref index);
                this._answers.Add(item);
            }
            // readLength counts the base record's own version and length header too, because
            // indexStart was taken before base.Decode ran.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);

        }


        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                base.Encode(tempStream);
                
                BaseLayer.Write2ByteInteger(tempStream,this._answers.Count);

                foreach (Answer answer in _answers)
                    answer.Encode(tempStream);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }
    }
}
