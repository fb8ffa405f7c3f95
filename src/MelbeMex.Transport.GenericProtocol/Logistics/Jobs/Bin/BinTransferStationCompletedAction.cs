using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin
{
    /// <summary>
    /// This is a generic transfer station. 
    /// The base layer actuall has a location we deliver to, but because we want to give weithbridge dockets
    /// over GPRS we can't return a location. In the future, we may allow two way.
    /// </summary>
    public class BinTransferStationCompletedAction : CompletedAction
    {
        #region variables

        /// <summary>
        /// incremental number on the weighbridge
        /// </summary>
        private string _weighbridgeDocket;

        /// <summary>
        /// Duration for the transfer station in Hours
        /// </summary>
        private float _hours;

        /// <summary>
        /// this is the weight in KG delivered to the transfer station
        /// </summary>
        private int _weightKg;

        /// <summary>
        /// These are the details of the transfer station
        /// </summary>
        private ListId _transferStationGroup;
        /// <summary>
        /// Index of the station within _transferStationGroup, as read in Decode.
        /// </summary>
        private int _transferStationId;

        /// <summary>
        /// The messaging list from which the Waste Type must be selected from.
        /// </summary>
        private ListId _wasteTypeList;

        /// <summary>
        /// The messaging id from the list from which the Waste Type was selected
        /// </summary>
        private int _wasteTypeId;

        #endregion variables

        #region properties

        /// <summary>
        /// incremental number on the weighbridge
        /// </summary>
        public string WeighbridgeDocket { get { return this._weighbridgeDocket; } set { this._weighbridgeDocket = value; } }

        /// <summary>
        /// Duration for the transfer station in Hours
        /// </summary>
        public float Hours { get { return this._hours; } set { this._hours = value; } }

        /// <summary>
        /// this is the weight in KG delivered to the transfer station
        /// </summary>
        public int WeightKg { get { return this._weightKg; } set { this._weightKg = value; } }

        /// <summary>
        /// These are the details of the transfer station
        /// </summary>
        public ListId TransferStationGroup { get { return this._transferStationGroup; } set { this._transferStationGroup= value; } }
        public int TransferStationId { get { return this._transferStationId ; } set { this._transferStationId = value; } }




        /// <summary>
        /// The WasteType List = The messaging list from which the Waste Type must be selected from.
        /// </summary>
        public ListId WasteTypeList { get { return this._wasteTypeList; } set { this._wasteTypeList = value; } }

        /// <summary>
        /// The messaging id from the WasteType list from which the Waste Type was selected.
        /// </summary>
        public int WasteTypeId { get { return this._wasteTypeId; } set { this._wasteTypeId = value; } }

        #endregion properties

        #region constructors

        /// <summary>
        /// Encode writes this as the layer version, and it decides whether the waste type fields
        /// are expected.
        /// </summary>
        private int _versionNumber = LogisticsGlobals.BinTransferStationCompletedActionVersion2;
        /// <summary>
        /// The waste type id stays 0 after construction, but it is -1 after decoding a version 1
        /// payload.
        /// </summary>
        public BinTransferStationCompletedAction()
            : base()
        {
            // setup the base layer
            this.LegActionType = LegActionTypes.BinTransferStation;

            // default construction
            this._weighbridgeDocket = String.Empty;
            this._transferStationGroup = new ListId();
            this._wasteTypeList = new ListId();
        }

        #endregion constructors

        #region overrides

        /// <summary>
        /// Layout is the version and body length as more-flag integers, then the base action, then
        /// the fields below. Waste type fields are present only from version 2.
        /// </summary>
        public override void Decode(byte[] data, ref int index)
        {
            // read the version and size flags
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int newSize = BaseLayer.ReadMoreFlag(data, ref index);
            int start = index;

            // now read our base job data
            base.Decode(data, ref index);

            // read our fields
            this._weighbridgeDocket = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            int value = BaseLayer.Read4ByteInteger(data, ref index);

            // hours is encoded in hundredths of an hour
            this._hours = (float)value / 100;

            // weight in kg
            this._weightKg = BaseLayer.Read4ByteInteger(data, ref index);

            // location group id
            this._transferStationGroup.Decode(data, ref index);

            // location id in the group, this is the idex, not the NearbyID
            this._transferStationId = BaseLayer.Read4ByteInteger(data, ref index);

            // Reset first, so a version 1 payload yields an empty list and -1 rather than values
            // from an earlier decode.
            this._wasteTypeList = new ListId();
            this._wasteTypeId = -1;
            if (version >= LogisticsGlobals.BinTransferStationCompletedActionVersion2)
            {
                // waste type first inttroduced in version 2
                this._wasteTypeList.Decode(data, ref index);

                // waste type id.
                this._wasteTypeId = BaseLayer.Read4ByteInteger(data, ref index);
            }

            // skip to the end
            int read = index - start;
            // Surplus bytes from a newer writer are skipped. The index is never moved back.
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

                // write our fields
                BaseLayer.WriteString(layerData, this._weighbridgeDocket, BaseLayer.MaxStringBytes64Bytes);

                // write hours in hundredths of an hour
                int value = (int)Math.Round(this._hours * 100);
                BaseLayer.Write4ByteInteger(layerData, value);

                // encode weight in kg
                BaseLayer.Write4ByteInteger(layerData, this._weightKg);

                // write transfer station data
                this._transferStationGroup.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._transferStationId);

                // version 2 fields
                this._wasteTypeList.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._wasteTypeId);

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
