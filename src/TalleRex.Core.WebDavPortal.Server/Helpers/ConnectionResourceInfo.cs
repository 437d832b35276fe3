/*
 * Holds a connection resource's title, image path and app URL, plus optional RDP contents.
 */
namespace TalleRex.Core.WebDavPortal.Server.Helpers
{
    public class ConnectionResourceInfo
    {
        public string Title { get; set; } = "";

        public string ImageFilePath { get; set; } = "";

        public string AppUrl { get; set; } = "";

        public string? RDPContents { get; set; }
    }
}
