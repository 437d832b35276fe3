/*
 * Extends the base GDAP access assignment with the "@odata.etag" value that the service returns
 * for each record.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap
{
    public class AccessAssignmentExt : AccessAssignment
    {
        [Newtonsoft.Json.JsonProperty("@odata.etag")]
        public string DataEtag { get; set; }
    }
}
