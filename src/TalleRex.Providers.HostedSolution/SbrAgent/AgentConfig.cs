using System.Xml.Linq;

namespace TalleRex.Providers.HostedSolution.SbrAgent;

/// <summary>
/// The .config file of the SBR transport agent DLL: its appSettings (EsUrl, ApiKey, LogLevel,
/// RefreshInterval, ServerUrl) are read on load and written back by Save, other content is kept.
/// </summary>
public class AgentConfig
{
    private readonly string path;
    private readonly XDocument document;

    public AgentConfig(string path)
    {
        this.path = path;
        document = XDocument.Load(path);

        EsUrl = Get(nameof(EsUrl));
        ApiKey = Get(nameof(ApiKey));
        ServerUrl = Get(nameof(ServerUrl));
        if (int.TryParse(Get(nameof(LogLevel)), out var logLevel))
            LogLevel = (LogLevel)logLevel;
        if (int.TryParse(Get(nameof(RefreshInterval)), out var refreshInterval))
            RefreshInterval = refreshInterval;
    }

    public string EsUrl { get; set; }
    public string ApiKey { get; set; }
    public LogLevel LogLevel { get; set; }
    public int RefreshInterval { get; set; }
    public string ServerUrl { get; set; }

    public void Save()
    {
        Set(nameof(EsUrl), EsUrl);
        Set(nameof(ApiKey), ApiKey);
        Set(nameof(LogLevel), ((int)LogLevel).ToString());
        Set(nameof(RefreshInterval), RefreshInterval.ToString());
        Set(nameof(ServerUrl), ServerUrl);
        document.Save(path);
    }

    private XElement AppSettings
    {
        get
        {
            var configuration = document.Root ?? throw new InvalidOperationException($"'{path}' has no configuration element.");
            var appSettings = configuration.Element("appSettings");
            if (appSettings == null)
            {
                appSettings = new XElement("appSettings");
                configuration.Add(appSettings);
            }
            return appSettings;
        }
    }

    private string Get(string key) =>
        AppSettings.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key)?.Attribute("value")?.Value;

    private void Set(string key, string value)
    {
        var entry = AppSettings.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
        if (entry == null)
            AppSettings.Add(new XElement("add", new XAttribute("key", key), new XAttribute("value", value ?? "")));
        else
            entry.SetAttributeValue("value", value ?? "");
    }
}
