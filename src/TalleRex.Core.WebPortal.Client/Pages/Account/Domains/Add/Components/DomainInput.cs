/*
 * Blazor input that reads a domain name from a text box and, when DomainType is Subdomain, joins
 * it with a parent domain picked from a dropdown. On initialization it calls GetDomains, keeps
 * only top-level domains and preselects the first. Edits in either control go through
 * NotifyValueChanged, which rebuilds Value and reports it through ValueChanged.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Dto.Domain;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;

public class DomainInput : ComponentBase
{
    /// <summary>
    /// Filled only during initialization, and entries are added without clearing the list first.
    /// </summary>
    private readonly List<DropdownSelectorItem<int?>> _domainsList = new();

    private int? _selectedDomainId;

    private string _domainName = "";

    /// <summary>
    /// The text box shows _domainName, not this parameter; NotifyValueChanged overwrites Value with
    /// the combined name.
    /// </summary>
    [Parameter]
    public string Value { get; set; } = string.Empty;

    [Parameter]
    public DomainType DomainType { get; set; }

    [Parameter]
    public Func<Task<DomainUi[]>> GetDomains { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await FetchDomainsAsync();
    }

    private async Task FetchDomainsAsync()
    {
        // With no delegate the dropdown stays empty and no parent domain is selected.
        if (GetDomains is null)
        { 
            return;
        }

        var model = await GetDomains();

        foreach (var domain in model)
        {
            // The pattern matches only when all three flags are false, so pointers, subdomains and
            // instant aliases cannot be chosen as parents.
            if (domain is { IsDomainPointer: false, IsSubDomain: false, IsInstantAlias: false })
            {
                _domainsList.Add(new DropdownSelectorItem<int?>(domain.Id, domain.Name ?? string.Empty));
            }
        }

        // Preselects the first eligible domain, or null when the list is empty.
        _selectedDomainId = _domainsList.FirstOrDefault()?.Key;
    }

    private void SetDomainName(string domainName)
    {
        _domainName = domainName;
        NotifyValueChanged();
    }

    private void SetParentDomain(int? domainId)
    {
        _selectedDomainId = domainId;
        NotifyValueChanged();
    }

    private void NotifyValueChanged()
    {
        // The selected id is matched against the list keys to get the label; a null or unmatched
        // id gives a null label.
        var selectedDomain = _domainsList.FirstOrDefault(i => i.Key == _selectedDomainId)?.Label;

        // Example: "shop" with parent label "example.com" becomes "shop.example.com" for Subdomain
        // and stays "shop" for every other type. An empty name always yields an empty Value.
        Value = string.IsNullOrEmpty(_domainName) || DomainType != DomainType.Subdomain
            ? _domainName
            : _domainName + "." + selectedDomain;

        ValueChanged.InvokeAsync(Value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TrailingWrapper>(0);
        // The joined modifier class is added only for subdomains.
        __builder.AddComponentParameter(1, "Class", "d-flex da-domain-input " + (DomainType == DomainType.Subdomain ? "da-domain-input--joined" : string.Empty));
        __builder.AddComponentParameter(2, "IsBgTransparent", false);
        // The trailing content is flagged disabled for every type except Subdomain.
        __builder.AddComponentParameter(3, "IsTrailingContentDisabled", DomainType != DomainType.Subdomain);
        __builder.AddAttribute(4, "Body", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<TextInput<string>>(5);
            __builder2.AddComponentParameter(6, "Value", _domainName);
            __builder2.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, (s) => SetDomainName(s)));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(8, "TrailingContent", (RenderFragment)((__builder2) =>
        {
            // Renders the literal dot between the typed name and the parent dropdown.
            __builder2.AddMarkupContent(9, "\r\n        .\r\n    ");
        }));
        __builder.AddAttribute(10, "SecondTrailingContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<DropdownSelector<int?>>(11);
            __builder2.AddComponentParameter(12, "Class", "styled-as-input domain-input-selector");
            __builder2.AddComponentParameter(13, "Items", _domainsList);
            __builder2.AddComponentParameter(14, "SelectedValue", _selectedDomainId);
            // Picking a parent goes through SetParentDomain, which recomputes and reports Value.
            __builder2.AddComponentParameter(15, "OnItemSelected", EventCallback.Factory.Create<int?>(this, (i) => SetParentDomain(i)));
            __builder2.AddComponentParameter(16, "HideCheckmarks", false);
            __builder2.AddComponentParameter(17, "AllowClear", false);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
