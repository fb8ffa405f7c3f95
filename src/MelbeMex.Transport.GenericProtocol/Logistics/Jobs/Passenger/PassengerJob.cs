/*
 * Extends a job with passenger data: a stop list id, passenger list entries, manual-stop settings
 * and a default stop radius. Encode writes the base job's fields and these into one body, prefixed
 * by a version and the body length. Decode reads the version to decide which fields exist, then
 * skips any unread bytes so later items stay aligned. Version 2 added the radius; older bodies
 * fall back to 50.
 */
using System;
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger
{
	public class PassengerJob : Job
	{
		private ListId _passengerStopListId;

		public ListId PassengerStopListId
		{
			get { return _passengerStopListId; }
			set { _passengerStopListId = value; }
		}
		private List<PassengerListItem> _passengerLists;

		public List<PassengerListItem> PassengerLists
		{
			get { return _passengerLists; }
			set { _passengerLists = value; }
		}
		bool _createManualStops;

		public bool CreateManualStops
		{
			get { return _createManualStops; }
			set { _createManualStops = value; }
		}

		int _minDistanceBetweenStops;

		public int MinDistanceBetweenStops
		{
			get { return _minDistanceBetweenStops; }
			set { _minDistanceBetweenStops = value; }
		}

		int _defaultRadius = 50;

		public int DefaultRadiusForStop
		{
			get { return _defaultRadius; }
			set { _defaultRadius = value; }
		}

		// Version 2 - Added default radius value
		// Version 1 - Original

		int _versionNumber = 2;

		/// <summary>
		/// Passenger jobs are not completed automatically when all their legs complete.
		/// </summary>
		public PassengerJob()
		{
			this.JobType = JobTypes.Passenger;
			_passengerStopListId = new ListId ();
			_passengerLists = new List<PassengerListItem>();

			this.CompleteJobWhenAllLegsAreComplete = false;
		}
			

		public override void Decode(byte[] data, ref int index)
		{
			int versionNumber = 0;
			int expectedBytes = 0;
			int startIndex = 0;

			// The version is kept here because it decides whether the radius field is present.
			versionNumber = BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;

			// The base job is decoded inside the framed body, matching Encode, which writes it
			// into the scratch stream.
			base.Decode (data, ref index);
			_passengerStopListId.Decode (data, ref index);
			int count = BaseLayer.Read2ByteInteger (data, ref index);
			// Clearing keeps a repeated decode from piling new items onto earlier ones.
			_passengerLists.Clear();
			for (int i = 0; i < count; i++)
			{
				PassengerListItem item = new PassengerListItem();
				item.Decode (data, ref index);
				_passengerLists.Add (item);
			}

			this.CreateManualStops = BaseLayer.ReadBool (data, ref index);
			this.MinDistanceBetweenStops = BaseLayer.Read4ByteInteger(data, ref index);

			// default in case older versions do not carry it
			_defaultRadius = 50;
			// A version 1 body ends after MinDistanceBetweenStops, so reading a radius there would
			// read past this body.
			if (versionNumber >= 2)
				this.DefaultRadiusForStop = BaseLayer.Read4ByteInteger(data, ref index);

			// For example, if the length is 60 and 56 bytes were read, index moves on 4 to where
			// the next item starts.
			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public override void Encode(MemoryStream stream)
		{
			using (MemoryStream tmpStream = new MemoryStream())
			{
			
				base.Encode(tmpStream);
		
				_passengerStopListId.Encode (tmpStream);
				BaseLayer.Write2ByteInteger (tmpStream, _passengerLists.Count);
				foreach(PassengerListItem item in _passengerLists)
				{
					item.Encode (tmpStream);
				}
	
				BaseLayer.WriteBool (tmpStream, this.CreateManualStops);
				BaseLayer.Write4ByteInteger (tmpStream, this.MinDistanceBetweenStops);
				// The radius is always written, so Encode always produces the version 2 layout.
				BaseLayer.Write4ByteInteger (tmpStream, this.DefaultRadiusForStop);

				BaseLayer.WriteMoreFlag (stream, _versionNumber);
				BaseLayer.WriteMoreFlag (stream, (int)tmpStream.Length);
				BaseLayer.CopyStream (tmpStream, stream);
			}
		}
	}
}
