/*
 * Holds and serializes the common leg action fields, plus a string dictionary of custom data added
 * in version 2. Encode writes the fields into a scratch stream, then writes version 2, the body
 * length and the body. Decode reads the version and reads the custom data only when the version is
 * at least 2, so version 1 data decodes with an empty dictionary. Subclasses nest this record
 * first in their bodies. Changes to Status raise OnLegActionStatusChanged.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{

    public class LegAction : ILegAction
    {
        /// <summary>
        /// Raised by the Status setter with this leg action as the argument, only when the value
        /// changes.
        /// </summary>
        public event LegActionEvent OnLegActionStatusChanged;

        public LegAction()
        {
            _status = LegActionStatus.NotStarted;
            _title = string.Empty;
            _notes = string.Empty;
            _externalReference = string.Empty;
            // Starting with an empty dictionary lets Encode write a zero count for an action that
            // never had custom data set.
            _customData = new Dictionary<string, string>();

        }


        LegActionTypes _legActionType;
        public LegActionTypes LegActionType
        {
            get { return _legActionType; }
            set { _legActionType = value; }
        }
        int _legId;
        public int LegId
        {
            get { return _legId; }
            set { _legId = value; }
        }

        int _legActionId;
        public int LegActionId
        {
            get { return _legActionId; }
            set { _legActionId = value; }
        }


        int _legActionNumber;
        public int LegActionNumber
        {
            get { return _legActionNumber; }
            set { _legActionNumber = value; }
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

        LegActionStatus _status;
        public LegActionStatus Status
        {
            get { return _status; }
            set
            {
                // Assigning the current status again is a no-op and raises no event.
                if (_status != value)
                {
                    _status = value;
                    if (OnLegActionStatusChanged != null)
                    {
                        OnLegActionStatusChanged(this);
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

        Dictionary<string, string> _customData;
        public Dictionary<string, string> CustomData
        {
            get { return _customData; }
            set { _customData = value; }
        }

        int _versionNumber = 2;
        public virtual void Decode(byte[] data, ref int index)
        {
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            // The field order up to the external reference matches JobAction's layout, with a leg
            // id in place of the dispatch id.
            _legActionType = (LegActionTypes)data[index++];
            _legId = BaseLayer.Read4ByteInteger(data, ref index);
            _legActionId = BaseLayer.Read4ByteInteger(data, ref index);
            _legActionNumber = BaseLayer.Read4ByteInteger(data, ref index);
            _title = BaseLayer.ReadString(data, ref index, 18);
            _notes = BaseLayer.ReadString(data, ref index, 18);
            // Set on the field directly, so decoding does not raise OnLegActionStatusChanged.
            _status = (LegActionStatus)data[index++];
            _externalReference = BaseLayer.ReadString(data, ref index, 18);
            // A new dictionary replaces any earlier one, so data from version 1 never carries over
            // custom entries from a previous decode.
            _customData = new Dictionary<string, string>();
            if (version >= 2)
            {
                // The entry count is one byte, so the range is 0 to 255. Each entry is then a key
                // string followed by a value string.
                int count = data[index++];
                for (int i = 0; i < count; i++)
                {
                    string key = BaseLayer.ReadString(data, ref index, 18);
                    string value = BaseLayer.ReadString(data, ref index, 18);
                    // Dictionary.Add throws ArgumentException if the data repeats a key.
                    _customData.Add(key, value);
                }
            }
            // With version 1 data the custom-data block is absent, so readLength stops after the
            // external reference.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);
            
        }


        public virtual void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                tempStream.WriteByte((byte)this._legActionType);
                BaseLayer.Write4ByteInteger(tempStream, this._legId);
                BaseLayer.Write4ByteInteger(tempStream, this._legActionId);
                BaseLayer.Write4ByteInteger(tempStream, this._legActionNumber);
                BaseLayer.WriteString(tempStream, _title, 18);
                BaseLayer.WriteString(tempStream, _notes, 18);
                tempStream.WriteByte((byte)this._status);
                BaseLayer.WriteString(tempStream, _externalReference, 18);
                // _versionNumber is 2, so this block is written and Decode's version check reads
                // it back.
                if (_versionNumber >= 2)
                {
                    // The count is cast to a byte. For example, 256 entries would be written as a
                    // count of 0 while all 256 pairs still follow, and Decode would then misread
                    // the pairs.
                    tempStream.WriteByte((byte)this._customData.Count);
                    foreach (string key in _customData.Keys)
                    {
                        BaseLayer.WriteString(tempStream, key, 18);
                        BaseLayer.WriteString(tempStream, _customData[key], 18);
                    }
                }
                // Writing the version first is what lets Decode choose whether the custom-data
                // block follows.
                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }

      


    }
}
