/*
 * Holds a name string and three URL strings, all settable.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Owa;
public class PutRelativeFile
{
    public string Name { get; set; }
    public string Url { get; set; }
    public string HostViewUrl { get; set; }
    public string HostEditUrl { get; set; }
}
