/*
 * Gives the download URI and file name of a diagnostic bundle, with a size in bytes that may be
 * unknown.
 */
namespace TalleRex.Core.WebPortal.Dto.PublicLinks;

public class DiagnosticBundlePublicDownloadUi
{
    public string DownloadUri { get; set; }
    public string FileName { get; set; }
    public long? SizeBytes { get; set; }
}
