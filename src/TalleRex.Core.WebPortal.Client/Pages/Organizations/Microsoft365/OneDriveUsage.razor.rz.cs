/*
 * Renders a OneDrive usage page as a container component that wraps a table of O365OneDriveInfoRow
 * items and four summary labels. The table gets a delegate that calls
 * OrganizationSharedController.GetO365OneDriveInfo with _filter. It also gets six columns: Owner,
 * ItemsNumber, the three storage values in MB and LastContentModifiedDateLocal. Three of those
 * columns format their values with N0. The labels below show localized captions next to
 * _totalOneDrives, _totalOneDrivesSizeMB, an average derived from those two, and _totalItemsNumber
 * checked against MaxCalculatedItemsNumber. This code only reads those fields and never assigns
 * them, so their values depend on when they are set relative to each render.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;

    public partial class OneDriveUsage : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The renderer calls this on every render of the component and diffs the frames it writes
        /// against the previous output. The frames form one tree: the container holds the table and
        /// the labels, and the table holds the column components.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers in this method are fixed literals. Reusing or reordering them would
            // break render diffing.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            // TypeCheck returns its argument unchanged and only forces the value to have the
            // Control type at compile time. This enum member is the only setting given to the
            // container.
            __builder.AddComponentParameter(1, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Shared.Consts.Control>(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_OnedriveUsage));
            // Everything inside this fragment renders as the container's content, so the table and
            // the labels both sit inside the container.
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Data is passed as a function, not as rows, so the table decides when to fetch.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(3);
                // The lambda reads _filter when the table invokes it, not when this line runs. A
                // change to _filter is therefore seen on the next fetch the table makes.
                __builder2.AddComponentParameter(4, "Data", (System.Func<Task<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow[]>>)(() => OrganizationSharedController.GetO365OneDriveInfo(_filter)));
                // TypeCheck<bool> keeps this a real Boolean value, not a string attribute.
                __builder2.AddComponentParameter(5, "ShowInPanel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                // The columns are passed as a fragment, so the table renders them with its own
                // builder.
                __builder2.AddAttribute(6, "Columns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The capture call evaluates the column arguments before the column is built.
                    // The null row argument only fixes the row type. Here they are the Width
                    // expression on Owner and the class "col-sm-3".
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(7);
                    // The For expression is typed as returning object, so the same parameter type
                    // serves every column whatever the property's type.
                    __builder3.AddComponentParameter(8, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.Owner));
                    // The class string is passed through to the column component as it is.
                    __builder3.AddComponentParameter(9, "Class", "col-sm-3");
                    // This template is a RenderFragment over the row. It runs once per row, with
                    // that row as context.
                    __builder3.AddComponentParameter(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow context) => (__builder4) => {
                        // The owner cell shows the name, a line break, and then a link whose text
                        // is UrlTitle and whose target is Url.
                        __builder4.AddContent(11, context.Owner);
                        // The markup literal is inserted verbatim, so the <br> always separates
                        // the owner text from the link, even when Owner is empty.
                        __builder4.AddMarkupContent(12, "\r\n                <br>\r\n                ");
                        // The link is nested inside the cell template, so one link is built per
                        // row.
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(13);
                        // Target is passed as the plain string "top"; the LinkButton decides what
                        // it does with it.
                        __builder4.AddComponentParameter(14, "Target", "top");
                        __builder4.AddComponentParameter(15, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(context.Url));
                        // UrlTitle becomes the link's text content. AddContent adds it as a text
                        // frame, so any markup in it is shown as text, not parsed.
                        __builder4.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(17, context.UrlTitle);
                        }));
                        // Each OpenComponent must be matched by a CloseComponent in order. This
                        // one closes the LinkButton before the cell template ends.
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    // Whitespace markup kept from the template between column components. It has
                    // no effect on the columns' behaviour.
                    __builder3.AddMarkupContent(18, "\r\n            ");
                    // This column passes only its Owner-style expression on ItemsNumber, with no
                    // cell template, so the table decides how the raw value is shown.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(19);
                    // This column has no ChildContent, so no N0 formatting applies to ItemsNumber
                    // here.
                    __builder3.AddComponentParameter(20, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.ItemsNumber));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(21, "\r\n            ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(22);
                    __builder3.AddComponentParameter(23, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.StorageUsageCurrentMB));
                    // The template replaces the table's own rendering of the value for this
                    // column.
                    __builder3.AddComponentParameter(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow context) => (__builder4) => {
                        // N0 rounds to whole MB with group separators, using the current culture.
                        // For example, 1234.6 is shown as "1,235".
                        __builder4.AddContent(25, $"{context.StorageUsageCurrentMB:N0}");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(26, "\r\n            ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(27);
                    __builder3.AddComponentParameter(28, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.StorageAvailableMB));
                    // This template formats StorageAvailableMB with N0, as the usage column does.
                    // If the property were nullable and null, the interpolation would produce an
                    // empty string.
                    __builder3.AddComponentParameter(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow context) => (__builder4) => {
                        __builder4.AddContent(30, $"{context.StorageAvailableMB:N0}");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(31, "\r\n            ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(32);
                    __builder3.AddComponentParameter(33, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.StorageQuotaMB));
                    // The quota is formatted the same way, so the three MB columns line up with
                    // the same rounding and separators.
                    __builder3.AddComponentParameter(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow context) => (__builder4) => {
                        __builder4.AddContent(35, $"{context.StorageQuotaMB:N0}");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(36, "\r\n            ");
                    // The last-modified column has no template, so the table renders
                    // LastContentModifiedDateLocal as it is.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow>>(37);
                    __builder3.AddComponentParameter(38, "For", (global::System.Linq.Expressions.Expression<Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow, object>>)((global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.O365OneDriveInfoRow x) => x.LastContentModifiedDateLocal));
                    __builder3.CloseComponent();
                }));
                // This closes the table. The labels that follow are siblings of the table inside
                // the container, so they render even while the table is loading.
                __builder2.CloseComponent();
                // The summary labels below read fields filled in OnInitializedAsync. They show
                // zero until that call has completed and the page re-renders.
                __builder2.AddMarkupContent(39, "\r\n    <br>\r\n    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(40);
                // The caption comes from LocalizationHelper.Localize with the key
                // "TotalOneDrives", looked up on every render.
                __builder2.AddComponentParameter(41, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OneDriveUsage>(this, "TotalOneDrives")));
                __builder2.AddAttribute(42, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The count is added without a format string, so unlike the size totals it
                    // gets no N0 group separators.
                    __builder3.AddContent(43, _totalOneDrives);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(44, "\r\n    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(45);
                // The key "TotalSize" labels the summed size. The value below is formatted the
                // same way as the MB columns.
                __builder2.AddComponentParameter(46, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OneDriveUsage>(this, "TotalSize")));
                __builder2.AddAttribute(47, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The total is rounded only here. For example, 1499.4 + 0.4 sums to 1499.8 and
                    // is shown as "1,500".
                    __builder3.AddContent(48, $"{_totalOneDrivesSizeMB:N0}");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(49, "\r\n    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(50);
                // The key "AvgSize" labels a value that is computed in the render itself and not
                // stored in a field.
                __builder2.AddComponentParameter(51, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OneDriveUsage>(this, "AvgSize")));
                __builder2.AddAttribute(52, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Division by zero is guarded by showing 0 when there are no drives. Otherwise
                    // the size is cast to decimal before dividing. For example, 1500 MB over 3
                    // drives is shown as "500". A double too large for decimal would throw on the
                    // cast.
                    __builder3.AddContent(53, $"{(_totalOneDrives == 0 ? 0m : (decimal)_totalOneDrivesSizeMB / _totalOneDrives):N0}");
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(54, "\r\n    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(55);
                // The key "TotalItemsNumber" labels the item total. Its body picks between the raw
                // number and a localized text.
                __builder2.AddComponentParameter(56, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<OneDriveUsage>(this, "TotalItemsNumber")));
                __builder2.AddAttribute(57, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Below the limit, the exact count is shown. For example, 999 is shown as
                    // "999", while 1000 or more shows the "TotalItemsNumberText" format filled
                    // with 1000.
                    __builder3.AddContent(58, _totalItemsNumber < MaxCalculatedItemsNumber ? _totalItemsNumber.ToString() : TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.LocalizeFormat<OneDriveUsage>(this, "TotalItemsNumberText", MaxCalculatedItemsNumber));
                }));
                // The comparison below is strict, so a total equal to MaxCalculatedItemsNumber
                // already shows the formatted text. Below the limit, ToString adds no group
                // separators; for example, 12345 shows as "12345", not "12,345".
                __builder2.CloseComponent();
            }));
            // Closing the container ends the tree. Every Open call above has its matching Close by
            // this point.
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
