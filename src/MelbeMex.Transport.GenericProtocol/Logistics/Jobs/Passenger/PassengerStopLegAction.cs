/*
 * Extends a leg action with the passenger and the organisation it concerns, each as a list id plus
 * a 4-byte id, and the kind of passenger event as one byte. Encode writes the base action and
 * these fields into a scratch stream, then emits the version, the body length and the body. Decode
 * reads the same sequence and skips any bytes left in the body.
 */
using System;
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger
{
	public class PassengerStopLegAction : LegAction
	{
		// ID	Length	Contents
		// Passenger List Id Token	--	List token with zone MSB set
		// Passenger Id	4	Integer
		// Organisation List	--	List token with zone MSB set
		// Organisation Id	4	Integer
		// Passenger Action	1	Normal, AddPassenger, RefusePickup, RemovePassenger, DroppedOffOutsideProposed

		ListId _passengerListId;

		public ListId PassengerListId
		{
			get { return _passengerListId; }
			set { _passengerListId = value; }
		}
		int _passengerId;

		public int PassengerId
		{
			get { return _passengerId; }
			set { _passengerId = value; }
		}
		ListId _organisationListId;

		public ListId OrganisationListId
		{
			get { return _organisationListId; }
			set { _organisationListId = value; }
		}
		int _organisationId;

		public int OrganisationId
		{
			get { return _organisationId; }
			set { _organisationId = value; }
		}
		PassengerStopAction _passengerStopAction;

		public PassengerStopAction PassengerStopAction
		{
			get { return _passengerStopAction; }
			set { _passengerStopAction = value; }
		}

		int _versionNumber = 1;

		
		/// <summary>
		/// Both ids start at -1, and both list ids start as new ListId objects that Decode fills in
		/// place.
		/// </summary>
		public PassengerStopLegAction()
		{
			LegActionType = LegActionTypes.PassengerStop;
			_passengerListId = new ListId ();
			_passengerId = -1;
			_organisationListId  = new ListId ();
			_organisationId = -1;
		}

		public override void Decode(byte[] data, ref int index)
		{
			int expectedBytes = 0;
			int startIndex = 0;

			// The second flag is the body length; startIndex marks the start of the body for the
			// skip at the end.
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;

			// The base action comes first inside the body, matching Encode, which writes it to the
			// scratch stream before these fields.
			base.Decode(data, ref index);
			_passengerListId.Decode (data, ref index);
			_passengerId = BaseLayer.Read4ByteInteger (data, ref index);
			_organisationListId.Decode (data, ref index);
			_organisationId = BaseLayer.Read4ByteInteger (data, ref index);
			_passengerStopAction = (PassengerStopAction) data[index++];

			// For example, a body length of 40 with 35 bytes read moves index on 5.
			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public override void Encode(MemoryStream stream)
		{
			using (MemoryStream tmpStream = new MemoryStream())
			{
				base.Encode(tmpStream);
			
				_passengerListId.Encode (tmpStream);
				BaseLayer.Write4ByteInteger (tmpStream, _passengerId);
				_organisationListId.Encode (tmpStream);
				BaseLayer.Write4ByteInteger (tmpStream, _organisationId);
				// The passenger action is written last, so it is the final byte of the body.
				tmpStream.WriteByte ((byte)_passengerStopAction);
			
				BaseLayer.WriteMoreFlag (stream, _versionNumber);
				BaseLayer.WriteMoreFlag (stream, (int)tmpStream.Length);
				BaseLayer.CopyStream (tmpStream, stream);
			}
		}
	}
}
