using System.Linq;
using System.IO;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin
{
    /// <summary>
    /// This is the bin pickup completed leg action
    /// There are no locations in the base class because a bin pickup might not have a single location
    /// the driver could potentially work in a 3km by 3km area.  So it is producedures not giving precise 
    /// locationto pickup from.
    /// </summary>
    public class BinPickupCompletedAction : CompletedAction
    {
        #region variables

        // is the bin contaminated
        bool _contaminated;

        // what was the actual weight of the pickup (KG)
        // will be set to zero if not used
        int _actualWeightKg;

        // actual quantity of bins
        // will be set to zero if not used
        int _actualQuantity;

        // delay reason group and id. Normally the ID will be set to -1 if a Delayed Hours value is set
        ListId _delayReasonGroup;
        /// <summary>
        /// On the wire each ListId group is immediately followed by its id, for delay, futile,
        /// missed and miscellaneous alike.
        /// </summary>
        int _delayReasonId;

        // this tells the dispatcher how many minutes have elapsed because of the delay
        int _delayedMiutes;

        // these are the reason fields added in R2.70
        ListId _futileGroup;
        int _futileId;

        ListId _missedGroup;
        int _missedId;

        ListId _miscellaneousGroup;
        int _miscellaneousId;

        /// <summary>
        /// COmments for the iem
        /// </summary>
        private string _comments;

        #endregion variables

        #region properties

        /// <summary>
        /// Is the bin contaminated
        /// </summary>
        public bool Contaminated { get { return this._contaminated; } set { this._contaminated = value; } }

        /// <summary>
        /// Actual weight of the pickup
        /// </summary>
        public int ActualWeightKg { get { return this._actualWeightKg; } set { this._actualWeightKg = value; } }

        /// <summary>
        /// Actual amount of bins. Possible the actual weight is 10T, but this could be recorded as one bin
        /// because one bin held a different weight.
        /// </summary>
        public int ActualQuantity { get { return this._actualQuantity; } set { this._actualQuantity = value; } }

        /// <summary>
        /// this is the delay reason group list id. Normally this group will have one item which is the value associated with 'Hours' for a delay
        /// </summary>
        public ListId DelayReasonGroup { get { return this._delayReasonGroup; } set { this._delayReasonGroup = value; } }

        /// <summary>
        /// This is the id in the list associated with a delay. Normally there is one item in the group associated with 'Hours', and it's this id
        /// that is used here.
        /// </summary>
        public int DelayReasonId { get { return this._delayReasonId; } set { this._delayReasonId = value; } }

        /// <summary>
        /// This is the delay in minutes
        /// </summary>
        public int DelayedMiutes { get { return this._delayedMiutes; } set { this._delayedMiutes = value; } }

        // these ids are added at R2.70
        public ListId FutileGroup { get { return this._futileGroup; } set { this._futileGroup = value; } }
        public int FutileId { get { return this._futileId; } set { this._futileId = value; } }

        public ListId MissedGroup { get { return this._missedGroup; } set { this._missedGroup = value; } }
        public int MissedId { get { return this._missedId; } set { this._missedId = value; } }

        public ListId MiscellaneousGroup { get { return this._miscellaneousGroup; } set { this._miscellaneousGroup = value; } }
        public int MiscellaneousId { get { return this._miscellaneousId; } set { this._miscellaneousId = value; } }

        public string Comments { get { return this._comments; }  set { this._comments = value; } }

        #endregion properties

        #region constructors

        /// <summary>
        /// Encode writes comments unconditionally, so the stamped version must stay one for which
        /// Decode reads comments. A lower value would leave the comment bytes to be skipped as
        /// unknown trailing data.
        /// </summary>
        private int _versionNumber = LogisticsGlobals.BinPickupCompletedActionVersion2; 

        /// <summary>
        /// Default construction
        /// </summary>
        public BinPickupCompletedAction()
            : base()
        {
            // these are base layer fields for any leg action
            this.LegActionType = LegActionTypes.BinPickup;

            // default construct our data
            this._delayReasonGroup = new ListId();
            // Decode fills these existing ListId instances in place rather than creating new ones,
            // so each group must exist before Decode runs.
            this._futileGroup = new ListId();
            this._missedGroup = new ListId();
            this._miscellaneousGroup = new ListId();
            // Empty rather than null because Encode always writes the comment string.
            this._comments = "";
        }

        #endregion constructors

        #region overrides

        /// <summary>
        /// Layer layout is version flag, layer length, base completed-action data, then this
        /// layer's fields. The version only decides whether comments are present.
        /// </summary>
        public override void Decode(byte[] data, ref int index)
        {
            // read the version and size flags
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            // The length includes the base completed-action bytes, because start is taken before
            // base.Decode.
            int newSize = BaseLayer.ReadMoreFlag(data, ref index);
            int start = index;

            // now read our base job data
            base.Decode(data, ref index);

            // read our fields
            this._contaminated = BaseLayer.ReadBool(data, ref index);
            this._actualWeightKg = BaseLayer.Read4ByteInteger(data, ref index);
            this._actualQuantity = BaseLayer.Read4ByteInteger(data, ref index);
            // The group is decoded before its id, mirroring Encode. Any change in order shifts
            // every later field.
            this._delayReasonGroup.Decode(data, ref index);
            this._delayReasonId = BaseLayer.Read4ByteInteger(data, ref index);
            this._delayedMiutes = BaseLayer.Read4ByteInteger(data, ref index);

            // these ids are added at R2.70
            this._futileGroup.Decode(data, ref index);
            // The futile, missed and miscellaneous pairs are not version-gated, so every payload
            // for this layer must carry all three.
            this._futileId = BaseLayer.Read4ByteInteger(data, ref index);

            this._missedGroup.Decode(data, ref index);
            this._missedId = BaseLayer.Read4ByteInteger(data, ref index);

            this._miscellaneousGroup.Decode(data, ref index);
            this._miscellaneousId = BaseLayer.Read4ByteInteger(data, ref index);

            // cater for version 1 not sending the comments
            this._comments = "";
            // Version 1 payloads end before the comments, which then stay empty.
            if (version >= LogisticsGlobals.BinPickupCompletedActionVersion2)
                this._comments = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);

            // skip to the end
            int read = index - start;
            // Only moves forward. A declared length of 80 with 72 bytes read skips 8 bytes written
            // by a newer layer. A shorter declared length leaves the index as is.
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
                BaseLayer.WriteBool(layerData, this._contaminated);
                // Write order mirrors Decode. Contaminated flag, weight, quantity, then the delay
                // group, id and minutes.
                BaseLayer.Write4ByteInteger(layerData, this._actualWeightKg);
                BaseLayer.Write4ByteInteger(layerData, this._actualQuantity);
                // The group writes its own bytes through ListId.Encode, and its id follows
                // directly after.
                this._delayReasonGroup.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._delayReasonId);
                BaseLayer.Write4ByteInteger(layerData, this._delayedMiutes);

                // these ids are added at R2.70
                this._futileGroup.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._futileId);

                this._missedGroup.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._missedId);

                this._miscellaneousGroup.Encode(layerData);
                BaseLayer.Write4ByteInteger(layerData, this._miscellaneousId);

                // version 2 fields
                BaseLayer.WriteString(layerData, this._comments, BaseLayer.MaxStringBytes64Bytes);

                // write the version number
                BaseLayer.WriteMoreFlag(stream, this._versionNumber);

                // write the length of our layer
                BaseLayer.WriteMoreFlag(stream, (int)layerData.Length);

                // copy the data to the buffer
                BaseLayer.CopyStream(layerData, stream);

            }

        }

        #endregion Overrides
    }
}
