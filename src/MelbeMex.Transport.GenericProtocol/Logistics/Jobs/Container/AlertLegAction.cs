/*
 * Reads and writes an alert leg action: a trigger status, a stop status, a 4-byte time limit and a
 * repeat flag, appended after the LegAction record. Unlike most records here, Decode uses the
 * version value it reads. Version 1 data has no repeat flag, while Encode always writes version 2
 * with the flag. Unknown trailing bytes within the declared length are skipped.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Container
{
    public class AlertLegAction : LegAction
    {

        public AlertLegAction()
        {
            // Decode replaces this type with the one read by base.Decode.
            LegActionType = LegActionTypes.Alert;
        }
        
        LegStatus _triggerStatus;
        public LegStatus TriggerStatus
        {
            get { return _triggerStatus; }
            set { _triggerStatus = value; }
        }

        LegStatus _stopStatus;
        public LegStatus StopStatus
        {
            get { return _stopStatus; }
            set { _stopStatus = value; }
        }

        int _timeLimit;
        public int TimeLimit
        {
            get { return _timeLimit; }
            set { _timeLimit = value; }
        }

        bool _repeat;
        public bool Repeat
        {
            get { return _repeat; }
            set { _repeat = value; }
        }

        /// <summary>
        /// Version 2 is what adds the repeat flag, and Decode checks for it.
        /// </summary>
        int _versionNumber = 2;
        
        public override void Decode(byte[] data, ref int index)
        {
            
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            
            int indexStart = index;
            
            base.Decode(data, ref index);

            _triggerStatus = (LegStatus)data[index++];
            _stopStatus = (LegStatus)data[index++];
            _timeLimit = BaseLayer.Read4ByteInteger(data, ref index);
            // Reset before the version check, so decoding version 1 data always yields false
            // rather than a value left over from earlier.
            _repeat = false;
			if (version >= 2)
			{
            	_repeat = BaseLayer.ReadBool(data, ref index);
			}
            
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);

        }


        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                base.Encode(tempStream);
                
                // Each status is written as one byte, in the same order that Decode reads them.
                tempStream.WriteByte((byte)this._triggerStatus);
                tempStream.WriteByte((byte)this._stopStatus);
                BaseLayer.Write4ByteInteger(tempStream, this._timeLimit);
                BaseLayer.WriteBool(tempStream, this._repeat);
                

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }


    }
}
