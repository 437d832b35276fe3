/*
 * Renders a collapsible panel, open at first, headed by the localized QuotasUsage text. Its body
 * shows five labelled QuotaViewer rows built from the OrganizationStatistics parameter, or a
 * Spinner while that parameter is null. Every row gets the same PackageId and the fixed
 * QuotaTypeId 2. Some rows also get a used-by-others figure (overall count minus the current
 * organization's count) or an available figure. An allocation value of -1 is checked before any
 * sum or subtraction uses it. Nothing is loaded here, since the parent supplies both parameters.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public class SharedFoldersTotalQuotaInfo : ComponentBase
{
    /// <summary>
    /// Forwarded unchanged to each of the five QuotaViewer rows.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// While null, the body shows only a Spinner. Every read of its fields sits inside the null
    /// check in the Body fragment.
    /// </summary>
    [Parameter]
    public OrganizationStatisticsUi OrganizationStatistics { get; set; }

    /// <summary>
    /// The integer passed first to each builder call is a sequence number. Blazor's diffing matches
    /// frames across renders by these numbers, so each must stay unique and tied to its position.
    /// Inserting a row means giving it new numbers rather than reusing others.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        // Passing false opens the panel expanded on first render.
        __builder.AddComponentParameter(1, "Collapsed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(2, "Class", "mt-1");
        __builder.AddAttribute(3, "Header", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            // The header text is looked up by the key QuotasUsage for this component type.
            __builder2.AddContent(4, LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotasUsage", null));
        }
        ));
        __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            // Only this branch reads OrganizationStatistics, so a null value can't reach the
            // arithmetic in the rows below.
            if (OrganizationStatistics != null)
            {
                __builder2.OpenComponent<FlexLabel>(6);
                // The ?? "" fallback keeps Label non-null if the lookup returns null, and the same
                // fallback is used for all five labels.
                __builder2.AddComponentParameter(7, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotaFolders", null) ?? ""));
                __builder2.AddAttribute(8, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(9);
                    // Folder-count row, whose allocated count is compared with folders created in
                    // the current organization.
                    __builder3.AddComponentParameter(10, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStorageFolders));
                    __builder3.AddComponentParameter(11, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(12, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.CreatedEnterpriseStorageFoldersCurrentOrganization));
                    // Folders created by other organizations are the overall count minus the
                    // current one, for example 10 created in total and 4 here gives 6.
                    __builder3.AddComponentParameter(13, "QuotaUsedOthersValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.CreatedEnterpriseStorageFolders - OrganizationStatistics.CreatedEnterpriseStorageFoldersCurrentOrganization));
                    // When the allocation is -1, no subtraction is done and 0 is passed. Otherwise
                    // an allocation of 20 with 10 folders created in total gives 10.
                    __builder3.AddComponentParameter(14, "QuotaAvailable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStorageFolders != -1 ? OrganizationStatistics.AllocatedEnterpriseStorageFolders - OrganizationStatistics.CreatedEnterpriseStorageFolders : 0));
                    // Every row passes the same QuotaTypeId value.
                    __builder3.AddComponentParameter(15, "QuotaTypeId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.OpenComponent<FlexLabel>(16);
                __builder2.AddComponentParameter(17, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotaSpace", null) ?? ""));
                __builder2.AddAttribute(18, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(19);
                    // Storage-space row, which passes only allocated and used values, with no
                    // used-by-others or available figure.
                    __builder3.AddComponentParameter(20, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStorageSpace));
                    __builder3.AddComponentParameter(21, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    // This row's used value is the overall UsedEnterpriseStorageSpace. The
                    // combined row below uses the current-organization value for its used figure
                    // instead.
                    __builder3.AddComponentParameter(22, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.UsedEnterpriseStorageSpace));
                    __builder3.AddComponentParameter(23, "QuotaTypeId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.OpenComponent<FlexLabel>(24);
                __builder2.AddComponentParameter(25, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotaPersonalFolders", null) ?? ""));
                __builder2.AddAttribute(26, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(27);
                    // Personal-folder count row, built the same way as the folder row but with no
                    // QuotaAvailable passed.
                    __builder3.AddComponentParameter(28, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStoragePersonalFolders));
                    __builder3.AddComponentParameter(29, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(30, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.CreatedEnterpriseStoragePersonalFoldersCurrentOrganization));
                    // For example, 12 personal folders overall with 5 in this organization gives 7
                    // for others.
                    __builder3.AddComponentParameter(31, "QuotaUsedOthersValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.CreatedEnterpriseStoragePersonalFolders - OrganizationStatistics.CreatedEnterpriseStoragePersonalFoldersCurrentOrganization));
                    __builder3.AddComponentParameter(32, "QuotaTypeId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.OpenComponent<FlexLabel>(33);
                __builder2.AddComponentParameter(34, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotaPersonalFoldersSpace", null) ?? ""));
                __builder2.AddAttribute(35, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(36);
                    // Personal-folder space row, which passes only allocated and used values.
                    __builder3.AddComponentParameter(37, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces));
                    __builder3.AddComponentParameter(38, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder3.AddComponentParameter(39, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.UsedEnterpriseStoragePersonalFoldersSpaces));
                    __builder3.AddComponentParameter(40, "QuotaTypeId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                // Adds whitespace between the fourth and fifth labels in the markup. It has no
                // effect on the values shown.
                __builder2.AddMarkupContent(41, "\r\n        ");
                __builder2.OpenComponent<FlexLabel>(42);
                __builder2.AddComponentParameter(43, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SharedFoldersTotalQuotaInfo>(this, "QuotaAvailableSpace", null) ?? ""));
                __builder2.AddAttribute(44, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Quotas.QuotaViewer>(45);
                    // The combined quota is -1 if either allocation is -1, otherwise the sum. For
                    // example, 100 shared plus 50 personal gives 150, while -1 and 50 gives -1.
                    __builder3.AddComponentParameter(46, "QuotaValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStorageSpace == -1 || OrganizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces == -1 ? -1 : OrganizationStatistics.AllocatedEnterpriseStorageSpace + OrganizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces));
                    __builder3.AddComponentParameter(47, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                    // Used is the current organization's shared-space use plus personal-folder
                    // space use, for example 30 + 20 = 50.
                    __builder3.AddComponentParameter(48, "QuotaUsedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.UsedEnterpriseStorageSpaceCurrentOrganization + OrganizationStatistics.UsedEnterpriseStoragePersonalFoldersSpaces));
                    // Available is computed only when neither allocation is -1, and it subtracts
                    // the overall shared use (not the current-organization share). For example,
                    // 100 + 50 − (40 + 20) = 90, and if either allocation is -1 it passes 0.
                    __builder3.AddComponentParameter(49, "QuotaAvailable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.AllocatedEnterpriseStorageSpace != -1 && OrganizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces != -1 ? OrganizationStatistics.AllocatedEnterpriseStorageSpace + OrganizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces - (OrganizationStatistics.UsedEnterpriseStorageSpace + OrganizationStatistics.UsedEnterpriseStoragePersonalFoldersSpaces) : 0));
                    // Others' use counts only shared space, for example 40 overall minus 30 here
                    // gives 10. Personal-folder use is not part of it.
                    __builder3.AddComponentParameter(50, "QuotaUsedOthersValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrganizationStatistics.UsedEnterpriseStorageSpace - OrganizationStatistics.UsedEnterpriseStorageSpaceCurrentOrganization));
                    __builder3.AddComponentParameter(51, "QuotaTypeId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            else
            {
                // Placeholder shown inside the open panel until statistics arrive.
                __builder2.OpenComponent<Spinner>(52);
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
    }
}
