/*
 * Leg kinds. Leg sends the value as one byte, with PassengerStop as 0.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum LegTypes
    {
        PassengerStop
    }
}
