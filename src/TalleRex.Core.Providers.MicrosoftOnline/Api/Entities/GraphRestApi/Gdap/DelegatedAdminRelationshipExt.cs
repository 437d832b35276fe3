/*
 * Extends the base delegated admin relationship with the "@odata.etag" value that Graph reports
 * for each record.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap
{
    public class DelegatedAdminRelationshipExt : DelegatedAdminRelationship
    {
        [Newtonsoft.Json.JsonProperty("@odata.etag")]
        public string DataEtagOrigin { get; set; }
    }
}
