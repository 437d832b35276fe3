/*
 * Space summary email: a recipient marked LocRequired, an optional copy address and the body
 * content.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class SpaceSummaryLetterUi
{
    [LocRequired]
    public string? To { get; set; }

    public string? Cc { get; set; }

    public string? EmailContent { get; set; }
}
