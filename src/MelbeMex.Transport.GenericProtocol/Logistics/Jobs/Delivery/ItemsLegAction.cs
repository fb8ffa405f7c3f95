/*
 * Describes a pickup or deliver leg action as a list of pallet loads plus two skip flags. It
 * converts these to and from a versioned, length-prefixed body that follows the LegAction base
 * fields. Decode reads the count and the loads, reads the flags only for a version 2 or later
 * body, and skips any unread bytes the length still covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery
{
    public class ItemsLegAction : LegAction
    {
        private List<PalletLoad> _items;
        public List<PalletLoad> Items { get { return _items; } set { _items = value; } }
        private bool _skipStart;
        public bool SkipStart { get { return _skipStart; } set { _skipStart = value; } }
        private bool _skipArrive;
        public bool SkipArrive { get { return _skipArrive; } set { _skipArrive = value; } }

        private int _versionNumber = 2;
        public ItemsLegAction()
        {
            _items = new List<PalletLoad>();
        }

        public override void Decode(byte[] data, ref int index)
        {
            int version = BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            // The count is a 2-byte value and the list is cleared in place, so earlier references
            // to Items see the newly decoded loads.
            int count = BaseLayer.Read2ByteInteger(data, ref index);
            _items.Clear();
            for (int x = 0; x < count; x++)
            {
                PalletLoad palletLoad = new PalletLoad();
                palletLoad.Decode(data, ref index);
                _items.Add(palletLoad);
            }

            // For a version 1 body both skip flags keep the values they had before Decode.
            if (version >= 2)
            {
                _skipStart = BaseLayer.ReadBool(data, ref index);
                _skipArrive = BaseLayer.ReadBool(data, ref index);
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

                BaseLayer.Write2ByteInteger(newStream, _items.Count);
                foreach (var item in _items)
                {
                    item.Encode(newStream);
                }
                // The flags follow the loads, the position Decode expects for version 2, which is
                // the version Encode always writes.
                BaseLayer.WriteBool(newStream, _skipStart);
                BaseLayer.WriteBool(newStream, _skipArrive);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int) newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }    
    }
}
