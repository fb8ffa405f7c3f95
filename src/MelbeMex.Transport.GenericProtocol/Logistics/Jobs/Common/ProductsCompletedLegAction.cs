/*
 * Reads and writes a completed leg action holding a list of Product entries after the fields
 * CompletedAction encodes. Encode builds the base record, a 2-byte product count and each product
 * in a scratch stream. It then writes a version value, the scratch length and the bytes. Decode
 * must see that exact order: the version value and length, then the base record, then the count
 * and the items.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Container;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Common;


namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Common
{
    public class ProductsCompletedLegAction : CompletedAction
    {
        public ProductsCompletedLegAction()
        {
            this.products = new List<Product>();
            
        }

        List<Product> products;
        public List<Product> Products
        {
            get { return products; }
            set { products = value; }
        }

        int _versionNumber = 1;
        public override void Decode(byte[] data, ref int index)
        {
            BaseLayer.ReadMoreFlag(data, ref index);
            int dataLength = BaseLayer.ReadMoreFlag(data, ref index);
            int indexStart = index;

            // The base record is nested inside this record's length, so it must be decoded before
            // the product count.
            base.Decode(data, ref index);

            int productCount = BaseLayer.Read2ByteInteger(data, ref index);
            products.Clear();
            for (int i = 0; i < productCount; i++)
            {
                Product item = new Product();
                item.Decode(data, ref index);
                products.Add(item);
            }
            // If the declared length is smaller than what was read, index stays where reading
            // stopped, and nothing is rewound.
            int readLength = index - indexStart;
            if (dataLength > readLength)
                index += (dataLength - readLength);

        }


        public override void Encode(MemoryStream stream)
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                base.Encode(tempStream);
                
                BaseLayer.Write2ByteInteger(tempStream, this.products.Count);

                foreach (Product product in this.products)
                    product.Encode(tempStream);

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)tempStream.Length);
                BaseLayer.CopyStream(tempStream, stream);
            }
        }





    }
}
