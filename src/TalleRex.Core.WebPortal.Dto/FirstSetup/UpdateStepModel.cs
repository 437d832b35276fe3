/*
 * Update step data pairing a version held as text with the application version as a
 * System.Version.
 */
namespace TalleRex.Core.WebPortal.Dto.FirstSetup;

public class UpdateStepModel
{
    public string? LastVersion { get; set; }

    public Version? AppVersion { get; set; }
}
