/*
 * Job kinds. Job writes the value as one byte, so Delivery is 0 and Bin is 5.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum JobTypes
    {
        Delivery,
        Trailer,
        Passenger,
        Service,
        Concrete,
        Bin
    }
}
