/*
 * Renders four labelled dropdowns, one per security zone (intranet, trusted, internet and
 * restricted), each choosing a logon option from the InternetZoneSettingsLogonUi enum. A selection
 * is written directly into the matching zone object of Settings through a callback bound to this
 * component, which then re-renders. Nothing is drawn while Settings is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public class InternetZoneSettings : ComponentBase
{
    [Parameter, EditorRequired] public bool IsTopLevel { get; set; }
    [Parameter] public InternetZoneSettingsUi? Settings { get; set; }
    [Parameter] public EventCallback<InternetZoneSettingsUi?> SettingsChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Settings == null)
            return;

        BuildLogonEditor(builder, 0, "IntranetLogon", () => Settings.Intranet.Logon,
            value => Settings.Intranet.Logon = value);
        BuildLogonEditor(builder, 1, "TrustedLogon", () => Settings.Trusted.Logon,
            value => Settings.Trusted.Logon = value);
        BuildLogonEditor(builder, 2, "InternetLogon", () => Settings.Internet.Logon,
            value => Settings.Internet.Logon = value);
        BuildLogonEditor(builder, 3, "RestrictedLogon", () => Settings.Restricted.Logon,
            value => Settings.Restricted.Logon = value);
    }

    private void BuildLogonEditor(RenderTreeBuilder builder, int sequence, string labelKey,
        Func<InternetZoneSettingsLogonUi?> getValue, Action<InternetZoneSettingsLogonUi?> setValue)
    {
        // Wrapping each editor in a region opened at the caller's sequence lets every call reuse
        // the same inner numbers without clashing in the render diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", this.Localize(labelKey));
        // The dropdown is passed as child content, so getValue runs when the labelled editor
        // renders this fragment. It reads the zone's current Logon value at that moment rather
        // than when BuildLogonEditor was called.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DropdownEnum<InternetZoneSettingsLogonUi>>(3);
            childBuilder.AddComponentParameter(4, "Value", getValue());
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
