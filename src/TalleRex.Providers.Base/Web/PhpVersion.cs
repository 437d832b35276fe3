namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A PHP handler found in the IIS handlers configuration.
/// </summary>
public class PhpVersion
{
    public string HandlerName { get; set; }
    public string Version { get; set; }
    public string ExecutionPath { get; set; }
}
