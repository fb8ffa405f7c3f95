/*
 * Contract for an encodable completed job action that reports its JobActionTypes value.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public interface ICompletedJobAction : IPacketEncode
    {
        JobActionTypes JobActionType { get; }
    }
}
