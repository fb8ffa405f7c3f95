/*
 * The two states of a job action: NotStarted is 0 and Complete is 1.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum JobActionStatus
    {
        NotStarted,
        Complete
    }
}
