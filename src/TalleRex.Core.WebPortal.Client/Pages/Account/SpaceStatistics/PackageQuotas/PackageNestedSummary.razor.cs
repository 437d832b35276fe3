namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageQuotas;

using System.Collections.Generic;
using Controllers.Account;
using Dto.Packages;
using Dto.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

public partial class PackageNestedSummary
{
    [Inject]
    private IStringLocalizer<PackageStatusUi> locStatus { get; set; }

    [Inject]
    private IStringLocalizer<PackageNestedSummary> loc { get; set; }

    [Inject]
    private IPackageStatisticsController PackageStatisticsController { get; set; }

    [Parameter] public int PackageId { get; set; }

    private PackageNestedSummaryUi NestedSummary { get; set; }

    /// <summary>
    /// Reloads on every parameter set, so a change of PackageId refetches the nested summary.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        NestedSummary = await PackageStatisticsController.GetPackageNestedSummary(PackageId);
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Builds the multi-line tooltip for a status chip: a header line, the customer names listed
    /// under that status, followed by a localized "… and N more" line when the spaces count exceeds
    /// the named customers. Returns null when there is nothing to show, so the chip renders without a tooltip.
    /// </summary>
    private string GetCustomersTooltip(PackageStatusUi status, int spacesCount)
    {
        if (NestedSummary is null || !NestedSummary.CustomersByStatus.TryGetValue(status, out var customers) || customers.Count == 0)
        {
            return null;
        }

        // Each entry becomes its own line under the header, joined with "\n" so the browser title
        // tooltip shows them stacked.
        var lines = new List<string> { loc["CustomersTooltipHeader"].Value };
        lines.AddRange(customers);

        // The status count can exceed the listed names; for example, 7 spaces with 4 named
        // customers adds a line saying 3 more.
        if (spacesCount > customers.Count)
        {
            lines.Add(loc["AndMoreSpaces", spacesCount - customers.Count].Value);
        }

        return string.Join("\n", lines);
    }
}
