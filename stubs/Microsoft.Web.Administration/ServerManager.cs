// Stand-in for Microsoft.Web.Administration.ServerManager (IIS configuration API, not served on NuGet):
// it reads and writes an applicationHost.config-style XML file instead of the IIS configuration store.
// The file is the constructor's path, else the MWA_APPLICATIONHOST_CONFIG environment setting, else
// %windir%\system32\inetsrv\config\applicationHost.config. A missing file starts as an empty configuration.
// The administration configuration (IIS Manager users and permissions) is administration.config beside it.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public class ServerManager : IDisposable
{
    public const string ConfigPathSetting = "MWA_APPLICATIONHOST_CONFIG";

    private readonly string _path;
    private readonly XDocument _document;
    private readonly string _administrationPath;
    private XDocument? _administration;

    public ServerManager() : this(null) { }

    public ServerManager(string? applicationHostConfigurationPath)
    {
        _path = applicationHostConfigurationPath
                ?? Environment.GetEnvironmentVariable(ConfigPathSetting)
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "system32", "inetsrv", "config", "applicationHost.config");
        _document = File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("configuration"));
        _administrationPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path))!, "administration.config");
    }

    internal XElement Root => _document.Root!;

    public SiteCollection Sites => new(ConfigurationElement.Path(Root, "system.applicationHost/sites"));

    public ApplicationPoolCollection ApplicationPools => new(ConfigurationElement.Path(Root, "system.applicationHost/applicationPools"));

    public Configuration GetApplicationHostConfiguration() => new(Root, null);

    public Configuration GetAdministrationConfiguration()
    {
        _administration ??= File.Exists(_administrationPath) ? XDocument.Load(_administrationPath) : new XDocument(new XElement("configuration"));
        return new(_administration.Root!, null);
    }

    /// <summary>Configuration of a site path; its sections live under &lt;location path="site/path"&gt;.</summary>
    public Configuration GetWebConfiguration(string siteName, string virtualPath)
        => GetWebConfiguration(siteName + "/" + (virtualPath ?? "/").Trim('/'));

    public Configuration GetWebConfiguration(string? fullPath)
        => new(Root, (fullPath ?? string.Empty).Trim('/'));

    public void CommitChanges()
    {
        var folder = System.IO.Path.GetDirectoryName(_path);
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        _document.Save(_path);
        _administration?.Save(_administrationPath);
    }

    public void Dispose() { }
}
