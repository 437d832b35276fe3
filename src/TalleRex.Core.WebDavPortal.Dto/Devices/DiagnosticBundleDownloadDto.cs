/*
 * Answer to a diagnostic bundle download request: granted and PIN-required flags, and nullable
 * download URI, file name, size, error message and remaining attempts.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Devices
{
    public class DiagnosticBundleDownloadDto
	{
		public bool Granted { get; set; }

		public bool PincodeRequired { get; set; }

		public string? DownloadUri { get; set; }

		public string? FileName { get; set; }

		public long? SizeBytes { get; set; }

		public string? ErrorMessage { get; set; }

		public int? RemainingAttempts { get; set; }
	}
}
