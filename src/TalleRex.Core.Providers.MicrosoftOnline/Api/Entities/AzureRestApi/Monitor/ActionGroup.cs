/*
 * Maps an action group resource, adding its properties to the id, location, type and name it
 * shares through BaseProperties.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class ActionGroup : BaseProperties
{
    /// <summary>
    /// JsonIgnore keeps this integer out of JSON both ways.
    /// </summary>
    [JsonIgnore] public int Id { get; set; }

    [JsonProperty("properties")] public ActionGroupProperties Properties { get; set; }
}
