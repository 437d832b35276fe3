using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.FTP;

/// <summary>
/// An FTP site of an FTP server. Settings that have no property of their own (e.g.
/// "UserIsolationMode") are read and written by name through the indexer.
/// </summary>
public class FtpSite : ServiceProviderItem
{
    public string SiteId { get; set; }

    public Dictionary<string, string> Settings { get; set; } = new();

    /// <summary>
    /// The named setting, or null when it is not set; setting null removes it.
    /// </summary>
    public string this[string name]
    {
        get => Settings.TryGetValue(name, out var value) ? value : null;
        set
        {
            if (value == null)
                Settings.Remove(name);
            else
                Settings[name] = value;
        }
    }
}
