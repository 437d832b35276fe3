namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// An item a service provider keeps for a hosting package (a DNS zone, a statistics site, ...).
    /// </summary>
    public class ServiceProviderItem
    {
        public int Id { get; set; }

        public int PackageId { get; set; }

        public int ServiceId { get; set; }

        public string Name { get; set; }
    }
}
