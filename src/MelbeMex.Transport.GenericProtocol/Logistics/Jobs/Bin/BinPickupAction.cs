using System;
using System.Linq;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin
{
    /// <summary>
    /// This is our concrete implementation for pickup. 
    /// </summary>
    public class BinPickupAction : LegAction
    {
        #region variables

        /// <summary>
        /// what material are we picking up
        /// </summary>
        private string _material;

        /// <summary>
        /// Estimated weight for pickup
        /// </summary>
        private int _estWeightKg;

        /// <summary>
        /// Estimated number of bins to pickup
        /// </summary>
        private int _estQuantity;

        /// <summary>
        /// the agreed vessel(s)
        /// </summary>
        private string _vessel;

        /// <summary>
        /// frequency
        /// </summary>
        private string _frequency;

        /// <summary>
        /// is this an adhoc leg
        /// </summary>
        private bool _adhocLeg;

        /// <summary>
        /// this is a rule for adhoc legs
        /// </summary>
        private int _maxVessels;

        /// <summary>
        /// description of the material
        /// </summary>
        private string _materialDescription;

        #endregion variables

        #region properties

        /// <summary>
        /// This is the material to be delivered or picked up
        /// </summary>
        public string Material { get { return this._material; } set { this._material = value; } }

        /// <summary>
        /// This is the estimate weight for the material to either pickup or delivery in KG
        /// </summary>
        public int EstWeightKg { get { return this._estWeightKg; } set { this._estWeightKg = value; } }

        /// <summary>
        /// This is the number of bins to pickup or deliver
        /// </summary>
        public int EstQuantity { get { return this._estQuantity; } set { this._estQuantity = value; } }

        /// <summary>
        /// This is the agreed vessel(s) the driver expects to use
        /// </summary>
        public string Vessel { get { return this._vessel; } set { this._vessel = value; } }

        /// <summary>
        /// this is the frequency at which the leg will occur
        /// </summary>
        public string Frequency { get { return this._frequency; } set { this._frequency = value; } }

        /// <summary>
        /// this is a flag to indiate wether this is an adhoc or system generated leg
        /// </summary>
        public bool IsAdhocLeg { get { return this._adhocLeg; } set { this._adhocLeg = value; } }

        /// <summary>
        /// these are the rules for adhoc legs
        /// </summary>
        public int MaxVessels { get { return this._maxVessels; } set { this._maxVessels = value; } }

        /// <summary>
        /// description of the material, empty if not in the packet
        /// </summary>
        public string MaterialDescription { get { return this._materialDescription; } set { this._materialDescription = value; } }

        #endregion properties
        #region constructors

        /// <summary>
        /// This value is stamped into the header and also decides which optional fields Encode
        /// writes. Changing it must go together with matching writes in Encode and matching reads
        /// in Decode.
        /// </summary>
        private int _versionNumber = LogisticsGlobals.BinPickupActionVersion3;

        /// <summary>
        /// Strings default to empty rather than null because Encode writes each of them. MaxVessels
        /// defaults to int.MaxValue, the same value Decode keeps when a payload has no version 3
        /// fields.
        /// </summary>
        public BinPickupAction()
            : base()
        {
            // set base layer values
            this.LegActionType = LegActionTypes.BinPickup;

            // default construct
            this._material = String.Empty;
            // Vessel and frequency are written on every version, so they need a value even when
            // unset.
            this._vessel = String.Empty;
            this._frequency = String.Empty;

            // defaults for adhoc leg fields
            this._maxVessels = int.MaxValue;

            // initialize our description
            this._materialDescription = String.Empty;

        }

        #endregion constructors

        #region overrides

        /// <summary>
        /// Decode the leg data from the buffer
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public override void Decode(byte[] data, ref int index)
        {
            // read the version and size flags
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            // newSize covers everything after the two flags, including the base leg action bytes,
            // because start is taken before base.Decode runs.
            int newSize = BaseLayer.ReadMoreFlag(data, ref index);
            // just in case this doesn't match up, remember where we started, and we'll skip past the end of our layer rather than
            // have a message parsing fault
            int start = index;

            // now read our base job data
            base.Decode(data, ref index);

            // read our required fields
            this._material = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            // There are no field tags, so this order must match Encode exactly. Moving one read
            // shifts every read after it.
            this._estWeightKg = BaseLayer.Read4ByteInteger(data, ref index);
            this._estQuantity = BaseLayer.Read4ByteInteger(data, ref index);
            this._vessel = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            this._frequency = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            // Reset before the version check so that an instance decoding an older payload does
            // not keep a value from an earlier decode.
            this._adhocLeg = false;

            // The adhoc flag exists only in payloads stamped at or above version 2. Older payloads
            // leave it false.
            if (version >= LogisticsGlobals.BinPickupActionVersion2)
                this._adhocLeg = BaseLayer.ReadBool(data, ref index);

            // defaults for adhoc leg fields
            this._maxVessels = int.MaxValue;

            // initialize our description
            this._materialDescription = String.Empty;

            // Max vessels and material description travel as a pair. A version 3 payload carries
            // both, and older ones keep the defaults set just above.
            if (version >= LogisticsGlobals.BinPickupActionVersion3)
            {
                // read our adhoc leg fields
                this._maxVessels = BaseLayer.Read4ByteInteger(data, ref index);

                // read the material description
                this._materialDescription = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);
            }

            // skip to the end of our layer
            int read = index - start;
            // Only moves forward. If a newer writer declares 60 bytes and 52 were read, the 8
            // unknown bytes are skipped. A shorter declared length is not rewound.
            if (newSize > read)
            {
                // we got more data than we consumed, so we should skip past it.
                index += (newSize - read);
            }
        }

        /// <summary>
        /// Encode the leg data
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
                BaseLayer.WriteString(layerData, this._material, BaseLayer.MaxStringBytes64Bytes);

                // Write order mirrors Decode. The two integers sit between the material and vessel
                // strings.
                BaseLayer.Write4ByteInteger(layerData, this._estWeightKg);
                BaseLayer.Write4ByteInteger(layerData, this._estQuantity);
                BaseLayer.WriteString(layerData, this._vessel, BaseLayer.MaxStringBytes64Bytes);
                BaseLayer.WriteString(layerData, this._frequency, BaseLayer.MaxStringBytes64Bytes);
                // Gated on the same version constants Decode checks, so a payload stamped with
                // _versionNumber carries exactly the fields a reader of that version expects.
                if (this._versionNumber >= LogisticsGlobals.BinPickupActionVersion2)
                    BaseLayer.WriteBool(layerData, this._adhocLeg);

                // Both fields are written together because Decode reads them together under one
                // version check.
                if (this._versionNumber >= LogisticsGlobals.BinPickupActionVersion3)
                {
                    // write our new fields
                    BaseLayer.Write4ByteInteger(layerData, this._maxVessels);
                    BaseLayer.WriteString(layerData, this._materialDescription, BaseLayer.MaxStringBytes64Bytes);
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
