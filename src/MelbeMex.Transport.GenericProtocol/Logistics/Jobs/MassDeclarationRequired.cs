/*
 * Whether a mass declaration is needed: No is 0 and Yes is 1.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum MassDeclarationRequired
    {
        No,
        Yes
    }
}
