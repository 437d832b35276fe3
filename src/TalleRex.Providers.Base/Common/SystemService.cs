namespace TalleRex.Providers.Base.Common;

/// <summary>
/// An operating system service on a server and what can be done with it.
/// </summary>
public class SystemService
{
    public string Id { get; set; }
    public string Name { get; set; }
    public SystemServiceStatus Status { get; set; }
    public bool CanStop { get; set; }
    public bool CanPauseAndContinue { get; set; }
}
