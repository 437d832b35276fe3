/*
 * Pairs an optional stream with its file name so both travel together.
 */
using System.IO;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager
{
    public class FileData
    {
        public Stream? FileStream { get; set; }
        public string? FileName { get; set; }
    }
}
