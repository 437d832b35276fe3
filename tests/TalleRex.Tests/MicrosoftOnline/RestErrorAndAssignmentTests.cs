using System.Net;
using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;

namespace TalleRex.Tests.MicrosoftOnline;

public class RestErrorAndAssignmentTests
{
    // Exposes the protected error handling of the request managers.
    private sealed class PartnerCenterManager() : PartnerCenterRestApiRequestManager("https://api.partnercenter.microsoft.com/")
    {
        public void Fail(HttpResponseMessage response) => HandleErrorResponse(response);
    }

    private sealed class AzureManager : AzureRestApiRequestManager
    {
        public void Fail(HttpResponseMessage response) => HandleErrorResponse(response);
    }

    [Fact]
    public async Task A_JObject_body_is_posted_as_its_json()
    {
        var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var received = Task.Run(async () =>
        {
            var context = await listener.GetContextAsync();
            var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync("{}"u8.ToArray());
            context.Response.Close();
            return body;
        });

        // The Cost Management query's body, as AzureRestApiClientCostManagement builds it.
        await new AzureManager().Post<Newtonsoft.Json.Linq.JObject>($"http://127.0.0.1:{port}/query", null, "application/json",
            (object)new Newtonsoft.Json.Linq.JObject { ["timePeriod"] = new Newtonsoft.Json.Linq.JObject { ["from"] = "2026-12-01T00:00:00Z" } });

        Assert.Equal("""{"timePeriod":{"from":"2026-12-01T00:00:00Z"}}""", await received);
    }

    private static HttpResponseMessage Response(HttpStatusCode status, string body) =>
        new(status) { Content = new StringContent(body) };

    [Fact]
    public void GraphErrorBody_GivesMessageWithCodeAndDetails()
    {
        var body = """{"error":{"code":"Request_BadRequest","message":"Invalid value","details":[{"code":"x","message":"bad","target":"mail"}]}}""";

        Assert.Equal("Invalid value (code: Request_BadRequest, details: x: bad (target: mail))",
            RestApiCalls.GetHttpShortErrorMessage(body));
    }

    [Fact]
    public void OAuthErrorDescription_WinsOverGraphError()
    {
        Assert.Equal("AADSTS700016", RestApiCalls.GetHttpShortErrorMessage("""{"error_description":"AADSTS700016","error":{"message":"m"}}"""));
    }

    [Fact]
    public void NonJsonErrorBody_IsCutAt500Characters()
    {
        var message = RestApiCalls.GetHttpShortErrorMessage("<" + new string('x', 600));

        Assert.Equal(503, message.Length);
        Assert.EndsWith("...", message);
    }

    [Theory]
    [InlineData("""{"code":"600"}""", 600)]
    [InlineData("""{"code":"NotFound"}""", null)]
    [InlineData("not json", null)]
    public void PartnerCenterErrorCode_IsTheNumericCode(string body, int? expected)
    {
        Assert.Equal(expected, RestApiCalls.GetPartnerCenterErrorCode(body));
    }

    [Fact]
    public void RetryAfterHeader_GivesDelayInMilliseconds()
    {
        var model = new TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.RestApiErrorModel
        {
            HasErrors = true,
            ErrorHeaders = new Dictionary<string, string> { ["Retry-After"] = "5" }
        };

        var delay = 0;
        Assert.True(RestApiCalls.CheckRetryAfterError(model, ref delay));
        Assert.Equal(5000, delay);
        model.HasErrors = false;
        Assert.False(RestApiCalls.CheckRetryAfterError(model, ref delay));
    }

    [Fact]
    public void PartnerCenterErrorBody_BecomesExceptionWithItsCodeAndDescription()
    {
        var ex = Assert.Throws<PartnerCenterRestApiException>(() => new PartnerCenterManager()
            .Fail(Response(HttpStatusCode.BadRequest, """{"code":600,"description":"Customer not found"}""")));

        Assert.Equal(400, ex.Code);
        Assert.Equal("600", ex.ErrorCode);
        Assert.Equal("Customer not found", ex.Message);
    }

    [Fact]
    public void AzureErrorBody_BecomesExceptionWithArmCodeAndMessage()
    {
        var ex = Assert.Throws<AzureRestApiException>(() => new AzureManager()
            .Fail(Response(HttpStatusCode.Conflict, """{"error":{"code":"ScopeLocked","message":"locked"}}""")));

        Assert.Equal(409, ex.Code);
        Assert.Equal("ScopeLocked", ex.ErrorCode);
        Assert.Equal("locked", ex.Message);
    }

    [Fact]
    public void AzureNonJsonErrorBody_KeepsStatusAndText()
    {
        var ex = Assert.Throws<AzureRestApiException>(() => new AzureManager()
            .Fail(Response(HttpStatusCode.BadGateway, "upstream down")));

        Assert.Equal("BadGateway", ex.ErrorCode);
        Assert.Equal("502 BadGateway upstream down", ex.Message);
    }

    [Fact]
    public void AssignmentTarget_IsReadAsTheSubtypeItsODataTypeNames()
    {
        var json = """{"intent":"required","target":{"@odata.type":"#microsoft.graph.groupAssignmentTarget","groupId":"g1"}}""";

        var assignment = JsonConvert.DeserializeObject<AppAssignmentApi>(json)!;

        Assert.Equal("g1", Assert.IsType<GroupAssignmentTarget>(assignment.Target).GroupId);
    }

    [Fact]
    public void AllDevicesTarget_IsWrittenWithItsODataType()
    {
        var json = JsonConvert.SerializeObject(new AllDevicesAssignmentTarget());

        Assert.Contains("\"@odata.type\":\"#microsoft.graph.allDevicesAssignmentTarget\"", json);
    }

    [Fact]
    public void OtherException_BecomesBusinessErrorWithGivenCode()
    {
        var ex = Assert.Throws<BusinessErrorException>(() => new InvalidOperationException("boom").ThrowBusinessErrorExceptionOrRethrow("SetLicense"));

        var error = Assert.Single(ex.Errors!);
        Assert.Equal(("SetLicense", "boom"), (error.Code, error.Message));
    }

    [Fact]
    public void OAuthErrorWithoutDescription_IsReturnedWhole()
    {
        var body = """{"error":"invalid_grant"}""";

        Assert.Equal(body, RestApiCalls.GetHttpShortErrorMessage(body));
    }

    [Fact]
    public void GraphErrorDataInPlainText_KeepsKeyAndText()
    {
        var oDataError = new Microsoft.Graph.Models.ODataErrors.ODataError
        {
            Error = new Microsoft.Graph.Models.ODataErrors.MainError
            {
                Code = "Request_BadRequest", Message = "Invalid value",
                AdditionalData = new Dictionary<string, object> { ["reason"] = "quota exceeded" }
            }
        };

        var ex = oDataError.GetBusinessErrorException();

        Assert.Equal(("reason", "quota exceeded"), (ex.Errors![1].Code, ex.Errors[1].Message));
    }
}
