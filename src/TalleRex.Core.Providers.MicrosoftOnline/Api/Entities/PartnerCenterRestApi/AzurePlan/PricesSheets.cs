/*
 * Declares no members, so an instance holds no JSON data.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan;

public class PricesSheets
{

}
