using System.Text.Json;
using TalleRex.Core.Providers.DNS.Cloudflare;
using TalleRex.Core.Providers.DNS.Cloudflare.Models;

namespace TalleRex.Tests.Providers;

public class CloudflareApiTests
{
    [Fact]
    public void Api_envelope_parses_success_result_and_errors()
    {
        var ok = JsonSerializer.Deserialize<CloudflareApiResponse<List<CloudflareZone>>>(
            "{\"success\":true,\"errors\":[],\"result\":[{\"id\":\"z1\",\"name\":\"example.com\"}]}")!;
        var failed = JsonSerializer.Deserialize<CloudflareApiResponse<JsonElement>>(
            "{\"success\":false,\"errors\":[{\"code\":9109,\"message\":\"Invalid access token\"}],\"result\":null}")!;

        Assert.True(ok.Success);
        Assert.Equal(("z1", "example.com"), (ok.Result![0].Id, ok.Result[0].Name));
        Assert.False(failed.Success);
        Assert.Equal("9109: Invalid access token", CloudflareApiException.BuildRawErrorString(failed.Errors));
    }

    [Fact]
    public void Raw_error_string_joins_pairs_and_is_empty_without_errors()
    {
        var errors = new[] { new CloudflareApiError { Code = 1000, Message = "x" }, new CloudflareApiError { Code = 1001, Message = "y" } };

        Assert.Equal("1000: x; 1001: y", CloudflareApiException.BuildRawErrorString(errors));
        Assert.Equal(string.Empty, CloudflareApiException.BuildRawErrorString(null));
    }
}
