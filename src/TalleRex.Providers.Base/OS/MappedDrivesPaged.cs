namespace TalleRex.Providers.Base.OS;

/// <summary>
/// One page of mapped drives and the total count.
/// </summary>
public class MappedDrivesPaged
{
    public int RecordsCount { get; set; }
    public MappedDrive[] PageItems { get; set; }
}
