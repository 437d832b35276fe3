/*
 * Collects the inputs for creating a hosting space: domain and host names, an optional plan, an
 * initial status and flags for which resources to create along with it.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingSpaceCreateUi
{
    public string DomainName { get; set; } = string.Empty;

    public string HostName { get; set; } = string.Empty;

    public string SelectedPlanName { get; set; }

    /// <summary>
    /// Nullable, so a request can arrive with no plan chosen.
    /// </summary>
    public int? PlanId { get; set; }

    public PackageStatusUi StatusId { get; set; }

    public bool SendHostingPlanSummaryLetter { get; set; }

    public bool CreateSpaceResources { get; set; }

    public bool CreateHostedOrganization { get; set; }

    /// <summary>
    /// Nullable, so a service level can be left unset.
    /// </summary>
    public int? OrganizationServiceLevelId { get; set; }

    public bool CreateWebSite { get; set; }
}
