/*
 * Pairs a URL string with a drive letter string, both settable.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Device;

public class RootFolderModel
{
    public string Url { get; set; }
    public string DriveLetter { get; set;}
}
