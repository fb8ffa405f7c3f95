/*
 * What happened at a passenger stop, from Normal at 0 to DroppedOffOutsideProposed at 4.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum PassengerStopAction
    {
        Normal,
        AddPassenger,
        RefusePickup,
        RemovePassenger,
        DroppedOffOutsideProposed
    }
}
