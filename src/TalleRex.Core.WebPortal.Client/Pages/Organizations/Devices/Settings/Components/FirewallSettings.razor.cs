/*
 * Renders a firewall policy editor as checkboxes bound directly to the properties of Settings. One
 * checkbox turns firewall enforcement on or off. Only while enforcement is on, three more appear
 * for the domain, private and public network profiles. Each checkbox writes its new value straight
 * into Settings through a callback bound to this component, so the component re-renders and the
 * network boxes appear or disappear as enforcement is toggled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public class FirewallSettings : ComponentBase
{
    [Parameter] public FirewallSettingsUi? Settings { get; set; }
    [Parameter] public EventCallback<FirewallSettingsUi?> SettingsChanged { get; set; }

    [Parameter] public bool Disabled { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no Settings, nothing at all is rendered, not even the enforcement checkbox.
        if (Settings == null)
            return;

        BuildCheckBox(builder, 0, () => Settings.EnforceFirewall, Settings.EnforceFirewall,
            value => Settings.EnforceFirewall = value);

        if (Settings.EnforceFirewall)
        {
            BuildCheckBox(builder, 1, () => Settings.DomainNetworkEnabled, Settings.DomainNetworkEnabled,
                value => Settings.DomainNetworkEnabled = value);
            BuildCheckBox(builder, 2, () => Settings.PrivateNetworkEnabled, Settings.PrivateNetworkEnabled,
                value => Settings.PrivateNetworkEnabled = value);
            BuildCheckBox(builder, 3, () => Settings.PublicNetworkEnabled, Settings.PublicNetworkEnabled,
                value => Settings.PublicNetworkEnabled = value);
        }
    }

    private void BuildCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        // The region gives each checkbox its own sequence-number scope, so the fixed numbers 0 to
        // 4 below can repeat across calls without confusing the render diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Disabled", Disabled);
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
