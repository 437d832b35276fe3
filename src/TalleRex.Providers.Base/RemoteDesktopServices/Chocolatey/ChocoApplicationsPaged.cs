namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// One page of the Chocolatey applications of an RDS server or collection and the total count.
/// </summary>
public class ChocoApplicationsPaged
{
    public int Count { get; set; }
    public ChocoApplication[] Items { get; set; }
}
