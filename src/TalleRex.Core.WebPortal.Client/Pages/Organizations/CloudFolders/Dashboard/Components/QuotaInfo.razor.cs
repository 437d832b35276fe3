/*
 * Renders an expanded panel, under a localized quotas-usage header, that shows two quota rows for
 * an organization: folder count and storage space. Each row places a QuotaViewer inside a
 * FlexLabel. It passes the allocated amount, the amount this organization uses, and the amount
 * others use, which is the overall figure minus this organization's figure. While
 * OrganizationStatistics is null, the body shows a Spinner instead. The component keeps no state
 * and rebuilds from PackageId and OrganizationStatistics on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.Dashboard.Components
{
	public class QuotaInfo : ComponentBase
	{
		[Parameter] public int PackageId { get; set; }
		/// <summary>
		/// Starts out null despite the non-null annotation, so the body checks it before reading
		/// any statistic.
		/// </summary>
		[Parameter] public Dto.Organizations.Organization.OrganizationStatisticsUi OrganizationStatistics { get; set; } = null!;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed source positions that Blazor's diffing matches between
			// renders, so keep each one unique and never compute it at runtime.
			builder.OpenComponent<CollapsedPanel>(0);
			// Passing false makes the panel open on first display.
			builder.AddComponentParameter(1, "Collapsed", false);
			builder.AddComponentParameter(2, "Class", "mt-1");
			builder.AddAttribute(3, "Header", (RenderFragment)(header =>
			{
				header.AddContent(4, LocalizationHelper.Localize<QuotaInfo>(this, "QuotasUsage", null));
			}));
			builder.AddAttribute(5, "Body", (RenderFragment)(body =>
			{
				// The statistics arrive from the parent, possibly after the first render, so their
				// absence selects the spinner branch below.
				if (OrganizationStatistics is not null)
				{
					body.OpenComponent<FlexLabel>(6);
					body.AddComponentParameter(7, "WidthClass", "w-75");
					body.AddComponentParameter(8, "Label", LocalizationHelper.Localize<QuotaInfo>(this, "QuotaFolders", null) ?? "");
					body.AddAttribute(9, "Body", (RenderFragment)(content =>
					{
						content.OpenComponent<QuotaViewer>(10);
						content.AddComponentParameter(11, "QuotaValue", OrganizationStatistics.AllocatedEnterpriseStorageFolders);
						content.AddComponentParameter(12, "PackageId", PackageId);
						content.AddComponentParameter(13, "QuotaUsedValue", OrganizationStatistics.CreatedEnterpriseStorageFoldersCurrentOrganization);
						// Others' usage is the overall count minus this organization's count. For
						// example, 10 folders created overall and 4 here gives 10 - 4 = 6. This
						// holds only if the overall figure includes the current organization.
						content.AddComponentParameter(14, "QuotaUsedOthersValue", OrganizationStatistics.CreatedEnterpriseStorageFolders - OrganizationStatistics.CreatedEnterpriseStorageFoldersCurrentOrganization);
						content.AddComponentParameter(15, "InTheOrganizationText", true);
						// Both rows pass the same QuotaTypeId value of 2.
						content.AddComponentParameter(16, "QuotaTypeId", 2);
						content.CloseComponent();
					}));
					body.CloseComponent();

					body.OpenComponent<FlexLabel>(17);
					body.AddComponentParameter(18, "WidthClass", "w-75");
					body.AddComponentParameter(19, "Label", LocalizationHelper.Localize<QuotaInfo>(this, "QuotaSpace", null) ?? "");
					body.AddAttribute(20, "Body", (RenderFragment)(content =>
					{
						content.OpenComponent<QuotaViewer>(21);
						content.AddComponentParameter(22, "QuotaValue", OrganizationStatistics.AllocatedEnterpriseStorageSpace);
						content.AddComponentParameter(23, "PackageId", PackageId);
						content.AddComponentParameter(24, "QuotaUsedValue", OrganizationStatistics.UsedEnterpriseStorageSpaceCurrentOrganization);
						// Same subtraction as the folder row, applied to storage space: overall
						// used space minus this organization's used space.
						content.AddComponentParameter(25, "QuotaUsedOthersValue", OrganizationStatistics.UsedEnterpriseStorageSpace - OrganizationStatistics.UsedEnterpriseStorageSpaceCurrentOrganization);
						content.AddComponentParameter(26, "InTheOrganizationText", true);
						content.AddComponentParameter(27, "QuotaTypeId", 2);
						content.CloseComponent();
					}));
					body.CloseComponent();
					// Returning here keeps the spinner out of a body that already shows data.
					return;
				}

				// Reached only while OrganizationStatistics is null.
				body.OpenComponent<Spinner>(28);
				body.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
