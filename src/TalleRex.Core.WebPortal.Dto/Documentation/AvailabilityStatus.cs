/*
 * Pairs an availability flag with a message; Message defaults to an empty string rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class AvailabilityStatus
{
    public bool IsAvailable { get; set; }

    public string Message { get; set; } = string.Empty;
}
