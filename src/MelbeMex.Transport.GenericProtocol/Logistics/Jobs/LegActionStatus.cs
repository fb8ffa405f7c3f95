/*
 * Leg action states: NotStarted is 0, Complete is 1 and CompleteWithChanges is 2.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum LegActionStatus
    {
        NotStarted,
        Complete,
        CompleteWithChanges
    }
}
