namespace TalleRex.Providers.Base.OS;

/// <summary>
/// One page of folders and the total count.
/// </summary>
public class SystemFilesPaged
{
    public int RecordsCount { get; set; }
    public SystemFile[] PageItems { get; set; }
}
