/*
 * Holds the settings of a delivery job and converts them to and from bytes, on top of the fields
 * the Job base class handles. Encode writes a version number, then a byte length, then a body. The
 * body holds the base job fields followed by this class's own fields, and Decode reads the same
 * layout back. Decode reads a field added in a later version only when the stored version is at
 * least the version that added it. The length lets Decode skip any trailing bytes it has no reader
 * for.
 */
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery
{
    public class DeliveryJob : Job
    {
        private bool _autoComplete;
        /// <summary>
        /// Setting AutoComplete also sets the inherited CompleteJobWhenAllLegsAreComplete flag, so
        /// through this property the two always change together.
        /// </summary>
        public bool AutoComplete { get { return _autoComplete; } set { _autoComplete = value; CompleteJobWhenAllLegsAreComplete = _autoComplete; } }
        private ListId _itemsListId;
        public ListId ItemsListId { get { return _itemsListId; } set { _itemsListId = value; } }
        private ListId _pickupCustomersListId;
        public ListId PickupCustomersListId { get { return _pickupCustomersListId; } set { _pickupCustomersListId = value; } }
        private ListId _pickupQuestionsId;
        public ListId PickupQuestionsId { get { return _pickupQuestionsId; } set { _pickupQuestionsId = value; } }
        private ListId _deliveryCustomersListId;
        public ListId DeliveryCustomersListId { get { return _deliveryCustomersListId; } set { _deliveryCustomersListId = value; } }
        private ListId _deliveryQuestionsId;
        public ListId DeliveryQuestionsId { get { return _deliveryQuestionsId; } set { _deliveryQuestionsId = value; } }
        private bool _driverCanCreateLegs;
        public bool DriverCanCreateLegs { get { return _driverCanCreateLegs; } set { _driverCanCreateLegs = value; } }
        private bool _driverCanCreateActions;
        public bool DriverCanCreateActions { get { return _driverCanCreateActions; } set { _driverCanCreateActions = value; } }
        private bool _totalWeightRequired;
        public bool TotalWeightRequired { get { return _totalWeightRequired; } set { _totalWeightRequired = value; } }
        private ListId _delayQuestionsId;
        public ListId DelayQuestionsId { get { return _delayQuestionsId; } set { _delayQuestionsId = value; } }
        private MassDeclarationRequired _massDeclarationRequired;
        public MassDeclarationRequired MassDecRequired { get { return _massDeclarationRequired; } set { _massDeclarationRequired = value; } }
        private ListId _rejectQuestionsId;
        public ListId RejectQuestionsId { get { return _rejectQuestionsId; } set { _rejectQuestionsId = value; } }

        /// <summary>
        /// Encode always stamps the body with 5 and writes every field up to the reject questions
        /// list; Decode handles lower versions by reading fewer fields.
        /// </summary>
        private int _versionNumber = 5;
        /// <summary>
        /// Each ListId gets an instance here so Encode has an object to call on before any property
        /// is assigned, and mass declaration starts at No.
        /// </summary>
        public DeliveryJob()
        {
            JobType = JobTypes.Delivery;
            _itemsListId = new ListId();
            _pickupCustomersListId = new ListId();
            _pickupQuestionsId = new ListId();
            _deliveryCustomersListId = new ListId();
            _deliveryQuestionsId = new ListId();
            _delayQuestionsId = new ListId();
            _massDeclarationRequired = MassDeclarationRequired.No;
            _rejectQuestionsId = new ListId();
        }

        public override void Decode(byte[] data, ref int index)
        {
            // The version and body length come before the body and must be read first, so startIdx
            // marks the point the length is counted from.
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            // Read through the property after base.Decode has run, so
            // CompleteJobWhenAllLegsAreComplete follows the decoded value.
            AutoComplete = BaseLayer.ReadBool(data, ref index);
            _itemsListId.Decode(data, ref index);
            _pickupCustomersListId.Decode(data, ref index);
            _pickupQuestionsId.Decode(data, ref index);
            _deliveryCustomersListId.Decode(data, ref index);
            _deliveryQuestionsId.Decode(data, ref index);
            // Later-version fields are reset before the version checks, so decoding an older body
            // into a reused object gives defaults rather than values from an earlier decode; the
            // delay and reject lists become new ListId(-1, -1) instead of the parameterless
            // default.
            _driverCanCreateLegs = _driverCanCreateActions = _totalWeightRequired = false;
            _delayQuestionsId = new ListId(-1, -1);
            _massDeclarationRequired = MassDeclarationRequired.No;
            _rejectQuestionsId = new ListId(-1, -1);
            // Each nested check adds the fields of one version: a version 3 body reads the two
            // driver flags, the total weight flag and the delay questions list, while mass
            // declaration stays No and the reject list stays ListId(-1, -1).
            if (version >= 2)
            {
                _driverCanCreateLegs = BaseLayer.ReadBool(data, ref index);
                _driverCanCreateActions = BaseLayer.ReadBool(data, ref index);
                if (version >= 3)
                {
                    _totalWeightRequired = BaseLayer.ReadBool(data, ref index);
                    _delayQuestionsId.Decode(data, ref index);
                    if (version >= 4)
                    {
                        // Stored as a single byte and cast straight to the enum with no range
                        // check.
                        _massDeclarationRequired = (MassDeclarationRequired)data[index++];
                        if (version >= 5)
                        {
                            _rejectQuestionsId.Decode(data, ref index);
                        }
                    }
                }
            }

            // Bytes the length covers beyond those consumed are skipped: with length 40 and 33
            // bytes read, index moves on by 7. When length is not larger, index stays where
            // reading stopped.
            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public override void Encode(System.IO.MemoryStream stream)
        {
            // The body is built in a separate stream because its length has to be written before
            // it.
            using (System.IO.MemoryStream newStream = new System.IO.MemoryStream())
            {
                base.Encode(newStream);

                BaseLayer.WriteBool(newStream, _autoComplete);
                _itemsListId.Encode(newStream);
                _pickupCustomersListId.Encode(newStream);
                _pickupQuestionsId.Encode(newStream);
                _deliveryCustomersListId.Encode(newStream);
                _deliveryQuestionsId.Encode(newStream);
                BaseLayer.WriteBool(newStream, _driverCanCreateLegs);
                BaseLayer.WriteBool(newStream, _driverCanCreateActions);
                BaseLayer.WriteBool(newStream, _totalWeightRequired);
                _delayQuestionsId.Encode(newStream);
                newStream.WriteByte((byte)_massDeclarationRequired);
                _rejectQuestionsId.Encode(newStream);

                // Header and body reach the caller's stream only once the body is complete, in the
                // order Decode reads them.
                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
