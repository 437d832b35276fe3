/*
 * Edits a principal name as a free-text name, a delimiter and a domain picked from a dropdown.
 * Each change is written into the bound PrincipalName object, and the form is notified of it.
 * Domains are loaded once from GetDomains; a current domain missing from that list is added at its
 * front so it stays selectable. The editor re-renders on the form's validation-state events so its
 * invalid styling follows validation, moves that subscription when the context changes, and drops
 * it on disposal.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class PrincipalNameEditor : TalleRex.Core.WebPortal.Components.FormControls.EditorComponentBase, IDisposable
{
    /// <summary>
    /// More domains than this turn on the dropdown's search box.
    /// </summary>
    private const int SearchThreshold = 10;

    [Inject]
    private IconsService Icons { get; set; } = default!;

    [Parameter, EditorRequired]
    public Func<Task<string[]>> GetDomains { get; set; } = default!;

    [Parameter]
    public Expression<Func<TalleRex.Core.WebPortal.Dto.Shared.PrincipalName>>? For { get; set; }

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public string Delimiter { get; set; } = "@";

    [Parameter]
    public TalleRex.Core.WebPortal.Dto.Shared.PrincipalName PrincipalName { get; set; } = new();

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public EventCallback<TalleRex.Core.WebPortal.Dto.Shared.PrincipalName> PrincipalNameChanged { get; set; }

    /// <summary>
    /// Key and label are both the domain string; this same list instance is handed to the dropdown.
    /// </summary>
    private List<DropdownSelectorItem<string>> _domains = new();
    /// <summary>
    /// The context currently holding the handler, kept so the handler is detached from exactly that
    /// object.
    /// </summary>
    private EditContext? _subscribedContext;

    /// <summary>
    /// True when the edit context has any validation message for this editor's field; false when
    /// there is no field or no context.
    /// </summary>
    private bool IsInvalid
    {
        get
        {
            if (this.FieldIdentifier is { } @field && this.EditContext is { } context)
            {
                return context.GetValidationMessages(@field).Any();
            }
            return false;
        }
    }

    /// <summary>
    /// E.g. disabled and invalid gives "principal-name-editor principal-name-editor--disabled
    /// principal-name-editor--invalid".
    /// </summary>
    private string RootClass => "principal-name-editor"
        + (this.Disabled ? " principal-name-editor--disabled" : string.Empty)
        + (this.IsInvalid ? " principal-name-editor--invalid" : string.Empty);

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        if (this.GetDomains is not null)
        {
            var domains = await this.GetDomains.Invoke();

            this._domains = domains.Select(domain => new DropdownSelectorItem<string>(domain, domain)).ToList();
        }
    }

    protected override void OnParametersSet()
    {
        var currentDomain = this.PrincipalName.Domain;

        // E.g. domains [a.com, b.com] with current domain c.com become [c.com, a.com, b.com]; an
        // empty domain adds nothing, and the check stops duplicates across repeated parameter
        // sets.
        if (!string.IsNullOrEmpty(currentDomain) && this._domains.All(d => d.Key != currentDomain))
        {
            this._domains.Insert(0, new DropdownSelectorItem<string>(currentDomain, currentDomain));
        }

        // Compared by reference so the handler is attached once per context; re-subscribing on
        // every parameter set would stack handlers.
        if (!ReferenceEquals(this._subscribedContext, this.EditContext))
        {
            this.Unsubscribe();

            this._subscribedContext = this.EditContext;

            if (this._subscribedContext is not null)
            {
                this._subscribedContext.OnValidationStateChanged += this.OnValidationStateChanged;
            }
        }
    }

    private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs args)
    {
        // Dispatched through InvokeAsync so the re-render runs on the renderer's context whichever
        // thread raises the event.
        this.InvokeAsync(this.StateHasChanged);
    }

    private void Unsubscribe()
    {
        if (this._subscribedContext is not null)
        {
            this._subscribedContext.OnValidationStateChanged -= this.OnValidationStateChanged;
            this._subscribedContext = null;
        }
    }

    /// <summary>
    /// Detaches from the edit context so the context stops calling into the disposed component.
    /// </summary>
    public void Dispose()
    {
        this.Unsubscribe();
    }

    /// <summary>
    /// Mutates the bound object in place rather than replacing it, then tells the form that the
    /// field changed.
    /// </summary>
    private void DomainChanged(string domain)
    {
        this.PrincipalName.Domain = domain;
        this.NotifyFieldChanged();
    }

    private void OnNameChanged(ChangeEventArgs args)
    {
        // A null event or a null value stores a null name.
        this.PrincipalName.Name = args?.Value?.ToString();
        this.NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", this.RootClass);

        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "text");
        builder.AddAttribute(4, "class", "form-control principal-name-input " + this.Class);
        builder.AddAttribute(5, "id", $"input[{this.GetHashCode()}]");
        builder.AddAttribute(6, "value", this.PrincipalName.Name);
        builder.AddAttribute(7, "disabled", this.Disabled);
        // Blazor omits an attribute whose value is null, so this one appears only while the field
        // is invalid.
        builder.AddAttribute(8, "aria-invalid", this.IsInvalid ? "true" : null);
        builder.AddAttribute<ChangeEventArgs>(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, this.OnNameChanged));
        builder.CloseElement();

        builder.AddMarkupContent(10, "\r\n    ");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "principal-name-delimiter");
        builder.AddAttribute(13, "aria-hidden", "true");

        // The default at sign is drawn as an icon; any other delimiter is rendered as text.
        if (this.Delimiter == "@")
        {
            builder.OpenElement(14, "i");
            builder.AddAttribute(15, "class", this.Icons.Class(IconUi.At, IconSize.Small));
            builder.CloseElement();
        }
        else
        {
            builder.AddContent(16, this.Delimiter);
        }

        builder.CloseElement();

        builder.AddMarkupContent(17, "\r\n    ");

        builder.OpenComponent<DropdownSelector<string>>(18);
        builder.AddComponentParameter(19, "Class", "styled-as-input principal-name-domain");
        builder.AddComponentParameter(20, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)this._domains);
        builder.AddComponentParameter(21, "SelectedValue", this.PrincipalName.Domain);
        builder.AddComponentParameter(22, "OnItemSelected", EventCallback.Factory.Create<string>(this, this.DomainChanged));
        builder.AddComponentParameter(23, "DefaultLabel", LocalizationHelper.Localize(this, "SelectDomain", null));
        builder.AddComponentParameter(24, "Disabled", this.Disabled);
        // E.g. 10 domains show no search box, 11 do.
        builder.AddComponentParameter(25, "ShowSearch", this._domains.Count > SearchThreshold);
        builder.AddComponentParameter(26, "AllowClear", false);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
