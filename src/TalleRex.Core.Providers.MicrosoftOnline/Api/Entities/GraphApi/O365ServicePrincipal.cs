namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi
{
    /// <summary>
    /// A service principal of the tenant.
    /// </summary>
    public class O365ServicePrincipal
    {
        public string ObjectId { get; set; }
    }
}
