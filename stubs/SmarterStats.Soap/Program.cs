// Plain stand-in of SmarterStats' SOAP services (see SmarterStats.Soap.csproj): the ServerAdmin, SiteAdmin and
// UserAdmin operations that the SmarterStats provider calls through part 033's clients (SOAP 1.1, document/literal,
// each operation's parameters and reply in the service's namespace), over sites and users kept in memory. A call
// without authUserName is answered Result=false; the credentials are not checked otherwise.
// Start: dotnet run --project stubs/SmarterStats.Soap --urls http://127.0.0.1:8057 (then the service's SmarterUrl).
using System.Xml.Linq;

namespace SmarterStats.Soap;

public static class Program
{
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<StatsSites>();
        var app = builder.Build();
        app.MapPost("/Services/{service}.asmx", async (HttpRequest request, string service, StatsSites stats) =>
        {
            var envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
            var call = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
            if (call == null)
                return Fault("No operation in the request's body.");
            var args = call.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
            string Arg(string name) => args.GetValueOrDefault(name) ?? "";
            int Int(string name) => int.TryParse(Arg(name), out var value) ? value : 0;
            var operation = call.Name.LocalName;
            var reply = string.IsNullOrEmpty(Arg("authUserName")) ? Outcome(false, "Invalid login.")
                : stats.Locked(() => Call(stats, service, operation, Arg, Int));
            if (reply == null)
                return Fault($"Server did not recognize the value of HTTP Header SOAPAction: {operation}.");
            XNamespace ns = $"http://www.smartertools.com/smarterstats/{service}.asmx";
            var body = new XElement(ns + operation + "Response", new XElement(ns + operation + "Result", reply.Select(e => Qualify(e, ns))));
            return Results.Text(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body))).ToString(),
                "text/xml; charset=utf-8");
        });
        return app;
    }

    private static XElement Qualify(XElement element, XNamespace ns) =>
        new(ns + element.Name.LocalName, element.Attributes(), element.Nodes().Select(n => n is XElement child ? Qualify(child, ns) : n));

    private static IResult Fault(string message) =>
        Results.Text(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body",
            new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", message)))).ToString(),
            "text/xml; charset=utf-8", statusCode: 500);

    private static List<XElement> Outcome(bool result, string message = "") =>
        [new XElement("Result", result ? "true" : "false"), new XElement("ResultCode", result ? 0 : 1), new XElement("Message", message)];

    private static List<XElement> With(List<XElement> outcome, XElement more) { outcome.Add(more); return outcome; }

    private static List<XElement>? Call(StatsSites stats, string service, string operation, Func<string, string> arg, Func<string, int> number)
    {
        var site = stats.Sites.GetValueOrDefault(number("SiteID"));
        var noSite = Outcome(false, $"Site {arg("SiteID")} does not exist.");
        switch ($"{service}.{operation}")
        {
            case "ServerAdmin.GetServers":
                return With(Outcome(true), new XElement("Servers", new XElement("ServerInfo",
                    new XElement("ServerID", 1), new XElement("IP", "127.0.0.1"), new XElement("Name", "SmarterStats stand-in"))));
            case "SiteAdmin.GetAllSites":
            case "SiteAdmin.GetSitesForServer":
                var listed = stats.Sites.Values.Where(s => operation == "GetAllSites" || s.ServerId == number("ServerID"));
                return With(Outcome(true), new XElement("Sites", listed.Select(s => s.Info("SiteInfo", settings: false))));
            case "SiteAdmin.GetSite":
                return site == null ? noSite : With(Outcome(true), site.Info("Site", settings: false));
            case "SiteAdmin.GetSiteByName":
                var named = stats.Sites.Values.FirstOrDefault(s => s.DomainName.Equals(arg("siteName"), StringComparison.OrdinalIgnoreCase));
                return named == null ? Outcome(false, $"Site {arg("siteName")} does not exist.") : With(Outcome(true), named.Info("Site", settings: true));
            case "SiteAdmin.AddSite":
                var id = number("SiteID");
                var domain = arg("DomainName");
                if (id <= 0 || stats.Sites.ContainsKey(id))
                    return Outcome(false, $"Site ID {id} is not free.");
                if (domain.Length == 0 || stats.Sites.Values.Any(s => s.DomainName.Equals(domain, StringComparison.OrdinalIgnoreCase)))
                    return Outcome(false, $"Domain {domain} is empty or taken.");
                var added = new StatsSite(id, number("ServerID"), domain, arg("LogDirectory"), arg("LogFormat"), arg("LogWildcard"),
                    number("LogDaysBeforeDelete"), arg("SmarterLogDirectory"), number("SmarterLogMonthsBeforeDelete"), arg("ExportPath"),
                    arg("ExportPathURL"), number("TimeZoneID"));
                if (arg("soUserName").Length > 0)
                    added.Users[arg("soUserName")] = arg("soPassword");
                stats.Sites.Add(id, added);
                return Outcome(true);
            case "SiteAdmin.DeleteSite":
                return stats.Sites.Remove(number("SiteID")) ? Outcome(true) : noSite;
            case "UserAdmin.AddUser":
                return site == null ? noSite : site.Users.TryAdd(arg("UserName"), arg("Password")) ? Outcome(true) : Outcome(false, $"User {arg("UserName")} exists.");
            case "UserAdmin.UpdateUser":
                if (site == null)
                    return noSite;
                if (!site.Users.ContainsKey(arg("UserName")))
                    return Outcome(false, $"User {arg("UserName")} does not exist.");
                site.Users[arg("UserName")] = arg("Password");
                return Outcome(true);
            case "UserAdmin.DeleteUser":
                return site == null ? noSite : site.Users.Remove(arg("UserName")) ? Outcome(true) : Outcome(false, $"User {arg("UserName")} does not exist.");
            default:
                return null;
        }
    }
}

/// <summary>A site as the host keeps it, with its users (name → password).</summary>
public sealed record StatsSite(int SiteId, int ServerId, string DomainName, string LogDirectory, string LogFormat, string LogWildcard,
    int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathUrl, int TimeZoneIndex)
{
    public Dictionary<string, string> Users { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The site as SiteInfo (or, for the by-name lookup, SiteSettingInfo, which has no log folder fields), in the types' element order.</summary>
    public XElement Info(string element, bool settings) => new(element,
        new XElement("ServerID", ServerId), new XElement("SiteID", SiteId), new XElement("DomainName", DomainName),
        settings ? null : new XElement("LogDirectory", LogDirectory), new XElement("LogFormat", LogFormat),
        settings ? null : new XElement("LogWildcard", LogWildcard), settings ? null : new XElement("LogDaysBeforeDelete", LogDaysBeforeDelete),
        new XElement("SmarterLogDirectory", SmarterLogDirectory), new XElement("SmarterLogMonthsBeforeDelete", SmarterLogMonthsBeforeDelete),
        new XElement("ExportPath", ExportPath), new XElement("ExportPathURL", ExportPathUrl), new XElement("TimeZoneIndex", TimeZoneIndex),
        new XElement("SiteStatus", "Active"));
}

/// <summary>The host's sites by id.</summary>
public sealed class StatsSites
{
    public Dictionary<int, StatsSite> Sites { get; } = new();

    public T Locked<T>(Func<T> call) { lock (this) return call(); }
}
