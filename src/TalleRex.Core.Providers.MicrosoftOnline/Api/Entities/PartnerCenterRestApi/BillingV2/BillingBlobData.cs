namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2
{
    /// <summary>
    /// A downloaded export file: its blob (named without the .gz extension) and its decompressed bytes.
    /// </summary>
    public class BillingBlobData
    {
        public BillingBlob BillingBlob { get; set; }
        public byte[] FileData { get; set; }
    }
}
