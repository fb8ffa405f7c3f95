using System;
using System.Linq;
using System.Text;
using System.IO;

using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Recovery;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Service;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bus;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Common;


namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// This is an implementation of a logistics message
    /// </summary>
    public class JobLegActionCompletedSegment : SegmentLayer
    {

        #region variables

        /// <summary>
        /// Data holds four 4-byte integers (dispatch id, leg id, odometer, fuel), a 1-byte leg
        /// action type, and then the action's own encoding. The fixed header is 17 bytes.
        /// </summary>
        private int _jobDispatchId;
        private int _legId;


        // this is the final completed action which would have been
        // created by ICompletedAction
        private ICompetedAction _completedAction;

        // a couple of constants in each message
        private int _odometer;
        int _totalFuel;

        #endregion variables

        #region properties

        /// <summary>
        /// These have the same meaning as for a job control message
        /// </summary>
        public int JobDispatchId { get { return this._jobDispatchId; } set { this._jobDispatchId = value; } }
        public int LegId { get { return this._legId; } set { this._legId = value; } }

        /// <summary>
        /// Must be set before GetBytes, since it is dereferenced without a check. Its LegActionType
        /// is the byte that decides which class CreateNewItem builds on the receiving side.
        /// </summary>
        public ICompetedAction CompletedAction { get { return this._completedAction; } set { this._completedAction = value; } }

        public int Odometer { get { return this._odometer; } set { this._odometer = value; } }
        public int TotalFuel { get { return this._totalFuel; } set { this._totalFuel = value; } }

        #endregion properties
        #region constructors

        /// <summary>
        /// This is the base segment
        /// Create a default empty message to be sent. All zero Ids and required to be set before sending
        /// </summary>
        public JobLegActionCompletedSegment()
        {
            // set the base segment properties
            this.Version = LogisticsGlobals.ProtocolVersion;
            this.Type = LogisticsSegmentTypes.JobLegActionComplete;
        }

        /// <summary>
        /// Construct from a segment layer. We'll check we can construct and then decode the fields
        /// </summary>
        /// <param name="segment"></param>
        public JobLegActionCompletedSegment(SegmentLayer segment)
        {
            // The type check comes first, so DecodeData never runs on another segment type's
            // payload.
            if (segment.Type != LogisticsSegmentTypes.JobLegActionComplete)
                throw new Exception(String.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.JobLegActionComplete, segment.Type));

            // otherwise initialize from the fields
            this.Version = segment.Version;
            this.Type = LogisticsSegmentTypes.JobLegActionComplete;
            this.Data = segment.Data;

            // decode the data
            DecodeData();
        }

        #endregion constructors
        #region overrides

        /// <summary>
        /// Overide to build our data
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            using (MemoryStream data = new MemoryStream())
            {
                // Odometer and fuel are written before the type byte here. In
                // UpdateLegActionSegment they trail the actions. The order must match DecodeData
                // exactly.
                BaseLayer.Write4ByteInteger(data, this._jobDispatchId);
                BaseLayer.Write4ByteInteger(data, this._legId);
                BaseLayer.Write4ByteInteger(data, this._odometer);
                BaseLayer.Write4ByteInteger(data, this._totalFuel);

                // write the type so that we know what type to instanciate at the other end
                data.WriteByte((byte)this._completedAction.LegActionType); 

                // write the URL encoded LogisticsLegAction data
                this._completedAction.Encode(data);

                // save the data to the segment and let the segment build the URL encoded byte packet
                this.Data = data.ToArray();

                data.Close();

                return base.GetBytes();
            }
        }

        /// <summary>
        /// Decode the segment
        /// </summary>
        /// <param name="payload">binary decoded segment</param>
        /// <returns>number of bytes read from the buffer</returns>
        public override int Decode(byte[] payload)
        {
            // call the base
            int read = base.Decode(payload);

            // decode our fields
            DecodeData();

            return read;
        }

        /// <summary>
        /// Decode the data
        /// </summary>
        private void DecodeData()
        {
            // decode the data if any
            int index = 0;
            this._jobDispatchId = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._legId = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._odometer = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._totalFuel = BaseLayer.Read4ByteInteger(this.Data, ref index);
            // The index is 16 at this point, so the type byte is at offset 16 and the action
            // decode begins at offset 17.
            LegActionTypes type = (LegActionTypes)Data[index++];

            // create a concrete leg action from the type
            this._completedAction = CreateNewItem(type);

            // get the COncrete action to decode the message
            this._completedAction.Decode(this.Data, ref index);
        }

        /// <summary>
        /// Create a new concrete action
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        ICompetedAction CreateNewItem(LegActionTypes t)
        {
            // Each LegActionTypes value a peer may send needs a case here. The default throws, so
            // an unlisted type fails the whole decode, constructor included.
            switch (t)
            {
                case LegActionTypes.PalletPickup:
                    return new Pallets.PalletsPickupCompletedAction();

                case LegActionTypes.PalletDelivery:
                    return new PalletsDeliveryCompletedAction();

                case LegActionTypes.Questions:
                    return new QuestionCompletedAction();

                case LegActionTypes.PalletQuestions:
                    return new PalletsQuestionCompletedAction();

                case LegActionTypes.BinPickup:
                    return new Bin.BinPickupCompletedAction();

                case LegActionTypes.BinPickupDrop:
                    return new BinDropCompletedAction();

                case LegActionTypes.BinTransferStation:
                    return new BinTransferStationCompletedAction();

                case LegActionTypes.TagLocation:
                    return new TagLocationCompletedAction();
                    
                // These six types share CompletedAction, so the type is copied onto the instance.
                // Without it, re-encoding would write a different type byte from the one received.
                case LegActionTypes.Coupling:
                case LegActionTypes.Decoupling:
                case LegActionTypes.AddTrailer:
                case LegActionTypes.DropTrailer:
                case LegActionTypes.Container:
                case LegActionTypes.Alert:
                    var completedAction = new CompletedAction();
                    completedAction.LegActionType = t;
                    return completedAction;

                case LegActionTypes.Recovery:
                    return new Recovery.RecoveryCompletedLegAction();

                case LegActionTypes.PassengerStop:
                    return new PassengerStopCompletedLegAction();

                // Pickup and Deliver share one class. Storing t keeps the two apart when the
                // action is encoded again.
                case LegActionTypes.Pickup:
                case LegActionTypes.Deliver:
                    var delivery = new ItemsCompletedLegAction();
                    delivery.LegActionType = t;
                    return delivery;

                case LegActionTypes.Service:
                    return new ServiceCompletedLegAction();

                case LegActionTypes.Mass:
                    return new MassCompletedLegAction();

                case LegActionTypes.Photo:
                    return new PhotoCompletedLegAction();

                case LegActionTypes.Ticket:
                    return new TicketCompletedLegAction();

                case LegActionTypes.ConcreteLoad:
                case LegActionTypes.ConcretePour:
                    return new Common.ProductsCompletedLegAction();
                    
                default:
                    throw new Exception(String.Format("Unknown Lag Action Type {0}", t));
            }
        }

        #endregion overrides
    }
}
