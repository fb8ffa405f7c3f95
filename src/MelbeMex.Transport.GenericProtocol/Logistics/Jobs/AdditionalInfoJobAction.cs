/*
 * Reads and writes a job action that adds a list of QuestionItem entries to the fields JobAction
 * already handles. Encode first writes the base record, a 2-byte question count and each item into
 * a scratch stream. It then emits a version value, the scratch length and the scratch bytes, so
 * the length covers the nested base record as well. Decode reads in the same order and clears the
 * list first, so a reused instance keeps no old questions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class AdditionalInfoJobAction : JobAction
    {
        public AdditionalInfoJobAction()
        {
            _questions = new List<QuestionItem>();
            // Decode overwrites this type with the value that base.Decode reads from the data.
            JobActionType = JobActionTypes.AdditionalInfo;
        }


        List<QuestionItem> _questions;
        public List<QuestionItem> Questions
        {
            get { return _questions; }
            set { _questions = value; }
        }




        int _versionNumber = 1;
        public override void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            base.Decode(data, ref index);


    
            int questionCount = BaseLayer.Read2ByteInteger(data, ref index);
            this._questions.Clear();
            for (int i = 0; i < questionCount; i++)
            {
                QuestionItem item = new QuestionItem();
                item.Decode(data, ref index);
                this._questions.Add(item);
            }
            // Skips any trailing bytes that the declared length holds beyond what this code reads.
            // For example, a length of 40 with 36 bytes read moves index forward 4.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);
        }


        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                base.Encode(tempStream);

                BaseLayer.Write2ByteInteger(tempStream, this._questions.Count);

                foreach (QuestionItem item in this._questions)
                    item.Encode(tempStream);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }

      


    }
}
