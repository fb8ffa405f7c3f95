/*
 * Leg progress, from NotStarted at 0 through Started and Arrived to Complete at 3.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum LegStatus
    {
        NotStarted,
        Started,
        Arrived,
        Complete
    }
}
