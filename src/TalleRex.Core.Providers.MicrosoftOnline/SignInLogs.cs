/*
 * Deserialization shape for one page of sign-in logs; NextLink stays null when the response omits
 * it.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
public class SignInLogs
{
    [JsonProperty("value")] public SignInLogModel[] Value { get; set; }
    [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
}
