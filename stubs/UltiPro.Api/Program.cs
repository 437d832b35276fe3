// Plain stand-in of UltiPro's (UKG Pro's) web API (see UltiPro.Api.csproj): the calls that the Enterprise Server's UltiPro
// sync makes. personnel/v1/person-details and personnel/v1/employment-details list the account's employees a page at a time
// (page, per_Page; a short page is the last), the first with each employee's person fields (employeeId, firstName, lastName,
// emailAddress, emailAddressAlternate, mobilePhone, dateOfBirth), the second with the others (employeeId, employeeNumber,
// employeeStatusCode, jobDescription, departmentDescription, primaryWorkLocationCode, primaryWorkLocationDescription,
// workPhoneNumber, originalHireDate, supervisorEmployeeId). A request without the account's API user and password (Basic)
// and its customer API key (US-Customer-Api-Key header) is 401. The account comes from a seed file (the `Seed` setting,
// e.g. --Seed ultipro.json: {"userName":"api","password":"p","apiKey":"K1","employees":[{"employeeId":"E1",
// "emailAddress":"ann@acme.test","jobDescription":"Engineer"}]}); kept in memory for the life of the process.
// Start: dotnet run --project stubs/UltiPro.Api --urls http://127.0.0.1:8168 --Seed <file> (then
// Connectors:UltiPro:ApiBaseUrl http://127.0.0.1:8168).
using System.Text;
using System.Text.Json.Nodes;

namespace UltiPro.Api;

public static class Program
{
    private static readonly string[] PersonFields = ["employeeId", "firstName", "lastName", "emailAddress", "emailAddressAlternate", "mobilePhone", "dateOfBirth"];

    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var account = builder.Configuration["Seed"] is { Length: > 0 } seed ? JsonNode.Parse(File.ReadAllText(seed))!.AsObject() : new JsonObject();
        var signIn = $"{account["userName"]}:{account["password"]}";
        var key = account["apiKey"]?.GetValue<string>() ?? "";
        var employees = (account["employees"]?.AsArray() ?? []).Select(e => e!.AsObject()).ToList();
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var auth = context.Request.Headers.Authorization.ToString();
            var given = "";
            if (auth.StartsWith("Basic ", StringComparison.Ordinal))
            {
                try { given = Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..])); }
                catch (FormatException) { }
            }
            if (key.Length == 0 || given != signIn || context.Request.Headers["US-Customer-Api-Key"].ToString() != key)
                await Results.Json(new { statusCode = 401, message = "Authorization has been denied for this request." }, statusCode: 401).ExecuteAsync(context);
            else
                await next();
        });
        app.MapGet("/personnel/v1/person-details", (int? page, int? per_Page) => Page(employees, page, per_Page, f => PersonFields.Contains(f)));
        app.MapGet("/personnel/v1/employment-details", (int? page, int? per_Page) => Page(employees, page, per_Page, f => f == "employeeId" || !PersonFields.Contains(f)));
        return app;
    }

    private static IResult Page(List<JsonObject> employees, int? page, int? perPage, Func<string, bool> field)
    {
        var size = Math.Clamp(perPage ?? 100, 1, 200);
        return Results.Json(employees.Skip((Math.Max(page ?? 1, 1) - 1) * size).Take(size)
            .Select(e => new JsonObject(e.Where(p => field(p.Key)).Select(p => KeyValuePair.Create(p.Key, p.Value?.DeepClone())))).ToArray());
    }
}
