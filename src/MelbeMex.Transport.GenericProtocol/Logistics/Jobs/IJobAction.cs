/*
 * Contract for an encodable job action that exposes its type and status, plus a handler delegate
 * that takes one.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public delegate void JobActionEvent(IJobAction action);

    public interface IJobAction : IPacketEncode
    {
        JobActionTypes JobActionType { get; }
        JobActionStatus Status { get; }
    }
}
