namespace TalleRex.Providers.Base.OS;

/// <summary>
/// A network drive mapped for an organization's users: the drive letter, its label and the share path.
/// </summary>
public class MappedDrive
{
    public string Path { get; set; }
    public string LabelAs { get; set; }
    public string DriveLetter { get; set; }
}
