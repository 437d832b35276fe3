/*
 * Renders a dashboard widget with domain statistics for the current package, plus two modal tables
 * listing expiring domains and domains with invalid DNS. Initialization first checks whether the
 * widget's menu item links to the space domains page. Only if it does, the widget builds an
 * add-domain button and fetches counts from the server controller, seeding filter toggles.
 * Rendering then builds the widget layout, the count items and both modals. Modal references
 * captured during rendering let the expiring and invalid-DNS count items open their modals.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class Domains : WidgetBase
{
    #region Requests

    /// <summary>
    /// Source of the domain counts and lists loaded in LoadDomainsCounts.
    /// </summary>
    [Inject] protected IServerController ServerController { get; set; } = null!;

    #endregion

    #region Properties

    /// <summary>
    /// Starts as an empty instance so rendering before or without a load never dereferences null; a
    /// successful fetch replaces it whole. A null expiring or invalid-DNS count means that category
    /// is not reported, so its filter and item are skipped.
    /// </summary>
    private DomainsWidgetInfoUi _domainsWidgetInfo = new();

    #endregion

    #region Fields

    /// <summary>
    /// Added as a bare attribute to every element built here, because markup emitted from code does
    /// not get the isolated-CSS attribute automatically.
    /// </summary>
    private const string CssScope = "b-md263f7js5";

    private bool _isContentLoaded;
    private IDictionary<string, string>? _actionButtons;
    /// <summary>
    /// Filled by the component reference capture in BuildTableModal and stays null until the first
    /// render completes.
    /// </summary>
    private ModalDialog? _expiringDomainsModal;
    private ModalDialog? _domainsWithMisconfiguredDnsModal;
    private bool _domainsMenuExists;

    #endregion

    #region Events

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The comparison with true turns a missing MenuItem into false instead of null, and
            // items whose URL does not parse are skipped via the null-conditional chain.
            _domainsMenuExists = MenuItem?.Items.Any(m => UrlInfo.Parse(m.Url)?.Control?.Page == Page.SpaceDomains) == true;
            if (_domainsMenuExists)
            {
                // Maps the localized button label to the add-domain URL. When the domains menu is
                // absent this stays null and ActionButtons receives null.
                _actionButtons = new Dictionary<string, string>
                {
                    {
                        LocalizationHelper.Localize(this, "AddDomainButton"),
                        UrlInfo.BuildUrl(Control.SpaceDomains_Add, UserId, PackageId)
                    }
                };

                await LoadDomainsCounts();
            }
        }
        catch (Exception ex)
        {
            // The error is shown as a toast and then rethrown, so the caller still sees the
            // failure; base initialization is skipped in that case.
            await ErrorHelper.ToastError(Js, ex);
            throw;
        }
        finally
        {
            // Set in finally so the body and modals swap their spinners for content even after a
            // failed load.
            _isContentLoaded = true;
        }

        await base.OnInitializedAsync();
    }

    private async Task LoadDomainsCounts()
    {
        try
        {
            // Without a package id nothing is fetched, and the widget keeps the empty info and
            // adds no filters.
            if (PackageId is not null)
            {
                _domainsWidgetInfo = await ServerController.GetDomainsWidgetInfo(PackageId.Value);
                // TryAdd leaves an existing key untouched, so only missing filters are seeded;
                // absent domain settings default each toggle to false.
                Filters.TryAdd("ShowDomains", Settings.DomainsSettings?.ShowDomains ?? false);
                Filters.TryAdd("ShowSubDomains", Settings.DomainsSettings?.ShowSubDomains ?? false);
                // The optional filters are offered only when the server returned that count,
                // matching the HasValue checks in BuildBody.
                if (_domainsWidgetInfo.ExpiringDomainsCount != null)
                {
                    Filters.TryAdd("ShowExpiringDomains", Settings.DomainsSettings?.ShowExpiringDomains ?? false);
                }

                if (_domainsWidgetInfo.DomainsWithInvalidDnsCount != null)
                {
                    Filters.TryAdd("ShowDomainsWithInvalidDns", Settings.DomainsSettings?.ShowDomainsWithInvalidDns ?? false);
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            throw;
        }
    }

    private async Task ShowExpiringDomains()
    {
        // Relies on the modal having been rendered and captured first; the item that calls this
        // only exists after a render.
        await _expiringDomainsModal!.OpenDialog();
    }

    private async Task ShowDomainsWithMisconfiguredDnsModal()
    {
        await _domainsWithMisconfiguredDnsModal!.OpenDialog();
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title"));
        builder.AddAttribute(2, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(3, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();

        // The modals are siblings of the layout, not part of its body; 4 and 5 serve as their
        // region sequence numbers.
        BuildTableModal(builder, 4, "ExpiringDomainsModal.Title",
            () => _domainsWidgetInfo.ExpiringDomains,
            BuildExpiringDomainsColumns,
            modal => _expiringDomainsModal = modal);

        BuildTableModal(builder, 5, "DomainsWithMisconfiguredDnsModal.Title",
            () => _domainsWidgetInfo.DomainsWithInvalidDns,
            BuildDomainsWithInvalidDnsColumns,
            modal => _domainsWithMisconfiguredDnsModal = modal);
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActionButtons>(0);
        builder.AddComponentParameter(1, "Items", _actionButtons);
        builder.CloseComponent();

        builder.OpenComponent<Options>(2);
        builder.AddComponentParameter(3, "Data", Filters);
        // Clear and Remove come from WidgetBase; Remove is given this widget's key so the
        // dashboard can drop it.
        builder.AddComponentParameter(4, "OnClear", EventCallback.Factory.Create(this, () => Clear()));
        builder.AddComponentParameter(5, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Domains")));
        builder.AddComponentParameter(6, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (!_isContentLoaded)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "domains-widget");
        builder.AddAttribute(3, CssScope);
        // With no domains menu only an empty container is rendered.
        if (_domainsMenuExists)
        {
            if (Settings.DomainsSettings?.ShowDomains ?? false)
            {
                BuildDomainItem(builder, 4, "brilalin-world", _domainsWidgetInfo.DomainsCount, "DomainsCount",
                    UrlInfo.BuildUrl(Control.SpaceDomains_Index, UserId, PackageId), null);
            }

            if (Settings.DomainsSettings?.ShowSubDomains ?? false)
            {
                BuildDomainItem(builder, 5, "brilalin-www", _domainsWidgetInfo.SubDomainsCount, "SubDomainsCount",
                    UrlInfo.BuildUrl(Control.SpaceDomains_Index, UserId, PackageId), null);
            }

            // Both the user setting and a server-supplied count are required; for example,
            // ShowExpiringDomains true with a null ExpiringDomainsCount renders nothing.
            if ((Settings.DomainsSettings?.ShowExpiringDomains ?? false) && _domainsWidgetInfo.ExpiringDomainsCount.HasValue)
            {
                BuildDomainItem(builder, 6, "brilalin-world-alert", _domainsWidgetInfo.ExpiringDomainsCount, "ExpiringDomainsCount",
                    null, ShowExpiringDomains);
            }

            if ((Settings.DomainsSettings?.ShowDomainsWithInvalidDns ?? false) && _domainsWidgetInfo.DomainsWithInvalidDnsCount.HasValue)
            {
                BuildDomainItem(builder, 7, "brilalin-world-settings", _domainsWidgetInfo.DomainsWithInvalidDnsCount, "DomainsWithInvalidDnsCount",
                    null, ShowDomainsWithMisconfiguredDnsModal);
            }
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Either url or onClick is expected: plain counts link to the domains list, while the expiring
    /// and invalid-DNS items open their modals.
    /// </summary>
    private void BuildDomainItem(RenderTreeBuilder builder, int sequence, string iconClass, object? count,
        string descriptionKey, string? url, Func<Task>? onClick)
    {
        // The region gives this item its own sequence space, so the inner numbers 0 to 8 can
        // repeat across the four calls without clashing.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "domain-item");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<LinkButton>(3);
        if (url is not null)
        {
            builder.AddComponentParameter(4, "Url", url);
        }

        if (onClick is not null)
        {
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, onClick));
        }

        builder.AddComponentParameter(6, "IconClass", iconClass);
        builder.AddComponentParameter(7, "Class", "domain-item-link");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "span");
            content.AddAttribute(1, "class", "domain-item-link-content");
            content.AddAttribute(2, CssScope);
            content.OpenElement(3, "span");
            content.AddAttribute(4, CssScope);
            // A null count renders no text, leaving only the description.
            content.AddContent(5, count);
            content.CloseElement();
            // Keeps a visible space between the count and its description.
            content.AddMarkupContent(6, " ");
            content.OpenElement(7, "span");
            content.AddAttribute(8, "class", "domain-item-link-description");
            content.AddAttribute(9, CssScope);
            content.AddContent(10, LocalizationHelper.Localize(this, descriptionKey));
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// getDomains is a delegate rather than a list so the table reads the current info at load
    /// time, not the value present when the modal was first built.
    /// </summary>
    private void BuildTableModal(RenderTreeBuilder builder, int sequence, string titleKey,
        Func<List<DomainUi>?> getDomains, RenderFragment columns, Action<ModalDialog> capture)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "widget-modal domains-widget-modal");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<ModalDialog>(3);
        builder.AddComponentParameter(4, "Centered", true);
        builder.AddComponentParameter(5, "ShowOkButton", false);
        builder.AddComponentParameter(6, "ShowCancelButton", false);
        builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize(this, titleKey));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            if (!_isContentLoaded)
            {
                content.OpenComponent<Spinner>(0);
                content.CloseComponent();
                return;
            }

            content.OpenElement(1, "div");
            content.AddAttribute(2, "class", "widget-table");
            content.AddAttribute(3, CssScope);
            content.OpenComponent<SimpleTable<DomainUi>>(4);
            // SimpleTable pulls rows through this loader; a null list yields a task whose result
            // is null instead of converting.
            content.AddComponentParameter(5, "Data", new Func<Task<DomainUi[]>>(() =>
            {
                var domains = getDomains();
                return domains is null ? Task.FromResult<DomainUi[]>(null!) : SimpleTableDataHelper.ForSimpleTable<DomainUi>(domains);
            }));
            content.AddComponentParameter(6, "ShowInPanel", false);
            content.AddComponentParameter(7, "ShowPageSize", false);
            content.AddComponentParameter(8, "Collapsable", false);
            content.AddComponentParameter(9, "ShowColumnVisibility", false);
            content.AddComponentParameter(10, "ShowPager", false);
            content.AddAttribute(11, "Columns", columns);
            content.CloseComponent();
            content.CloseElement();
        }));
        // The callback assigns the rendered ModalDialog to the field chosen by the caller.
        builder.AddComponentReferenceCapture(9, value => capture((ModalDialog)value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildExpiringDomainsColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DomainUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<DomainUi, object>>)(x => x.Name));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DomainUi>>(2);
        builder.AddComponentParameter(3, "Field", (Expression<Func<DomainUi, object>>)(x => x.ExpirationDate));
        // The cell shows the date in the current culture's short format; a null expiration date
        // renders an empty cell.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<DomainUi>)(context => content =>
            content.AddContent(0, context.ExpirationDate?.ToShortDateString())));
        builder.CloseComponent();
    }

    /// <summary>
    /// The invalid-DNS table has only a name column, unlike the expiring table, which also shows
    /// the date.
    /// </summary>
    private void BuildDomainsWithInvalidDnsColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DomainUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<DomainUi, object>>)(x => x.Name));
        builder.CloseComponent();
    }

    #endregion
}
