/*
 * Kinds of job action, numbered from Accept at 0 to EditDocketNumber at 6.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum JobActionTypes
    {
        Accept,
        Reject,
        DispatchedQuestion,
        Delay,
        RequestCancel,
        AdditionalInfo,
        EditDocketNumber
    }
}
