/*
 * Pairs a website status with whether it can be started or stopped.
 */
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites;

internal sealed record WebsiteStatusRow(WebsiteStatus Status, bool CanStartStop);
