 using System;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin
{
    /// <summary>
    /// This is a completed drop action for a bin. This needed an extra docket number
    /// which was not supported by the base protocol
    /// </summary>
    public class BinDropCompletedAction : CompletedAction
    {
        // data
        private string _docketNumber;

        #region properties

        public string DocketNumber { get { return _docketNumber; } set { _docketNumber = value; } }

        #endregion properties

        /// <summary>
        /// This is version 1
        /// </summary>
        private int _versionNumber = 1;

        /// <summary>
        /// Docket number starts empty rather than null because Encode writes it whether or not a
        /// caller ever set it.
        /// </summary>
        public BinDropCompletedAction() 
            : base()
        {
            // set the base layer stuff
            this.LegActionType = LegActionTypes.BinPickupDrop;

            // default construct the data
            this._docketNumber = String.Empty;
        }

        #region overrides

        /// <summary>
        /// Layer layout is version flag, layer length, base completed-action data, then the docket
        /// number. The version is read but never checked, so the docket number is read from every
        /// payload.
        /// </summary>
        public override void Decode(byte[] data, ref int index)
        {
            // read and discard the version flag
            BaseLayer.ReadMoreFlag(data, ref index);

            // The length counts the base completed-action bytes too, because start is taken after
            // the two flags but before base.Decode.
            int newSize = BaseLayer.ReadMoreFlag(data, ref index);
            int start = index;



            // now read our base completed action data. It is basically a leg action plus the start and end times and distance
            base.Decode(data, ref index);

            // now read our layer
            this._docketNumber = BaseLayer.ReadString(data, ref index, BaseLayer.MaxStringBytes64Bytes);

            // skip to the end
            int read = index - start;
            // Only moves forward. A declared length of 50 with 46 bytes read skips 4 trailing
            // bytes. A shorter declared length leaves the index where reading stopped.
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
                BaseLayer.WriteString(layerData, this._docketNumber, BaseLayer.MaxStringBytes64Bytes);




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
