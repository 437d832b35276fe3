/*
 * A dashboard widget that shows mail-account quota usage as a half-circle progress bar, with links
 * to the mail sections of a package. OnInitializedAsync loads the quota once, before the first
 * full render. It takes the quota from the cascaded package context when that context holds
 * quotas, and otherwise asks the quota controller. Until loading finishes, the body shows a
 * spinner. After that, each link is rendered only if its menu control is present and its matching
 * boolean in the mail settings is true. Rendering also seeds the shared Filters dictionary that
 * the header's Options component edits.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators.Attributes;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class Mail : WidgetBase
{
    private const string ScopeId = "b-ciqhyqfd7d";

    /// <summary>
    /// Set to true in the finally block, so the spinner is replaced even when loading failed.
    /// </summary>
    private bool _isContentLoaded;
    /// <summary>
    /// Stays null when there is no package id or when loading threw; the chart is then left empty.
    /// </summary>
    private QuotaValueInfoUi? _mailQuota;

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; }

    [CascadingParameter]
    protected PackageContextUi? PackageContext { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await LoadQuotas();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success and on failure alike, so the widget never stays in the loading
            // state.
            _isContentLoaded = true;
        }
        await base.OnInitializedAsync();
    }

    private async Task LoadQuotas()
    {
        try
        {
            // With no package there is nothing to query, and ResolveQuotaAsync relies on this
            // check for its PackageId! access.
            if (!PackageId.HasValue)
                return;
            _mailQuota = await ResolveQuotaAsync(QuotaUi.MailAccounts);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            throw;
        }
    }

    private async Task<QuotaValueInfoUi> ResolveQuotaAsync(Dto.Shared.Quota.QuotaUi quotaUi)
    {
        // A non-empty cascaded list is searched instead of calling the server. If the list lacks
        // MailAccounts, an empty QuotaValueInfoUi is returned rather than null, so the chart still
        // renders with its default values. For example, three quotas with no MailAccounts entry
        // give a new empty object.
        if (PackageContext?.QuotasArray is { Count: > 0 } quotas)
            return PackageContext.QuotasArray.FirstOrDefault(q => q.Quota == quotaUi) ?? new QuotaValueInfoUi();
        return await PackageQuotasController.GetQuota(PackageId!.Value, quotaUi);
    }

    /// <summary>
    /// Looks up a property of MailSettingsUi by the given name through reflection. It returns true
    /// only when the property exists, the settings are non-null and the value is boolean true. A
    /// filter key that does not exactly match a property name therefore hides its item.
    /// </summary>
    private bool IsSettingAllowed(string name)
    {
        var prop = typeof(Dto.Settings.Widgets.MailSettingsUi).GetProperty(name);
        var settings = Settings.MailSettings;
        var val = settings is null ? null : prop?.GetValue(settings);
        return val is true;
    }

    private string GetText(string key)
    {
        return LocalizationHelper.Localize<Mail>(this, key, null);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", GetText("Title"));
        builder.AddAttribute(2, "HeaderContent", (RenderFragment)BuildHeader);
        builder.AddAttribute(3, "BodyContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Options>(0);
        builder.AddComponentParameter(1, "Data", Filters);
        builder.AddComponentParameter(2, "OnClear", EventCallback.Factory.Create(this, () => Clear()));
        builder.AddComponentParameter(3, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Mail")));
        builder.AddComponentParameter(4, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // Before loading completes, only the spinner is rendered and none of the links.
        if (!_isContentLoaded)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "mail");
        builder.AddAttribute(3, ScopeId);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "mail-chart");
        builder.AddAttribute(6, ScopeId);
        if (_mailQuota != null)
        {
            builder.OpenComponent<ProgressBarHalfCircle>(7);
            builder.AddComponentParameter(8, "UsedValue", (double)_mailQuota.QuotaUsedValue);
            builder.AddComponentParameter(9, "AllocatedValue", (double)_mailQuota.QuotaAllocatedValue);
            builder.AddAttribute(10, "Description", (RenderFragment)BuildQuotaDescription);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "mail-items-container");
        builder.AddAttribute(13, ScopeId);
        // Each call pairs a menu control with a filter key, which must equal a MailSettingsUi
        // property name, along with that setting's current value used as the filter default.
        AddMailItem(builder, 14, Control.SpaceMailAccounts_Index, "ShowAccounts", Settings.MailSettings?.ShowAccounts ?? false, "brilalin-mailbox", "Accounts");
        AddMailItem(builder, 15, Control.SpaceMailForwardings_Index, "ShowMailAliases", Settings.MailSettings?.ShowMailAliases ?? false, "brilalin-mail-dog", "MailAliases");
        AddMailItem(builder, 16, Control.SpaceMailGroups_Index, "ShowGroups", Settings.MailSettings?.ShowGroups ?? false, "brilalin-mail-groups", "Groups");
        AddMailItem(builder, 17, Control.SpaceMailLists_Index, "ShowLists", Settings.MailSettings?.ShowLists ?? false, "brilalin-mailbox-o", "Lists");
        AddMailItem(builder, 18, Control.SpaceMailDomains_Index, "ShowDomains", Settings.MailSettings?.ShowDomains ?? false, "brilalin-world", "Domains");
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildQuotaDescription(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, ScopeId);
        // Only reached through the progress bar's Description, which is added only when _mailQuota
        // is non-null.
        builder.AddContent(2, _mailQuota!.QuotaUsedValue);
        builder.AddContent(3, " ");
        builder.AddContent(4, GetText("Of"));
        builder.AddContent(5, " ");
        // An allocation of -1 is shown as the localized "Unlimited" text. For example, 3 used with
        // -1 allocated reads as "3 Of Unlimited" in localized form. The cast to object gives both
        // branches one type.
        builder.AddContent(6, _mailQuota.QuotaAllocatedValue == -1 ? (object)GetText("Unlimited") : _mailQuota.QuotaAllocatedValue);
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, ScopeId);
        builder.AddContent(9, GetText("MailAccountsUsed"));
        builder.CloseElement();
    }

    private void AddMailItem(RenderTreeBuilder builder, int sequence, Control control, string filterKey, bool filterDefault, string iconClass, string titleKey)
    {
        if (!IsMenuControlContains(control))
            return;
        // TryAdd adds the default only the first time, so a value the user changed through the
        // filters is kept on later renders. It runs before the setting check, so the filter is
        // offered even while its item is hidden.
        Filters.TryAdd(filterKey, filterDefault);
        if (!IsSettingAllowed(filterKey))
            return;

        // The region gives each item its own sequence scope, so the inner numbers 0–5 can repeat
        // across calls without clashing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MailItem>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "IconClass", iconClass);
        builder.AddComponentParameter(4, "Title", GetText(titleKey));
        // No org item id is passed here, unlike OnBoarding.BuildUrl.
        builder.AddComponentParameter(5, "Link", UrlInfo.BuildUrl(control, UserId, PackageId, null));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
