/*
 * Renders localized checkboxes that edit SmarterMail feature switches on the bound MailDomain, and
 * copies the same switches onto another domain object when saving. Four menu switches are always
 * shown and copied. Further groups appear only when DisplaySettingsFor has the matching version
 * flag, and SaveDomain tests the same flags, so the copied fields match the rendered ones. Each
 * checkbox writes straight back into MailDomain, which is where SaveDomain reads the edited values
 * from.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;

public class SmarterMailFeatures : ComponentBase
{
    private const string FormGroupClass = "mail-form-field-wide mail-form-check";

    /// <summary>
    /// Edited in place by the checkboxes. Rendering dereferences it with the null-forgiving
    /// operator, so it must be set before the first render or BuildRenderTree throws.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public MailDomainUi? MailDomain { get; set; }

    /// <summary>
    /// Each version group is tested separately with HasFlag, so one value can enable more than one
    /// group at once.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public SmarterMailVersions DisplaySettingsFor { get; set; }

    /// <summary>
    /// Outer sequence numbers are fixed literals, one per call site, so Blazor's diffing can match
    /// each checkbox across renders even when conditional groups appear or disappear. Line breaks
    /// are added only between the first four checkboxes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        AddFeatureCheckBox(builder, 0, "ShowContentFilteringMenu", MailDomain!.ShowContentFilteringMenu, value => MailDomain!.ShowContentFilteringMenu = value);
        builder.AddMarkupContent(1, "\r\n\r\n");
        AddFeatureCheckBox(builder, 2, "ShowDomainAliasMenu", MailDomain!.ShowDomainAliasMenu, value => MailDomain!.ShowDomainAliasMenu = value);
        builder.AddMarkupContent(3, "\r\n\r\n");
        AddFeatureCheckBox(builder, 4, "ShowListMenu", MailDomain!.ShowListMenu, value => MailDomain!.ShowListMenu = value);
        builder.AddMarkupContent(5, "\r\n\r\n");
        AddFeatureCheckBox(builder, 6, "ShowSpamMenu", MailDomain!.ShowSpamMenu, value => MailDomain!.ShowSpamMenu = value);

        if (DisplaySettingsFor.HasFlag(SmarterMailVersions.SmarterMail10))
        {
            AddFeatureCheckBox(builder, 7, "ShowsStatsMenu", MailDomain!.ShowsStatsMenu, value => MailDomain!.ShowsStatsMenu = value);
        }

        if (DisplaySettingsFor.HasFlag(SmarterMailVersions.SmarterMail5))
        {
            // Nullable properties are shown through GetValueOrDefault, so a null value renders as
            // unchecked. Toggling the box then stores a concrete true or false.
            AddFeatureCheckBox(builder, 8, "ShowDomainReports", MailDomain!.ShowDomainReports.GetValueOrDefault(), value => MailDomain!.ShowDomainReports = value);
            AddFeatureCheckBox(builder, 9, "EnablePopRetreival", MailDomain!.EnablePopRetreival.GetValueOrDefault(), value => MailDomain!.EnablePopRetreival = value);
            AddFeatureCheckBox(builder, 10, "EnableCatchAlls", MailDomain!.EnableCatchAlls.GetValueOrDefault(), value => MailDomain!.EnableCatchAlls = value);
        }

        if (DisplaySettingsFor.HasFlag(SmarterMailVersions.SmarterMail6))
        {
            AddFeatureCheckBox(builder, 11, "EnableImapRetreival", MailDomain!.EnableImapRetreival.GetValueOrDefault(), value => MailDomain!.EnableImapRetreival = value);
            AddFeatureCheckBox(builder, 12, "EnableMailSigning", MailDomain!.EnableMailSigning.GetValueOrDefault(), value => MailDomain!.EnableMailSigning = value);
            AddFeatureCheckBox(builder, 13, "EnableEmailReports", MailDomain!.EnableEmailReports.GetValueOrDefault(), value => MailDomain!.EnableEmailReports = value);
            AddFeatureCheckBox(builder, 14, "EnableSyncML", MailDomain!.EnableSyncML.GetValueOrDefault(), value => MailDomain!.EnableSyncML = value);
        }
    }

    /// <summary>
    /// Each checkbox gets its own region, which gives the inner sequence numbers 0 to 6 their own
    /// scope, so every call can reuse them without clashing. The label is looked up by the property
    /// name passed in labelKey.
    /// </summary>
    private void AddFeatureCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool isChecked, Action<bool> checkedChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "Class", FormGroupClass);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<CheckBox>(3);
            childBuilder.AddComponentParameter(4, "Label", LocalizationHelper.Localize<SmarterMailFeatures>(this, labelKey, null));
            childBuilder.AddComponentParameter(5, "Checked", isChecked);
            // Creating the callback with this as its receiver makes the component re-render after
            // the setter runs, so the checkbox shows the new value.
            childBuilder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, checkedChanged));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// When MailDomain is null, a fresh MailDomainUi serves as the source, so the destination
    /// receives that new object's values instead of being left unchanged.
    /// </summary>
    public void SaveDomain(MailDomainUi mailDomain)
    {
        SaveDomain(MailDomain ?? new MailDomainUi(), mailDomain, DisplaySettingsFor);
    }
    public static void SaveDomain(MailDomainUi? srcMailDomain, MailDomainUi? destMailDomain, SmarterMailVersions settingsForVersions)
    {
        #region Validation

        // Nothing is copied when either side is null; the method simply returns.
        if (srcMailDomain is null || destMailDomain is null) { return; }

        #endregion

        #region Apply Changes to the Destination Domain

        destMailDomain.ShowContentFilteringMenu = srcMailDomain.ShowContentFilteringMenu;
        destMailDomain.ShowDomainAliasMenu = srcMailDomain.ShowDomainAliasMenu;
        destMailDomain.ShowListMenu = srcMailDomain.ShowListMenu;
        destMailDomain.ShowSpamMenu = srcMailDomain.ShowSpamMenu;

        // The version groups write disjoint properties, so their order does not matter. Fields of
        // groups whose flag is absent keep the destination's existing values.
        if (settingsForVersions.HasFlag(SmarterMailVersions.SmarterMail10))
        {
            SaveSmarterMail10(srcMailDomain, destMailDomain);
        }

        if (settingsForVersions.HasFlag(SmarterMailVersions.SmarterMail5))
        {
            SaveSmarterMail50(srcMailDomain, destMailDomain);
        }

        if (settingsForVersions.HasFlag(SmarterMailVersions.SmarterMail6))
        {
            SaveSmarterMail60(srcMailDomain, destMailDomain);
        }
        #endregion
    }

    private static void SaveSmarterMail10(MailDomainUi srcMailDomain, MailDomainUi destMailDomain)
    {
        destMailDomain.ShowsStatsMenu = srcMailDomain.ShowsStatsMenu;
    }

    private static void SaveSmarterMail50(MailDomainUi srcMailDomain, MailDomainUi destMailDomain)
    {
        // A null source value is written as false, so these fields never receive null from here.
        destMailDomain.ShowDomainReports = srcMailDomain.ShowDomainReports.GetValueOrDefault();
        destMailDomain.EnablePopRetreival = srcMailDomain.EnablePopRetreival.GetValueOrDefault();
        destMailDomain.EnableCatchAlls = srcMailDomain.EnableCatchAlls.GetValueOrDefault();
    }

    private static void SaveSmarterMail60(MailDomainUi srcMailDomain, MailDomainUi destMailDomain)
    {
        destMailDomain.EnableImapRetreival = srcMailDomain.EnableImapRetreival.GetValueOrDefault();
        destMailDomain.EnableMailSigning = srcMailDomain.EnableMailSigning.GetValueOrDefault();
        destMailDomain.EnableEmailReports = srcMailDomain.EnableEmailReports.GetValueOrDefault();
        destMailDomain.EnableSyncML = srcMailDomain.EnableSyncML.GetValueOrDefault();
    }
}
