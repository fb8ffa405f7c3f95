/*
 * Reads and writes the common part of a completed job action: a one-byte action type and a 4-byte
 * action id. The wire layout matches the other records here, with a version value, a body length
 * and then the body. Subclasses call base.Encode and base.Decode first, so this record sits nested
 * at the start of their bodies.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class CompletedJobAction : ICompletedJobAction
    {
        public CompletedJobAction()
        {
        }
        
        public CompletedJobAction(JobActionTypes actionType, int actionId)
        {
            this._jobActionId = actionId;
            this._jobActionType = actionType;
        }

        JobActionTypes _jobActionType;
        public JobActionTypes JobActionType
        {
            get { return _jobActionType; }
            set { _jobActionType = value; }
        }


        int _jobActionId;
        public int JobActionId
        {
            get { return _jobActionId; }
            set { _jobActionId = value; }
        }




        int _versionNumber = 1;
        public virtual void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;


            // The type is a single byte, so only enum values from 0 to 255 survive the round trip
            // through Encode.
            this._jobActionType = (JobActionTypes)data[index++];
            this._jobActionId = BaseLayer.Read4ByteInteger(data, ref index);

            // A newer sender adding 3 bytes would declare a length of 8. With 5 bytes read, index
            // advances by 3.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);

        }


        public virtual void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                // The body is always 5 bytes, one for the type and four for the id, so the length
                // written below is 5.
                tempStream.WriteByte((byte)this._jobActionType);
                BaseLayer.Write4ByteInteger(tempStream, this._jobActionId);


                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }

      


    }
}
