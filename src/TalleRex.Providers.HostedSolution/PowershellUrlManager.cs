namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The Exchange PowerShell endpoints of a provider, given as one setting ("url1;url2" or comma-separated),
/// tried in turn: the current one is used until it fails, then the next one.
/// </summary>
public class PowershellUrlManager
{
    private readonly string[] urls;
    private int current;

    public PowershellUrlManager(string powerShellUrls)
    {
        urls = (powerShellUrls ?? "")
            .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (urls.Length == 0)
            throw new ArgumentException("No Exchange PowerShell url is configured.", nameof(powerShellUrls));
    }

    public string GetCurrentPowershell() => urls[current];

    public bool IsLastUrl() => current >= urls.Length - 1;

    public void SetNextUrl()
    {
        if (!IsLastUrl())
            current++;
    }
}
