namespace TalleRex.Providers.Base.OS;

/// <summary>
/// A network drive mapped to a cloud folder: the letter, its label and the folder behind it.
/// </summary>
public class MappedDrive
{
    public string Path { get; set; }
    public string LabelAs { get; set; }
    public string DriveLetter { get; set; }
    public SystemFile Folder { get; set; }
}
