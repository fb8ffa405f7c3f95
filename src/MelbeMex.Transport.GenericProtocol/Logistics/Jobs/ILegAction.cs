/*
 * Contract for an encodable leg action that exposes its type and status, plus a handler delegate
 * that takes one.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public delegate void LegActionEvent(ILegAction action);

    public interface ILegAction : IPacketEncode
    {
        LegActionTypes LegActionType { get; }
        LegActionStatus Status { get; }
    }
}
