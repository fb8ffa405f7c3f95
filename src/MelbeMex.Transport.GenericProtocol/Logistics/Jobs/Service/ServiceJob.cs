/*
 * Holds two lists of parts-list ids for a service job, one for dispatch and one for the driver. It
 * converts them to and from a versioned, length-prefixed body that follows the Job base fields.
 * Each list is written as a 2-byte count followed by each ListId's own encoding, with the dispatch
 * list first.
 */
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Service
{
    public class ServiceJob : Job
    {
        private List<ListId> _partsListForDispatch;
        private List<ListId> _partsListForDriver;
        public List<ListId> PartsListForDispatch { get { return _partsListForDispatch; } set { _partsListForDispatch = value; } }
        public List<ListId> PartsListForDriver { get { return _partsListForDriver; } set { _partsListForDriver = value; } }

        private int _versionNumber = 1;
        public ServiceJob()
        {
            JobType = JobTypes.Service;
            _partsListForDispatch = new List<ListId>();
            _partsListForDriver = new List<ListId>();
        }

        public override void Decode(byte[] data, ref int index)
        {
            // The version is read only to move past it, since version 1 has no optional fields to
            // select.
            BaseLayer.ReadMoreFlag(data, ref index);
            int length = BaseLayer.ReadMoreFlag(data, ref index);
            int startIdx = index;

            base.Decode(data, ref index);

            // Both lists are replaced with new instances, so references taken earlier from the
            // properties keep their old contents.
            _partsListForDispatch = new List<ListId>();
            _partsListForDriver = new List<ListId>();

            // Counts are 2-byte values; a count of 0 leaves the list empty and moves straight on
            // to the next count.
            int count = BaseLayer.Read2ByteInteger(data, ref index);
            for (int x = 0; x < count; x++)
            {
                ListId newId = new ListId();
                newId.Decode(data, ref  index);
                _partsListForDispatch.Add(newId);
            }

            count = BaseLayer.Read2ByteInteger(data, ref index);
            for (int x = 0; x < count; x++)
            {
                ListId newId = new ListId();
                newId.Decode(data, ref index);
                _partsListForDriver.Add(newId);
            }

            // Bytes the length covers beyond those read are skipped, leaving index at the start of
            // whatever follows this job.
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

                BaseLayer.Write2ByteInteger(newStream, _partsListForDispatch.Count);
                foreach (var listItem in _partsListForDispatch)
                {
                    listItem.Encode(newStream);
                }

                BaseLayer.Write2ByteInteger(newStream, _partsListForDriver.Count);
                foreach (var listItem in _partsListForDriver)
                {
                    listItem.Encode(newStream);
                }

                BaseLayer.WriteMoreFlag(stream, _versionNumber);
                BaseLayer.WriteMoreFlag(stream, (int)newStream.Length);
                BaseLayer.CopyStream(newStream, stream);
            }
        }
    }
}
