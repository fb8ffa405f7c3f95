namespace MelbeMex.Transport.GenericProtocol.Logistics.Lists
{
    /// <summary>
    /// A passenger list: its zone token and list token pair
    /// </summary>
    public class PassengerListItem : ListId
    {
    }
}
