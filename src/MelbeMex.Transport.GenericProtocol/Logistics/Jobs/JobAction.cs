/*
 * Holds and serializes the common job action fields: type, dispatch id, action id, action number,
 * title, notes, status and external reference. Encode writes them into a scratch stream, then
 * writes a version value, the body length and the body. Decode reads the same fields in the same
 * order and skips unread bytes that fall inside the declared length. Subclasses nest this record
 * at the start of their own bodies. Changes to Status raise OnJobActionStatusChanged.
 */
using System.IO;
using MelbeMex.Transport.GenericProtocol;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class JobAction : IJobAction
    {
        /// <summary>
        /// Raised by the Status setter with this action as the argument, only when the value
        /// actually changes.
        /// </summary>
        public event JobActionEvent OnJobActionStatusChanged;

        public JobAction()
        {
            // The strings start empty rather than null, so Encode can write a fresh instance
            // without any field set.
            _status = JobActionStatus.NotStarted;
            _title = string.Empty;
            _notes = string.Empty;
            _externalReference = string.Empty;
        }

        JobActionTypes _jobActionType;
        public JobActionTypes JobActionType
        {
            get { return _jobActionType; }
            set { _jobActionType = value; }
        }
        int _dispatchId;
        public int DispatchId
        {
            get { return _dispatchId; }
            set { _dispatchId = value; }
        }

        int _jobActionId;
        public int JobActionId
        {
            get { return _jobActionId; }
            set { _jobActionId = value; }
        }


        int _jobActionNumber;
        public int JobActionNumber
        {
            get { return _jobActionNumber; }
            set { _jobActionNumber = value; }
        }


        string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        string _notes;
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        JobActionStatus _status;
        public JobActionStatus Status
        {
            get { return _status; }
            set
            {
                // Setting the same status again does nothing and raises no event.
                if (_status != value)
                {
                    _status = value;
                    if (OnJobActionStatusChanged != null)
                    {
                        OnJobActionStatusChanged(this);
                    }
                }
            }
        }

        string _externalReference;
        public string ExternalReference
        {
            get { return _externalReference; }
            set { _externalReference = value; }
        }

        int _versionNumber = 1;
        public virtual void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            // This field order is the wire layout and must match Encode exactly: type (1 byte),
            // three 4-byte integers, title, notes, status (1 byte), then external reference.
            _jobActionType = (JobActionTypes)data[index++];
            _dispatchId = BaseLayer.Read4ByteInteger(data, ref index);
            _jobActionId = BaseLayer.Read4ByteInteger(data, ref index);
            _jobActionNumber = BaseLayer.Read4ByteInteger(data, ref index);
            // Each ReadString call passes the same 18 that the matching WriteString in Encode
            // uses, so the two must change together.
            _title = BaseLayer.ReadString(data, ref index, 18);
            _notes = BaseLayer.ReadString(data, ref index, 18);
            // This assigns the field directly rather than going through Status, so decoding never
            // raises OnJobActionStatusChanged.
            _status = (JobActionStatus)data[index++];
            _externalReference = BaseLayer.ReadString(data, ref index, 18);

            // readLength is measured from just after the length header, so it covers exactly the
            // body that Encode wrote.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);
            
        }


        public virtual void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                tempStream.WriteByte((byte)this._jobActionType);
                BaseLayer.Write4ByteInteger(tempStream, this._dispatchId);
                BaseLayer.Write4ByteInteger(tempStream, this._jobActionId);
                BaseLayer.Write4ByteInteger(tempStream, this._jobActionNumber);
                BaseLayer.WriteString(tempStream, _title, 18);
                BaseLayer.WriteString(tempStream, _notes, 18);
                tempStream.WriteByte((byte)this._status);
                BaseLayer.WriteString(tempStream, _externalReference, 18);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }

      


    }
}
