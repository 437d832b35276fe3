// Plain stand-in of Matomo's HTTP API (see Matomo.HttpApi.csproj): the SitesManager and UsersManager methods that the
// Matomo provider's MatomoApiClient posts to /index.php, over sites and users kept in memory; the token_auth must be
// present, its value is not checked.
// Start: dotnet run --project stubs/Matomo.HttpApi --urls http://127.0.0.1:8054 (then the service's MatomoUrl).
namespace Matomo.HttpApi;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<MatomoSites>();
        var app = builder.Build();
        app.MapPost("/index.php", async (HttpRequest request, MatomoSites matomo) =>
        {
            var form = await request.ReadFormAsync();
            string Field(string name) => form[name].ToString();
            if (Field("module") != "API")
                return Results.BadRequest();
            if (string.IsNullOrEmpty(Field("token_auth")))
                return Error("You can't access this resource as it requires 'view' access.");
            return matomo.Locked(() => Call(matomo, Field("method"), Field));
        });
        return app;
    }

    private static IResult Error(string message) => Results.Json(new { result = "error", message });

    private static IResult Success() => Results.Json(new { result = "success", message = "ok" });

    private static IResult Call(MatomoSites matomo, string method, Func<string, string> field)
    {
        int.TryParse(field("idSite"), out var idSite);
        var site = matomo.Sites.GetValueOrDefault(idSite);
        var login = field("userLogin");
        var noSite = Error($"An unexpected website was found in the request: website id was set to '{field("idSite")}' .");
        var noUser = Error($"User '{login}' doesn't exist.");
        switch (method)
        {
            case "SitesManager.getAllSites":
                return Results.Json(matomo.Sites.Values.ToArray());
            case "SitesManager.getSiteFromId":
                return site is null ? noSite : Results.Json(site);
            case "SitesManager.getSitesIdFromSiteUrl":
                return Results.Json(matomo.Sites.Values.Where(s => s.Urls.Contains(field("url").TrimEnd('/'), StringComparer.OrdinalIgnoreCase))
                    .Select(s => new { idsite = s.IdSite.ToString() }).ToArray());
            case "SitesManager.addSite":
                var added = new MatomoSite { IdSite = ++matomo.LastId, Name = field("siteName"), Timezone = field("timezone") };
                added.Urls.Add(field("urls[0]").TrimEnd('/'));
                matomo.Sites.Add(added.IdSite, added);
                return Results.Json(new { value = added.IdSite });
            case "SitesManager.updateSite":
                if (site is null)
                    return noSite;
                site.Name = field("siteName");
                site.Urls.Clear();
                site.Urls.Add(field("urls[0]").TrimEnd('/'));
                return Success();
            case "SitesManager.deleteSite":
                return matomo.Sites.Remove(idSite) ? Success() : noSite;
            case "UsersManager.addUser":
                return matomo.Users.TryAdd(login, field("password")) ? Success() : Error($"Username '{login}' already exists.");
            case "UsersManager.deleteUser":
                matomo.Access.RemoveAll(a => a.Login == login);
                return matomo.Users.Remove(login) ? Success() : noUser;
            case "UsersManager.setUserAccess":
                if (!matomo.Users.ContainsKey(login))
                    return noUser;
                matomo.Access.RemoveAll(a => a.Login == login && a.IdSite.ToString() == field("idSites"));
                if (field("access") != "noaccess" && int.TryParse(field("idSites"), out var granted))
                    matomo.Access.Add((login, granted));
                return Success();
            case "UsersManager.createAppSpecificTokenAuth":
                return !matomo.Users.TryGetValue(login, out var password) ? noUser
                    : password != field("passwordConfirmation") ? Error("The current password you entered is not correct.")
                    : Results.Json(new { value = Guid.NewGuid().ToString("N") });
            default:
                return Error($"The method '{method}' does not exist or is not available.");
        }
    }
}

/// <summary>A site as SitesManager gives it (idsite, name, main_url, ...), with its URLs.</summary>
public sealed class MatomoSite
{
    [System.Text.Json.Serialization.JsonPropertyName("idsite")] public int IdSite { get; init; }
    [System.Text.Json.Serialization.JsonPropertyName("name")] public string Name { get; set; } = "";
    [System.Text.Json.Serialization.JsonPropertyName("main_url")] public string MainUrl => Urls.FirstOrDefault() ?? "";
    [System.Text.Json.Serialization.JsonPropertyName("ts_created")] public string TsCreated { get; } = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    [System.Text.Json.Serialization.JsonPropertyName("timezone")] public string Timezone { get; set; } = "UTC";
    [System.Text.Json.Serialization.JsonPropertyName("currency")] public string Currency => "USD";
    [System.Text.Json.Serialization.JsonPropertyName("type")] public string Type => "website";
    [System.Text.Json.Serialization.JsonIgnore] public List<string> Urls { get; } = new();
}

/// <summary>The host's sites by id, its users (login → password) and the view access they were given.</summary>
public sealed class MatomoSites
{
    public int LastId;
    public Dictionary<int, MatomoSite> Sites { get; } = new();
    public Dictionary<string, string> Users { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<(string Login, int IdSite)> Access { get; } = new();

    public T Locked<T>(Func<T> call) { lock (this) return call(); }
}
