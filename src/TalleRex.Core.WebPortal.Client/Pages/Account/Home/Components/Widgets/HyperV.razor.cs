/*
 * Renders a dashboard widget showing a package's Hyper-V VPS quota usage (server count, disk,
 * memory, CPU) and links to its virtual machine, virtual network and audit log pages. On
 * initialization it loads the four quotas one after another, taking them from the cascaded package
 * context when that holds quotas and otherwise from the quota controller, then asks whether
 * virtual networks are enabled for the package. The markup is built by hand: a WidgetLayout
 * receives a header with filter options and a body that shows a spinner until loading has
 * finished. Which quota blocks and links appear depends on the flags in Settings.HyperVSettings,
 * and when those settings are null nothing is shown.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public class HyperV : WidgetBase
    {
        /// <summary>
        /// Added as a valueless attribute to every element rendered here so that the component's
        /// scoped styles, which select on this attribute, apply to them.
        /// </summary>
        private const string CssScope = "b-5cexviwz5g";

        /// <summary>
        /// Switches the body from the spinner to the content; it is set in the finally block so a
        /// failed load still removes the spinner.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Stays false when there is no package or the check throws, and the virtual networks link
        /// stays hidden.
        /// </summary>
        private bool _isNumberOfVirtualNetworksEnabled;
        /// <summary>
        /// The quota fields are null until initialization assigns them; BuildQuotaBlock skips any
        /// that are still null, for example after an exception stopped loading partway.
        /// </summary>
        private QuotaValueInfoUi _vpsRamQuota;
        private QuotaValueInfoUi _vpsHddQuota;
        private QuotaValueInfoUi _vpsCpuQuota;
        private QuotaValueInfoUi _vpsServersNumberQuota;
        [Inject] protected IPackageQuotasController PackageQuotasController { get; set; }
        [Inject] public IVirtualNetworksController VirtualNetworksController { get; set; }
        [CascadingParameter] protected PackageContextUi PackageContext { get; set; }

        /// <summary>
        /// The quotas are awaited in sequence, so an exception in one leaves the later fields
        /// unassigned, shows a toast, and still marks the widget loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                FillFilters();
                _vpsRamQuota = await GetQuota(QuotaUi.VPSMemory);
                _vpsHddQuota = await GetQuota(QuotaUi.VPSTotalSize);
                _vpsCpuQuota = await GetQuota(QuotaUi.VPSCPU);
                _vpsServersNumberQuota = await GetQuota(QuotaUi.VPS);

                if (PackageId.HasValue)
                {
                    bool result = await VirtualNetworksController.IsNumberOfVirtualNetworksEnabled(PackageId.Value);
                    _isNumberOfVirtualNetworksEnabled = result;
                }
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(Js, exception);
            }
            finally
            {
                _isLoaded = true;
                // Requests a render right away so the spinner is replaced before the base
                // initialization below runs.
                StateHasChanged();
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Returns an empty quota when there is no package. When the cascaded context has any
        /// quotas, only that list is searched: a context holding three quotas but none of VPSCPU
        /// yields an empty QuotaValueInfoUi and makes no controller call. Only an absent or empty
        /// list falls through to the controller.
        /// </summary>
        private async Task<QuotaValueInfoUi> GetQuota(QuotaUi type)
        {
            if (PackageId is null)
                return new QuotaValueInfoUi();

            if (PackageContext is not null && PackageContext.QuotasArray is { Count: > 0 })
            {
                return PackageContext.QuotasArray.FirstOrDefault(q => q.Quota == type)
                       ?? new QuotaValueInfoUi();
            }

            return await PackageQuotasController.GetQuota(PackageId.Value, type);
        }

        /// <summary>
        /// Looks up localized text by key for this component; titles, block names, the "Of"/"Used"
        /// words and link captions all go through it.
        /// </summary>
        private string Text(string key) => LocalizationHelper.Localize(this, key, null);

        /// <summary>
        /// Header and body are passed as render fragments, so they are built when WidgetLayout
        /// renders them and read the current field values each time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WidgetLayout>(0);
            builder.AddComponentParameter(1, "Title", Text("Title"));
            builder.AddComponentParameter(2, "Class", "widget--table");
            builder.AddAttribute(3, "HeaderContent", (RenderFragment)BuildHeader);
            builder.AddAttribute(4, "BodyContent", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Options>(0);
            builder.AddComponentParameter(1, "Data", Filters);
            builder.AddComponentParameter(2, "OnClear", EventCallback.Factory.Create(this, () => Clear()));
            // The "HyperV" key passed to Remove identifies this widget to the base class.
            builder.AddComponentParameter(3, "OnRemove", EventCallback.Factory.Create(this, () => Remove("HyperV")));
            builder.AddComponentParameter(4, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            // Each flag below is read with "?? false", so null settings hide every block and link.
            var settings = Settings.HyperVSettings;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hyper-v");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "hyper-v-title");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, Text("Subtitle"));
            builder.CloseElement();

            // Sequence numbers are fixed literals so the renderer can match elements between
            // renders; each optional block or link keeps its own number whether or not it is
            // emitted.
            if (_isLoaded)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "hyper-v-wrapper");
                builder.AddAttribute(9, CssScope);

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "hyper-v-values");
                builder.AddAttribute(12, CssScope);

                if (settings?.ShowVPS ?? false)
                    BuildQuotaBlock(builder, 13, "VPS", _vpsServersNumberQuota);

                if (settings?.ShowHDD ?? false)
                    BuildQuotaBlock(builder, 14, "HDD", _vpsHddQuota);

                if (settings?.ShowRAM ?? false)
                    BuildQuotaBlock(builder, 15, "RAM", _vpsRamQuota);

                if (settings?.ShowCPU ?? false)
                    BuildQuotaBlock(builder, 16, "CPU", _vpsCpuQuota);

                builder.CloseElement();

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "hyper-v-links");
                builder.AddAttribute(19, CssScope);

                if (settings?.ShowVirtualMachines ?? false)
                {
                    BuildLink(builder, 20,
                        UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, UserId, PackageId, null, null),
                        "brilalin-virtual-machines", "VirtualMachines");
                }

                // The link needs both the setting and the enabled flag loaded during
                // initialization.
                if ((settings?.ShowVirtualNetwork ?? false) && _isNumberOfVirtualNetworksEnabled)
                {
                    BuildLink(builder, 21,
                        UrlInfo.BuildUrl(Control.SpaceVPS2016_VdcVirtualNetwork, UserId, PackageId, null, null),
                        "brilalin-path", "VirtualNetworks");
                }

                if (settings?.ShowAuditLogs ?? false)
                {
                    BuildLink(builder, 22,
                        UrlInfo.BuildUrl(Control.SpaceVPS2016_VdcAuditLog, UserId, PackageId, null, null),
                        "brilalin-search-list", "AuditLogs");
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<Spinner>(23);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The region lets the inner sequence numbers restart at 0, so the same method can be used
        /// four times under different outer numbers. The used value appears twice, as the large
        /// figure and in the description; with 2 used and 4 allocated the description reads "2 Of 4
        /// Used" with the words localized.
        /// </summary>
        private void BuildQuotaBlock(RenderTreeBuilder builder, int sequence, string nameKey, QuotaValueInfoUi quota)
        {
            if (quota is null)
                return;

            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hyper-v-block");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "hyper-v-block__value");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, quota.QuotaUsedValue);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "hyper-v-block__info");
            builder.AddAttribute(9, CssScope);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "hyper-v-block__name");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, Text(nameKey));
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "hyper-v-block__description");
            builder.AddAttribute(16, CssScope);
            builder.AddContent(17, quota.QuotaUsedValue);
            builder.AddContent(18, " ");
            builder.AddContent(19, Text("Of"));
            builder.AddContent(20, " ");
            builder.AddContent(21, quota.QuotaAllocatedValue);
            builder.AddContent(22, " ");
            builder.AddContent(23, Text("Used"));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        /// <summary>
        /// Wrapped in a region for the same reason as BuildQuotaBlock; the caption is supplied as
        /// ChildContent, whose fragment renders the localized text.
        /// </summary>
        private void BuildLink(RenderTreeBuilder builder, int sequence, string url, string iconClass, string textKey)
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<LinkButton>(0);
            builder.AddComponentParameter(1, "Url", url);
            builder.AddComponentParameter(2, "IconClass", iconClass);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, Text(textKey))));
            builder.CloseComponent();

            builder.CloseRegion();
        }
    }
}
