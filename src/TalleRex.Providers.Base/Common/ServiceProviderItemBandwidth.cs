namespace TalleRex.Providers.Base.Common
{
    public class ServiceProviderItemBandwidth
    {
        public int ItemId { get; set; }
    }
}
