/*
 * Lets the user pick extra email addresses for an account by choosing domains, while the
 * account-name part stays fixed. The chosen domains live in Domains, and every assignment to it
 * rebuilds Emails as AccountName@domain and passes the new array to EmailsChanged. On
 * initialization the incoming Emails are turned back into domains. The render tree pairs a
 * disabled account-name box with a DomainsSelector whose changes write back into Domains.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using System;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public class AdditionalEmailAddressesEditor : EditorComponentBase
{
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter]
    public string AccountName { get; set; }

    [Parameter]
    public bool ShowOnlyMosDomains { get; set; } = false;

    [Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<string[]> EmailsChanged { get; set; }

    [Parameter]
    public string ExcludedDomain { get; set; }

    [Parameter]
    public string[] Emails { get; set; } = Array.Empty<string>();

    private string[] _domains = Array.Empty<string>();
    /// <summary>
    /// Domains is the single source that Emails is built from. Assigning _domains directly would
    /// skip rebuilding Emails and notifying the parent.
    /// </summary>
    private string[] Domains
    {
        get => _domains;
        set
        {
            _domains = value;

            Emails = _domains.Select(d => $"{AccountName}@{d}").ToArray();

            if (EmailsChanged.HasDelegate)
            {
                // The returned task is not awaited, so the setter returns before the parent has
                // handled the new array.
                EmailsChanged.InvokeAsync(Emails);
            }
        }
    }

    protected override void OnInitialized()
    {
        Domains = Emails.Select(e => e.Split('@').Last()).ToArray();

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 additional-emails-editor");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-grow-1");
        builder.OpenComponent<TrailingWrapper>(4);
        // The account name is shown read-only with a trailing "@", so only the domain is chosen
        // here.
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<TextInput<string>>(0);
            body.AddComponentParameter(1, "Value", AccountName);
            body.AddComponentParameter(2, "Disabled", true);
            body.CloseComponent();
        }));
        builder.AddAttribute(6, "TrailingContent", (RenderFragment)(trailing =>
        {
            trailing.AddContent(0, "@");
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "style", "min-width: 300px;");
        builder.OpenComponent<DomainsSelector>(9);
        builder.AddComponentParameter(10, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(11, "ExcludedDomain", ExcludedDomain);
        builder.AddComponentParameter(12, "ShowOnlyMosDomains", ShowOnlyMosDomains);
        builder.AddComponentParameter(13, "Domains", Domains);
        // Changes from the selector go through the Domains setter, so each selection rebuilds
        // Emails.
        builder.AddComponentParameter(14, "DomainsChanged",
            EventCallback.Factory.Create<string[]>(this, value => Domains = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
