/*
 * Holds the pallet loads and total weight recorded when an items leg action is completed, and
 * converts them to and from a versioned, length-prefixed body that follows the CompletedAction
 * base fields. The body holds a 2-byte item count, then each PalletLoad in turn, then, from
 * version 2, a 4-byte total weight.
 */
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery
{
    public class ItemsCompletedLegAction : CompletedAction 
    {
        private List<PalletLoad> _items;
        private int _totalWeight;
        public List<PalletLoad> Items { get { return _items; } set { _items = value; } }
        public int TotalWeight { get { return _totalWeight; } set { _totalWeight = value; } }

        private int _versionNumber = 2;
        public ItemsCompletedLegAction()
        {
            _items = new List<PalletLoad>();
        }

        public override void Decode(byte[] data, ref int index)
        {
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            // Items is cleared in place rather than replaced, so a list obtained earlier from
            // Items sees the decoded loads; a count of 3 decodes three PalletLoad objects in
            // stored order.
            int count = BaseLayer.Read2ByteInteger(data, ref index);
            _items.Clear();
            for (int x = 0; x < count; x++)
            {
                PalletLoad palletLoad = new PalletLoad();
                palletLoad.Decode(data, ref index);
                _items.Add(palletLoad);
            }

            // A version 1 body has no weight, so _totalWeight keeps its previous value.
            if (version >= 2)
            {
                _totalWeight = BaseLayer.Read4ByteInteger(data, ref index);
            }

            int bytesRead = index - startIdx;
            if (length > bytesRead)
            {
                index += (length - bytesRead);
            }
        }

        public override void Encode(System.IO.MemoryStream stream)
        {
            using (System.IO.MemoryStream newStream = new System.IO.MemoryStream())
            {
                base.Encode(newStream);

                // The count goes out as 2 bytes, matching the read in Decode, and Encode always
                // adds the weight and stamps version 2.
                BaseLayer.Write2ByteInteger(newStream, _items.Count);
                foreach (var item in _items)
                {
                    item.Encode(newStream);
                }
                BaseLayer.Write4ByteInteger(newStream, _totalWeight);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
