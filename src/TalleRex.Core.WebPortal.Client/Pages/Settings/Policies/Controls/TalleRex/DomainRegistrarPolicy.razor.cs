/*
 * Renders and edits a per-user domain registrar policy as a Blazor form that is built in code. The
 * model is loaded through PoliciesController when the component initializes and replaced with the
 * server's result on each valid submit. The first panel shows a table of top-level domains bound
 * to Model.TopLevelDomains, with an input for adding domains and, per row, a product picker and a
 * remove button. Adding or removing a domain builds a new array, then reloads the table through
 * the reference captured in _tldTable. The other two panels pass the production and test settings
 * objects to GoDaddyControl.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GoDaddyControl = TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.GoDaddyControl;
using IconButton = TalleRex.Core.WebPortal.Client.Shared.FormControls.IconButton;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class DomainRegistrarPolicy : ControlBase<DomainRegistrarPolicyUi>
{
    /// <summary>
    /// Text typed into the add box. It is cleared after a successful add and is checked again on
    /// every render to enable or disable the Add button.
    /// </summary>
    private string _additionalTopLevelDomain = string.Empty;
    /// <summary>
    /// Set by the reference capture in RenderTopLevelDomainTable, so it stays null until the table
    /// first renders. The add and remove handlers run from buttons inside that table, so it is set
    /// by the time they run.
    /// </summary>
    private SimpleTable<PolicyTopLevelDomainUi> _tldTable;

    /// <summary>
    /// Matches runs of word characters. CanAddAdditionalTLD uses it to accept only input that is
    /// entirely word characters.
    /// </summary>
    [GeneratedRegex(@"\w+")]
    private static partial Regex GetValidTLDExpression();

    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }

    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
    [Inject] private IJSRuntime JS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // IsLoading is passed to FormBase on each render. The finally block clears it whether the
        // load succeeds or fails.
        IsLoading = true;
        try
        {
            Model = await PoliciesController.GetDomainRegistrarPolicy(UserId);

            // The base initializer runs only after Model has loaded. If the fetch throws, it is
            // skipped and the error is shown as a toast instead.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5_000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced with the object the controller returns. Exceptions are not caught
        // here, so they go to whatever invokes OnValidSubmit.
        Model = await PoliciesController.SaveDomainRegistrarPolicy(UserId, Model);
    }

    private async Task AddTopLevelDomain()
    {
        // The Add button is already disabled for invalid text, but the same check runs again here
        // before any change is made.
        if (!CanAddAdditionalTLD(_additionalTopLevelDomain))
        {
            return;
        }

        // The new entry is added to a list copy and the array property is reassigned. The table's
        // Data delegate reads Model.TopLevelDomains, so the reload sees the new array.
        var tlds = Model.TopLevelDomains.ToList();
        // New rows start with no product selected. Trimming means " com " is stored as "com".
        tlds.Add(new PolicyTopLevelDomainUi { Name = _additionalTopLevelDomain.Trim(), ProductId = null });

        Model.TopLevelDomains = tlds.ToArray();
        _additionalTopLevelDomain = string.Empty;
        await _tldTable.Reload(true);
    }

    private async Task RemoveTopLevelDomain(PolicyTopLevelDomainUi domain)
    {
        // Nothing changes unless the user confirms the localized prompt.
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<DomainRegistrarPolicy>(this, "Message_ConfirmRemoveTLD")))
        {
            var tlds = Model.TopLevelDomains.ToList();
            // List.Remove drops only the first element equal to domain. If none matches, the array
            // is still rebuilt unchanged and the table reloaded.
            tlds.Remove(domain);

            Model.TopLevelDomains = tlds.ToArray();
            await _tldTable.Reload(true);
        }
    }

    /// <summary>
    /// Each product's Id is converted to its string form as the item Value. An empty product array
    /// gives an empty dropdown.
    /// </summary>
    private static Select2Item [] GetProductDropdownItems(PolicyTopLevelDomainProductUi [] products)
    {
        return products
            .Select(x => new Select2Item { Value = x.Id.ToString(), Text = x.Name })
            .ToArray();
    }

    /// <summary>
    /// Returns true only if the trimmed text is made entirely of word characters. "com" gives one
    /// match, "com", equal to the input, so it passes. "co.uk" gives "co" and "uk", which join to
    /// "couk" and fail the comparison. Blank or whitespace-only text is rejected before the regex
    /// runs.
    /// </summary>
    private static bool CanAddAdditionalTLD(string domain)
    {
        if (string.IsNullOrWhiteSpace(domain))
        {
            return false;
        }

        return string.Join(string.Empty, GetValidTLDExpression().Matches(domain.Trim()).Select(x => x.Value)) == domain.Trim();
    }

    private string Localize(string key)
    {
        return LocalizationHelper.Localize<DomainRegistrarPolicy>(this, key);
    }

    /// <summary>
    /// Sequence numbers only need to be unique within each builder method. RenderGoDaddySettings
    /// reuses 0–2 because it writes into a separate fragment. They must stay constant so Blazor's
    /// diffing can match elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<DomainRegistrarPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored. The panels read Model and the component's own
        // fields directly.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderPanels));
        builder.CloseComponent();
    }

    private void RenderPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddAttribute(7, "Header", (RenderFragment)(header => header.AddContent(8, Localize("Section_Header_TopLevelDomains"))));
        builder.AddAttribute(9, "Body", (RenderFragment)RenderTopLevelDomainTable);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(68);
        builder.AddAttribute(69, "Header", (RenderFragment)(header => header.AddContent(70, Localize("Section_Header_ApiProdSettings"))));
        // Model? lets the panels render while Model is still null during loading.
        builder.AddAttribute(71, "Body", (RenderFragment)(body => RenderGoDaddySettings(body, Model?.GoDaddyProductionSettings)));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(76);
        builder.AddAttribute(77, "Header", (RenderFragment)(header => header.AddContent(78, Localize("Section_Header_ApiTestSettings"))));
        builder.AddAttribute(79, "Body", (RenderFragment)(body => RenderGoDaddySettings(body, Model?.GoDaddyTestSettings)));
        builder.CloseComponent();
    }

    private void RenderTopLevelDomainTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<PolicyTopLevelDomainUi>>(10);
        // A delegate is passed instead of the array, so each reload reads the current
        // Model.TopLevelDomains, including arrays replaced by add or remove.
        builder.AddComponentParameter(11, "Data", new Func<Task<PolicyTopLevelDomainUi[]>>(() => Task.FromResult(Model.TopLevelDomains)));
        builder.AddComponentParameter(12, "ActionBarPosition", ActionBarPosition.Top);
        builder.AddComponentParameter(13, "ShowColumnVisibility", false);
        builder.AddComponentParameter(14, "ShowPager", false);
        builder.AddComponentParameter(15, "ShowPageSize", false);
        builder.AddComponentParameter(16, "ShowInPanel", false);
        builder.AddAttribute(17, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddAttribute(37, "Columns", (RenderFragment)RenderColumns);
        // Stores the table instance so AddTopLevelDomain and RemoveTopLevelDomain can call Reload
        // on it.
        builder.AddComponentReferenceCapture(66, value => _tldTable = (SimpleTable<PolicyTopLevelDomainUi>)value);
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "input-group");

        builder.OpenElement(20, "span");
        builder.AddAttribute(21, "class", "input-group-text");
        builder.AddContent(22, Localize("Text_AdditionalTLD"));
        builder.CloseElement();

        builder.OpenComponent<TextInput<string>>(24);
        builder.AddComponentParameter(25, "Immediate", true);
        builder.AddComponentParameter(26, "Value", _additionalTopLevelDomain);
        // The callback is created with this component as receiver, so each change re-renders it.
        // That re-render updates the Add button's Disabled state below.
        builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _additionalTopLevelDomain = value; }));
        builder.CloseComponent();

        builder.OpenComponent<Button>(29);
        builder.AddComponentParameter(30, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(31, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(32, "Type", ButtonType.Button);
        builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, AddTopLevelDomain));
        // Recomputed on every render from the current input text, using the same check
        // AddTopLevelDomain repeats before adding.
        builder.AddComponentParameter(34, "Disabled", !CanAddAdditionalTLD(_additionalTopLevelDomain));
        builder.AddAttribute(35, "ChildContent", (RenderFragment)(content => content.AddContent(36, Localize("Button_Add"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<PolicyTopLevelDomainUi>>(38);
        builder.AddComponentParameter(39, "Field", (Expression<Func<PolicyTopLevelDomainUi, object>>)(x => x.Name));
        builder.AddComponentParameter(40, "Sortable", false);
        builder.AddComponentParameter(41, "Filterable", false);
        builder.AddComponentParameter(42, "Title", Localize("Text_Column_TDL"));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PolicyTopLevelDomainUi>>(44);
        builder.AddComponentParameter(45, "Sortable", false);
        builder.AddComponentParameter(46, "Filterable", false);
        builder.AddComponentParameter(47, "Title", Localize("Text_Column_Product"));
        // Each row renders its own product select bound to that row's object.
        builder.AddAttribute(48, "ChildContent", (RenderFragment<PolicyTopLevelDomainUi>)(tld => cell => RenderProductSelect(cell, tld)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PolicyTopLevelDomainUi>>(57);
        builder.AddComponentParameter(58, "Sortable", false);
        builder.AddComponentParameter(59, "Filterable", false);
        builder.AddComponentParameter(60, "Title", Localize("Text_Column_Actions"));
        builder.AddAttribute(61, "ChildContent", (RenderFragment<PolicyTopLevelDomainUi>)(tld => cell => RenderRemoveButton(cell, tld)));
        builder.CloseComponent();
    }

    private void RenderProductSelect(RenderTreeBuilder builder, PolicyTopLevelDomainUi tld)
    {
        builder.OpenComponent<Select2<Select2Item, int?>>(49);
        builder.AddComponentParameter(50, "Items", GetProductDropdownItems(tld.Products));
        builder.AddComponentParameter(51, "Multiple", false);
        builder.AddComponentParameter(52, "AllowClear", true);
        builder.AddComponentParameter(53, "PlaceHolder", Localize("Text_ProductNotSelected"));
        builder.AddComponentParameter(54, "SelectedValue", tld.ProductId);
        // The chosen value is written straight into the row object inside Model.TopLevelDomains,
        // so it is included in the model sent on submit. Clearing the selection sets it to null.
        builder.AddComponentParameter(55, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => { tld.ProductId = value; }));
        builder.CloseComponent();
    }

    private void RenderRemoveButton(RenderTreeBuilder builder, PolicyTopLevelDomainUi tld)
    {
        builder.OpenComponent<IconButton>(62);
        builder.AddComponentParameter(63, "Icon", (IconUi?)IconUi.Trash);
        // The lambda captures this row's object, which RemoveTopLevelDomain then looks for in the
        // array.
        builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, () => RemoveTopLevelDomain(tld)));
        builder.AddComponentParameter(65, "Title", Localize("Button_Remove"));
        builder.CloseComponent();
    }

    /// <summary>
    /// settings may be null when Model has not loaded. It is passed through to GoDaddyControl
    /// together with UserId.
    /// </summary>
    private void RenderGoDaddySettings(RenderTreeBuilder builder, GoDaddySettingsUi settings)
    {
        builder.OpenComponent<GoDaddyControl>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.AddComponentParameter(2, "Settings", settings);
        builder.CloseComponent();
    }
}
