/*
 * Carries an update to one leg action of a dispatched job: the dispatch id, the leg action, its
 * completion details when finished, and odometer and total fuel readings. The data holds a 4-byte
 * dispatch id and a 1-byte leg action type. Next come the leg action's own encoding and, only for
 * a Complete or CompleteWithChanges status, the completed action's encoding. A 4-byte odometer and
 * a 4-byte fuel value end it. GetBytes builds this into Data for the base segment; DecodeData
 * reverses it, using the type byte to pick the pair of action classes before reading their bodies.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class UpdateLegActionSegment : SegmentLayer
    {
        private int _dispatchId;
        public int DispatchId { get { return _dispatchId; } set { _dispatchId = value; } }
        private ILegAction _legAction;
        public ILegAction LegAction { get { return _legAction; } set { _legAction = value; } }
        private ICompetedAction _completedLegAction;
        /// <summary>
        /// After decoding this is null unless the leg action's status is Complete or
        /// CompleteWithChanges.
        /// </summary>
        public ICompetedAction CompletedLegAction { get { return _completedLegAction; } set { _completedLegAction = value; } }
        private int _odometer;
        public int Odometer { get { return _odometer; } set { _odometer = value; } }
        private int _totalFuel;
        public int TotalFuel { get { return _totalFuel; } set { _totalFuel = value; } }

        public UpdateLegActionSegment()
        {
            Version = LogisticsGlobals.ProtocolVersion;
            Type = LogisticsSegmentTypes.UpdateLegAction;
        }

        public UpdateLegActionSegment(SegmentLayer segment)
        {
            // Segments of any other type are rejected, and Version comes from the source segment
            // rather than the current protocol version.
            if (segment.Type != LogisticsSegmentTypes.UpdateLegAction) throw new System.Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.UpdateLegAction, segment.Type));
            Version = segment.Version;
            Type = LogisticsSegmentTypes.UpdateLegAction;
            Data = segment.Data;
            DecodeData();
        }

        public override byte[] GetBytes()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                BaseLayer.Write4ByteInteger(stream, _dispatchId);
                // The type byte precedes the leg action body so the decoder can choose the class
                // before decoding it; _legAction must be set before GetBytes is called.
                stream.WriteByte((byte)_legAction.LegActionType);
                _legAction.Encode(stream);
                // The completed action is written only when one exists and the leg action is
                // complete. A complete leg action therefore needs CompletedLegAction set, because
                // DecodeData reads a completed action for every complete status and would
                // otherwise take the odometer bytes as one.
                if (_completedLegAction != null)
                {
                    if (_legAction.Status == LegActionStatus.Complete || _legAction.Status == LegActionStatus.CompleteWithChanges)
                    {
                        _completedLegAction.Encode(stream);
                    }
                }
                // Odometer and fuel always come last, so their offset depends on the lengths of
                // the action bodies written before them.
                BaseLayer.Write4ByteInteger(stream, _odometer);
                BaseLayer.Write4ByteInteger(stream, _totalFuel);
                Data = stream.ToArray();
                stream.Close();
                return base.GetBytes();
            }
        }

        public override int Decode(byte[] payload)
        {
            int result = base.Decode(payload);
            DecodeData();
            return result;
        }

        private void DecodeData()
        {
            int index = 0;
            _dispatchId = BaseLayer.Read4ByteInteger(Data, ref index);
            
            // Create the LegActionUpdate
            LegActionTypes legActionType = (LegActionTypes)(Data[index++]);
            // One byte selects the pair of classes below. A type not listed leaves both fields
            // unchanged, so on a new instance _legAction is still null when Decode is called on it
            // after the switch.
            switch (legActionType)
            {
                case LegActionTypes.PalletPickup:
                    _legAction = new Pallets.PalletsPickupAction();
                    _completedLegAction = new Pallets.PalletsPickupCompletedAction();
                    break;
                case LegActionTypes.PalletDelivery:
                    _legAction = new Pallets.PalletsDeliveryAction();
                    _completedLegAction = new Pallets.PalletsDeliveryCompletedAction();
                    break;
                case LegActionTypes.PalletQuestions:
                    _legAction = new Pallets.PalletsQuestionAction();
                    _completedLegAction = new Pallets.PalletsQuestionCompletedAction();
                    break;
                case LegActionTypes.Questions:
                    _legAction = new QuestionAction();
                    _completedLegAction = new QuestionCompletedAction();
                    break;
                case LegActionTypes.BinPickup:
                    _legAction = new Bin.BinPickupAction();
                    _completedLegAction = new Bin.BinPickupCompletedAction();
                    break;
                case LegActionTypes.Recovery:
                    _legAction = new Recovery.RecoveryLegAction();
                    _completedLegAction = new Recovery.RecoveryCompletedLegAction();
                    break;
                case LegActionTypes.PassengerStop:
                    _legAction = new Passenger.PassengerStopLegAction();
                    _completedLegAction = new Passenger.PassengerStopCompletedLegAction();
                    break;
                // Types with no extra fields use the generic LegAction and CompletedAction, with
                // the initializer recording which type each instance stands for.
                case LegActionTypes.Coupling:
                case LegActionTypes.Decoupling:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new CompletedAction { LegActionType = legActionType };
                    break;
                case LegActionTypes.BinPickupDrop:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new Bin.BinDropCompletedAction();
                    break;
                case LegActionTypes.BinTransferStation:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new Bin.BinTransferStationCompletedAction();
                    break;
                case LegActionTypes.TagLocation:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new TagLocationCompletedAction();
                    break;
                // Pickup and Deliver share the items classes and are told apart only by the
                // LegActionType set in the initializer.
                case LegActionTypes.Pickup:
                case LegActionTypes.Deliver:
                    _legAction = new Delivery.ItemsLegAction { LegActionType = legActionType };
                    _completedLegAction = new Delivery.ItemsCompletedLegAction { LegActionType = legActionType };
                    break;
                // Both trailer types decode a TrailerLegAction carrying a trailer id, but complete
                // with a plain CompletedAction.
                case LegActionTypes.AddTrailer:
                case LegActionTypes.DropTrailer:
                    _legAction = new Trailer.TrailerLegAction { LegActionType = legActionType };
                    _completedLegAction = new CompletedAction { LegActionType = legActionType };
                    break;
                case LegActionTypes.Service:
                    _legAction = new Service.ServiceLegAction();
                    _completedLegAction = new Service.ServiceCompletedLegAction();
                    break;
                case LegActionTypes.Mass:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new Delivery.MassCompletedLegAction();
                    break;
                case LegActionTypes.Alert:
                    _legAction = new Container.AlertLegAction();
                    _completedLegAction = new CompletedAction { LegActionType = legActionType };
                    break;
                case LegActionTypes.Container:
                    _legAction = new Container.ContainerLegAction();
                    _completedLegAction = new CompletedAction { LegActionType = legActionType };
                    break;
                case LegActionTypes.Photo:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new Delivery.PhotoCompletedLegAction();
                    break;
                case LegActionTypes.Ticket:
                    _legAction = new LegAction { LegActionType = legActionType };
                    _completedLegAction = new Bus.TicketCompletedLegAction();
                    break;
                // ConcreteLoad and ConcretePour build identical pairs apart from the type set on
                // the leg action.
                case LegActionTypes.ConcreteLoad:
                    _legAction = new Common.ProductLegAction { LegActionType = legActionType };
                    _completedLegAction = new Common.ProductsCompletedLegAction();
                    break;
                case LegActionTypes.ConcretePour:
                    _legAction = new Common.ProductLegAction { LegActionType = legActionType };
                    _completedLegAction = new Common.ProductsCompletedLegAction();
                    break;
            }

            // Decode the leg action
            _legAction.Decode(Data, ref index);
            // Decode the completed leg action if we have one
            if (_legAction.Status == LegActionStatus.Complete || _legAction.Status == LegActionStatus.CompleteWithChanges)
            {
                // Each action class consumes its own version and length envelope, leaving index at
                // the next field. For example, a completed Pickup reads the ItemsLegAction body
                // and then the ItemsCompletedLegAction body.
                _completedLegAction.Decode(Data, ref index);
            }
            else
                _completedLegAction = null;

            // Read after any completed action, in the same order GetBytes wrote them.
            _odometer = BaseLayer.Read4ByteInteger(Data, ref index);
            _totalFuel = BaseLayer.Read4ByteInteger(Data, ref index);
        }
    }
}
