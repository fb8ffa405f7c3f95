/*
 * Job progress: NotStarted is 0, Started is 1 and Complete is 2.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum JobStatus
    {
        NotStarted,
        Started,
        Complete
    }
}
