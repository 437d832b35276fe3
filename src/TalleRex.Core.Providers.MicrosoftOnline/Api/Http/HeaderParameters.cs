namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

/// <summary>
/// Request headers, name to value, that a REST caller adds to each request it sends.
/// </summary>
public class HeaderParameters : Dictionary<string, string>
{
}
