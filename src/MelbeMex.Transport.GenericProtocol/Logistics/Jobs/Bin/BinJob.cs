using System;
using System.Linq;
using System.IO;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin
{
    /// <summary>
    /// This is a bin job
    /// </summary>
    public class BinJob : Job
    {
        #region variables

        // this is the prepopulate weighbridge flag
        PrepopulateActualWeightFlag _prepopulateActualWeight;

        // weighbridge tolerance in tonnes
        float _weighbridgeTolerance;

        // is the tolerance an error or warning
        bool _isToleranceAnError;

        // transfer station group and preffered station
        ListId _transferStationGroupId;
        int _preferredTransferStationId;

        /// <summary>
        /// this is the group and id of the tag location
        /// </summary>
        ListId _tagLocationListId;

        // futile list id
        ListId _futileListId;

        // missed list id
        ListId _missedListId;

        // miscellaneous list id
        ListId _miscellaneousListId;

        /// <summary>
        /// Max hours for the job in hours, this is sent in hundredths of an hour
        /// this relates to TO 28891_SolutionDesign_V0_1
        /// </summary>
        private float _maxHours;

        #endregion variables

        #region properties

        /// <summary>
        /// this is the flag that defines how the prepopulate weighbirdge works
        /// </summary>
        public PrepopulateActualWeightFlag PrepopulateActualWeight { get { return this._prepopulateActualWeight; } set { this._prepopulateActualWeight = value; } }

        /// <summary>
        /// Maximum tolerance from weighbridge in tonnes
        /// </summary>
        public float WeighbridgeTolerance { get { return this._weighbridgeTolerance; } set { this._weighbridgeTolerance = value; } }

        /// <summary>
        /// Is the tolerance recorded as an error or warning. A warning does not stop the driver completing, a warning flags to the dispatcher that 
        /// there was a variance
        /// </summary>
        public bool IsToleranceAnError { get { return this._isToleranceAnError; } set { this._isToleranceAnError = value; } }

        /// <summary>
        /// this is the list and id for the transfer station group. This is a group of locations
        /// only locations in this transfer station group will be available at the time of delivery/pickup.
        /// the instantaneous location is also available.
        /// </summary>
        public ListId TransferStationGroupId { get { return this._transferStationGroupId; } set { this._transferStationGroupId = value; } }

        /// <summary>
        /// This is the preferred transfer station.  The preferred transfer station relates to the value in TransferStationLocationGroupId
        /// this defines the preferred location to drop or pickup a bin in the transfer station group
        /// </summary>
        public int PreferredTransferStationId { get { return this._preferredTransferStationId; } set { this._preferredTransferStationId = value; } }

        /// <summary>
        /// this is the tag location list id
        /// </summary>
        public ListId TagLocationListId { get { return this._tagLocationListId; } set { this._tagLocationListId = value; } }

        public ListId FutileListId { get { return this._futileListId; } set { this._futileListId = value; } }

        public ListId MissedListId { get { return this._missedListId; } set { this._missedListId = value; } }

        public ListId MiscellaneousListId { get { return this._miscellaneousListId; } set { this._miscellaneousListId = value; } }

        public float MaxHours { get { return this._maxHours; } set { this._maxHours = value; } }

        #endregion properties

        #region constructors

        /// <summary>
        /// This is our version for this class
        /// </summary>
        private int _versionNumber = LogisticsGlobals.BinJobVersion3;

        /// <summary>
        /// JobType is set here so the base layer identifies the job as a bin job. MaxHours starts
        /// at float.MaxValue, which is the no-limit value.
        /// </summary>
        public BinJob()
            : base()
        {
            // set the base layer stuff
            this.JobType = JobTypes.Bin;

            // default construct the data
            this._transferStationGroupId = new ListId();
            this._tagLocationListId = new ListId();
            this._futileListId = new ListId();
            this._missedListId = new ListId();
            this._miscellaneousListId = new ListId();
            this._maxHours = float.MaxValue;
        }
        #endregion constructors

        #region overrides

        /// <summary>
        /// Layout is the version and body length as more-flag integers, then the base job, then the
        /// fields below. Fields added by later versions are read only when the version says they
        /// were sent.
        /// </summary>
        public override void Decode(byte[] data, ref int index)
        {
            // read the version and size flags
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int newSize = BaseLayer.ReadMoreFlag(data, ref index);
            // start is taken after both headers, so newSize is compared against the body alone,
            // matching Encode, which writes layerData.Length.
            int start = index;

            // now read our base job data
            base.Decode(data, ref index);

            // read our fields
            this._prepopulateActualWeight = (PrepopulateActualWeightFlag)data[index++];
            int value = BaseLayer.Read4ByteInteger(data, ref index);
            // Tolerance travels in hundredths of a tonne, so 150 decodes to 1.5.
            this._weighbridgeTolerance = (float)value / 100;

            // tolerance error
            this._isToleranceAnError = BaseLayer.ReadBool(data, ref index);

            // read our transfer station location group, and preferred transfer station. 
            this._transferStationGroupId.Decode(data, ref index);
            this._preferredTransferStationId = BaseLayer.Read4ByteInteger(data, ref index);
            this._tagLocationListId.Decode(data, ref index);

            // assume the default list if none exist
            this._futileListId = new ListId();
            this._missedListId = new ListId();
            this._miscellaneousListId = new ListId();

            // reason list ids for Futile, Missed and Miscellaneous were added in version 2.70
            if (version >= LogisticsGlobals.BinJobVersion2)
            {
                // read the new fields
                this._futileListId.Decode(data, ref index);
                this._missedListId.Decode(data, ref index);
                this._miscellaneousListId.Decode(data, ref index);
            }

            // cater for max hours not being sent
            this._maxHours = float.MaxValue;
            if (version >= LogisticsGlobals.BinJobVersion3)
            {
                // read our max hours in hundredths of an hour, int.MaxValue being no limit
                value = BaseLayer.Read4ByteInteger(data, ref index);
                // int.MaxValue is the no-limit value. Otherwise the value is in hundredths, so 250
                // decodes to 2.5 hours.
                this._maxHours = value == int.MaxValue ? float.MaxValue : (float)value / 100;
            }

            // skip to the end
            int read = index - start;
            // Only surplus bytes are skipped, which lets this reader accept fields appended by a
            // newer writer. The index is never moved back.
            if (newSize > read)
            {
                // we got more data than we consumed, so we should skip past it.
                index += (newSize - read);
            }
        }

        /// <summary>
        /// Encode the message
        /// </summary>
        /// <param name="stream">Stream to write data to</param>
        public override void Encode(MemoryStream stream)
        {

            // first create a memory stream for just this layer, no point wasting bytes URL encoding an empty message
            using (MemoryStream layerData = new MemoryStream())
            {
                // first of all, let the base layer encode itself into it's own buffer, we'll copy this data to the outer buffer
                // after we do have our own layer, version, an possibly future fields.
                base.Encode(layerData);

                // now write our fields to the temp stream
                layerData.WriteByte((byte)this._prepopulateActualWeight);

                // encode as hundredths of a tonne, so as to retain precision
                int value = (int)Math.Round(100 * this._weighbridgeTolerance);
                BaseLayer.Write4ByteInteger(layerData, value);

                // tolerance is an error
                BaseLayer.WriteBool(layerData, this._isToleranceAnError);

                // write our transfer station location group and preffered transfer station
                this._transferStationGroupId.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._preferredTransferStationId);
                this._tagLocationListId.Encode(layerData);

                // add version 2 fields
                if (this._versionNumber >= LogisticsGlobals.BinJobVersion2)
                {
                    this._futileListId.Encode(layerData);
                    this._missedListId.Encode(layerData);
                    this._miscellaneousListId.Encode(layerData);
                }

                // add version 3 fields
                if (this._versionNumber >= LogisticsGlobals.BinJobVersion3)
                {
                    // encode as hundredths of an hour, no limit (float.MaxValue) as int.MaxValue
                    value = this._maxHours == float.MaxValue ? int.MaxValue : (int)Math.Round(100 * this._maxHours);
                    BaseLayer.Write4ByteInteger(layerData, value);
                }

                // write the version number
                BaseLayer.WriteMoreFlag(stream, this._versionNumber);

                // write the length of our layer
                BaseLayer.WriteMoreFlag(stream, (int)layerData.Length);

                // copy the data to the buffer
                BaseLayer.CopyStream(layerData, stream);
            }
        }

        #endregion overrides
    }
}
