/*
 * Extends a leg with a passenger stop id and passenger list entries. These are serialized as a
 * versioned, length-framed body that also holds the base leg's fields. Decode reads the framing,
 * the base leg, the stop id and a 2-byte count of list items, then skips any unread bytes of the
 * body.
 */
using System;
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger
{
	public class PassengerStopLeg : Leg
	{
		//ID	Length	Contents
		//	Passenger Stop Id	4	Integer
		//Passenger List	--	[2 Byte - count of following item] 2nd Byte - MSB set zone token - LSB set list token[X Bytes - list token] pair X counts.

		private int _passengerStopId;

		public int PassengerStopId
		{
			get { return _passengerStopId; }
			set { _passengerStopId = value; }
		}

		private List<PassengerListItem> _passengerLists;

		public List<PassengerListItem> PassengerLists
		{
			get { return _passengerLists; }
			set { _passengerLists = value; }
		}

		int _versionNumber = 1;

		/// <summary>
		/// A passenger stop leg does not complete itself when all of its actions are done.
		/// </summary>
		public PassengerStopLeg()
		{
			LegType = LegTypes.PassengerStop;
			_passengerLists = new List<PassengerListItem> ();

			this.CompleteLegWhenAllActionsAreComplete = false;
		}

		public override void Decode (byte[] data, ref int index)
		{
			int expectedBytes = 0;
			int startIndex = 0;

			// The first flag is the version; the second read replaces it with the body length,
			// which is the value used for skipping.
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;

			base.Decode (data, ref index);

			_passengerStopId = BaseLayer.Read4ByteInteger (data, ref index); 
			int count = BaseLayer.Read2ByteInteger (data, ref index);
			// Clearing first means that decoding into a reused object does not keep old items.
			_passengerLists.Clear();
			for (int i = 0; i < count; i++)
			{
				PassengerListItem item = new PassengerListItem();
				item.Decode (data, ref index);
				_passengerLists.Add (item);
			}

			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public override void Encode (MemoryStream stream)
		{
			// The body is built separately because its length is written before it.
			using (MemoryStream tmpStream = new MemoryStream())
			{
			
				base.Encode(tmpStream);
		
				BaseLayer.Write4ByteInteger (tmpStream, _passengerStopId);
				BaseLayer.Write2ByteInteger (tmpStream, _passengerLists.Count);
				foreach(PassengerListItem item in _passengerLists)
				{
					item.Encode (tmpStream);
				}
			
				BaseLayer.WriteMoreFlag (stream, _versionNumber);
				BaseLayer.WriteMoreFlag (stream, (int)tmpStream.Length);
				BaseLayer.CopyStream (tmpStream, stream);
			}
		}
	}
}
