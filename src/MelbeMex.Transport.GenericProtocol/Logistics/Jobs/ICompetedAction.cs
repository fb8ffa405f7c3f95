namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// A completed leg action (the name is spelled as its users spell it)
    /// </summary>
    public interface ICompetedAction : IPacketEncode
    {
        LegActionTypes LegActionType { get; }
    }
}
