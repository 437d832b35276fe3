/*
 * Renders the SSL page's tab strip through the NavTabs component and reports tab clicks to the
 * parent through two-way binding on SelectedTab. Each time parameters arrive, GetTabs rebuilds the
 * list by walking every SslTabsUi value, keeping those IsTabEnabled allows for the installed and
 * pending flags and the selected tab, and marking the selected one active. A click is mapped back
 * to its enum value by matching localized text, then raised through SelectedTabChanged, so the
 * parent must pass the new value back in for the strip to rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs;

public class SSLTabs : ComponentBase
{
    /// <summary>
    /// Null until the first OnParametersSetAsync and replaced by a new array on every parameter
    /// set, so IsActive changes made in ChangeSelectedTab last only until then.
    /// </summary>
    private NavTabItem[] _navTabItems;

    [Parameter] public bool IsCertificateInstalled { get; set; }
    
    [Parameter] public bool IsCertificatePending { get; set; }
    
    [Parameter] public SslTabsUi SelectedTab { get; set; }
    [Parameter] public EventCallback<SslTabsUi> SelectedTabChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "website-ssl-tabs");
        builder.OpenComponent<NavTabs>(2);
        builder.AddComponentParameter(3, "OnTabSelected", EventCallback.Factory.Create<NavTabItem>(this, ChangeSelectedTab));
        builder.AddComponentParameter(4, "Items", _navTabItems);
        builder.CloseComponent();
        builder.CloseElement();
    }
    
    protected override async Task OnParametersSetAsync()
    {
        // Rebuilding on every parameter set keeps tab visibility in step with the flags and the
        // selected tab.
        GetTabs();
        
        await base.OnParametersSetAsync();
    }
    
    private void GetTabs()
    {
        var items = new List<NavTabItem>();
    
        foreach (var tab in Enum.GetValues(typeof(SslTabsUi)))
        {
            if (!IsTabEnabled((SslTabsUi)tab)) 
                continue;

            items.Add(new NavTabItem
            {
                Text = LocTabsEnum[tab.ToString()],
                Url = Nav.Uri,
                IsActive = this.SelectedTab == (SslTabsUi)tab
            });
        }
    
        _navTabItems =  items.ToArray();
        StateHasChanged();
    }

    /// <summary>
    /// Three tabs appear only while they are the selected one. For example, with GenerateRequest
    /// selected and a certificate pending, NewCertificate and PendingRequest are hidden, leaving
    /// GenerateRequest plus InstalledCertificate if one is installed.
    /// </summary>
    private bool IsTabEnabled(SslTabsUi tab)
    {
        switch (tab)
        {
            case SslTabsUi.NewCertificate:
            {
                if (SelectedTab == SslTabsUi.GenerateRequest ||
                     IsCertificatePending)
                {
                    return false;
                }

                return true;
            }
            case SslTabsUi.InstalledCertificate:
            {
                if (!IsCertificateInstalled)
                    return false;
                
                return true;
            }
            case SslTabsUi.GenerateRequest:
            {
                if (SelectedTab != SslTabsUi.GenerateRequest)
                    return false;
                
                return true;
            }
            case SslTabsUi.PendingRequest:
            {
                if (!IsCertificatePending)
                {
                    return false;
                }
                
                if (SelectedTab == SslTabsUi.GenerateRequest)
                {
                    return false;
                }    

                return true;
            }
            case SslTabsUi.ImportCertificate:
            {
                if (SelectedTab != SslTabsUi.ImportCertificate)
                    return false;
                
                return true;
            }
            case SslTabsUi.InstallLetsEncryptCertificate:
            {
                if (SelectedTab != SslTabsUi.InstallLetsEncryptCertificate)
                    return false;
                
                return true;
            }
            default:
                // Any value not listed above is always shown.
                return true;
        }
    }
    
    private async Task ChangeSelectedTab(NavTabItem item)
    {
        // The empty fallback covers a click arriving before the first build.
        foreach (var tab in _navTabItems ?? [])
        {
            if (tab.Text == item.Text)
            {
                tab.IsActive = true;

                // First throws if no enum value localizes to the clicked text; if two values share
                // a text, the earlier one is reported.
                var enumResults = Enum.GetValues(typeof(SslTabsUi))
                    .OfType<SslTabsUi>()
                    .First(name => LocTabsEnum[name.ToString()] == tab.Text);
                
                await SelectedTabChanged.InvokeAsync(enumResults);
            }
            else
            {
                tab.IsActive = false;
            }
        }
    }

    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IStringLocalizer<SslTabsUi> LocTabsEnum { get; set; }
}
