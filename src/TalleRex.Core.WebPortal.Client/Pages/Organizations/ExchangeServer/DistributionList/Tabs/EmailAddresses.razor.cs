/*
 * Tab page for editing the email addresses of one distribution list. The base OnInitializedAsync
 * calls InitializeAsync, which loads the addresses into a local array. Adding, setting the primary
 * address and deleting all change only that array and then reload the table. Nothing is saved
 * until the Edit form's valid submit runs SubmitAsync, which sends every address in the array and
 * the current primary through BackgroundActions. The table reports its selection through
 * OnTableSelectionChanged, and that selection drives both the action methods and the enabled state
 * of their buttons.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/email")]
public class EmailAddresses : EditDistributionListBase
{
    /// <summary>
    /// Stays null until loading succeeds; while it is null the list panel is not rendered and
    /// AddEmailAddress leaves it null.
    /// </summary>
    private ExchangeEmailAddressUi[]? _emailAddresses { get; set; }
    private EOEmailAdressEditor? _emailEditor;
    private ISimpleTable? _table;
    /// <summary>
    /// Starts empty so the Length and Any checks work before the table reports a selection;
    /// afterwards it holds whatever array the table last reported.
    /// </summary>
    private ExchangeEmailAddressUi[] _selectedAddresses = [];

    protected override async Task InitializeAsync()
    {
        _emailAddresses = await DistributionListController.GetEmailAddresses(OrgItemId, DistributionListId);
    }

    #region Email Addresses

    /// <summary>
    /// Needs exactly one selected address, so on exit at most one address is primary. Each address
    /// is primary only if it is in the selection, compared with the element type's equality.
    /// Example: A is primary and C is selected, so A and B become false and C becomes true. The
    /// change stays local until submit.
    /// </summary>
    private async Task SetEmailPrimary()
    {
        if (_selectedAddresses.Length != 1)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "Warning.SetPrimary"));
            return;
        }

        if (_emailAddresses == null || !_emailAddresses.Any())
            return;

        foreach (var e in _emailAddresses)
            e.IsPrimary = _selectedAddresses.Contains(e);
        _table?.Reload();
    }

    /// <summary>
    /// Primary addresses are filtered out of the removal set, so the primary can never be deleted
    /// here. Except is a set operation, so any duplicate entries that remain are also reduced to
    /// one each.
    /// </summary>
    private void DeleteEmail()
    {
        if (_emailAddresses != null && _emailAddresses.Any())
            _emailAddresses = _emailAddresses
                .Except(_selectedAddresses.Where(a => !a.IsPrimary)).ToArray();

        _table?.Reload();
        StateHasChanged();
    }

    /// <summary>
    /// Receives the table's current selection; because the callback targets this component, each
    /// change also re-renders it, which refreshes both buttons' Disabled values.
    /// </summary>
    private void OnTableSelectionChanged(ExchangeEmailAddressUi[] selectedItems)
        => _selectedAddresses = selectedItems;

    /// <summary>
    /// The check is on the editor's AccountName, but the value appended is Email.Email. The new
    /// entry is never primary and is not checked for duplicates, so an address already in the list
    /// is appended again.
    /// </summary>
    private async Task AddEmailAddress()
    {
        if (_emailEditor == null)
            return;

        if (string.IsNullOrEmpty(_emailEditor.Email.AccountName))
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "Warning.EmailEmpty"));
            return;
        }

        _emailAddresses = _emailAddresses?.Append(new ExchangeEmailAddressUi
        {
            EmailAddress = _emailEditor.Email.Email,
            IsPrimary = false
        }).ToArray();
        _table?.Reload();

        // Clearing AccountName empties the editor for the next entry, and StateHasChanged then
        // shows the cleared field.
        _emailEditor.Email.AccountName = string.Empty;
        StateHasChanged();
    }

    #endregion

    /// <summary>
    /// GetSelectedEmailAddresses returns the whole local list, not the table selection, so the
    /// update sends the full current set along with the primary address. The three localized
    /// strings are BackgroundActions' start, success and error messages. The catch only sees
    /// exceptions that RunActionAsync lets escape, and shows them as a toast.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            await BackgroundActions.RunActionAsync(() =>
            {
                return DistributionListController.UpdateEmailAddresses(
                    OrgItemId, DistributionListId,
                    GetSelectedEmailAddresses(),
                    GetPrimaryEmailAddress());
            },
                LocalizationHelper.Localize(this, "Init.EmailAddress"),
                LocalizationHelper.Localize(this, "Success.EmailAddress"),
                LocalizationHelper.Localize(this, "Error.EmailAddress"));
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Mirrors the precondition in SetEmailPrimary, so the button is only enabled when that method
    /// would act.
    /// </summary>
    private bool PrimaryDisabled() => _selectedAddresses.Length != 1;

    /// <summary>
    /// Disabled when nothing is selected, or when every selected address is primary, because
    /// DeleteEmail would then remove nothing. Example: selecting the primary plus one other address
    /// enables the button, and only the other address is removed.
    /// </summary>
    private bool DeleteDisabled()
    {
        if (_selectedAddresses.Any())
            return Array.TrueForAll(_selectedAddresses, s => s.IsPrimary);

        return true;
    }

    /// <summary>
    /// Returns the first address marked primary, or an empty string when the list is not loaded or
    /// has no primary.
    /// </summary>
    private string GetPrimaryEmailAddress()
    {
        if (_emailAddresses != null)
            return _emailAddresses.ToList().Find(e => e.IsPrimary)?.EmailAddress ?? string.Empty;

        return string.Empty;
    }

    /// <summary>
    /// A null EmailAddress is sent as an empty string, and an unloaded list yields an empty array.
    /// </summary>
    private string[] GetSelectedEmailAddresses()
    {
        if (_emailAddresses == null)
            return Array.Empty<string>();

        return _emailAddresses.Select(e => e.EmailAddress ?? string.Empty).ToArray();
    }

    /// <summary>
    /// The Edit wrapper gets the local array as its Model, along with the loading flags set by the
    /// base class; its OnValidSubmit is the only path that saves.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Edit<ExchangeEmailAddressUi[]>>(0);
        __builder.AddComponentParameter(1, "OrgItemId", RuntimeHelpers.TypeCheck<int>(OrgItemId));
        __builder.AddComponentParameter(2, "PackageId", RuntimeHelpers.TypeCheck<int>(PackageId));
        __builder.AddComponentParameter(3, "Model", _emailAddresses);
        __builder.AddComponentParameter(4, "CurrentTab", RuntimeHelpers.TypeCheck<EditTabs>(EditTabs.EmailAddresses));
        __builder.AddComponentParameter(5, "DistributionListId", RuntimeHelpers.TypeCheck<int?>(DistributionListId));
        __builder.AddComponentParameter(6, "IsLoading", RuntimeHelpers.TypeCheck<bool>(IsLoading));
        __builder.AddComponentParameter(7, "LoadFailed", RuntimeHelpers.TypeCheck<bool>(LoadFailed));
        __builder.AddComponentParameter(8, "OnValidSubmit", RuntimeHelpers.TypeCheck<EventCallback<EditContext>>(EventCallback.Factory.Create<EditContext>(this, SubmitAsync)));
        __builder.AddAttribute(9, "ChildContent", (RenderFragment) (__builder2 =>
        {
            // While loading, only the spinner is shown and the return skips the editor, button and
            // table.
            if (IsLoading)
            {
                __builder2.OpenComponent<Spinner>(10);
                __builder2.CloseComponent();
                return;
            }

            __builder2.OpenComponent<EOEmailAdressEditor>(11);
            __builder2.AddComponentParameter(12, "OrgItemId", RuntimeHelpers.TypeCheck<int>(OrgItemId));
            // This capture is what AddEmailAddress reads, so _emailEditor is null until the editor
            // has rendered once.
            __builder2.AddComponentReferenceCapture(13, __value => _emailEditor = (EOEmailAdressEditor) __value);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\r\n        ");
            __builder2.OpenComponent<Button>(15);
            __builder2.AddComponentParameter(16, "IconClass", "fas fa-plus");
            __builder2.AddComponentParameter(17, "OnClick", RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, AddEmailAddress)));
            __builder2.AddComponentParameter(18, "Class", "mb-3 mt-3");
            __builder2.AddAttribute(19, "ChildContent", (RenderFragment) (__builder3 =>
            {
                __builder3.AddContent(20, LocalizationHelper.Localize(this, "Button.AddEmailAddress"));
            }));
            __builder2.CloseComponent();

            // When loading failed, the array is still null, so only the editor and the Add button
            // appear.
            if (_emailAddresses != null)
            {
                __builder2.OpenComponent<CollapsedPanel>(21);
                __builder2.AddAttribute(22, "Header", (RenderFragment) (__builder3 =>
                {
                    __builder3.AddContent(23, LocalizationHelper.Localize(this, "List.EmailAddresses"));
                }));
                __builder2.AddAttribute(24, "Body", (RenderFragment) (__builder3 =>
                {
                    __builder3.OpenComponent<SimpleTable<ExchangeEmailAddressUi>>(25);
                    // The delegate reads _emailAddresses each time the table asks for data. The
                    // Reload calls therefore show the new array after an add or delete replaces
                    // it.
                    __builder3.AddComponentParameter(26, "Data", new Func<Task<ExchangeEmailAddressUi[]>>(() => SimpleTableDataHelper.ForSimpleTable(_emailAddresses)));
                    __builder3.AddComponentParameter(27, "ShowColumnVisibility", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(28, "ShowInPanel", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(29, "ShowPager", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(30, "ShowPageSize", RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(31, "Selectable", RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(32, "OnSelectedChanged", RuntimeHelpers.TypeCheck<EventCallback<ExchangeEmailAddressUi[]>>(EventCallback.Factory.Create<ExchangeEmailAddressUi[]>(this, OnTableSelectionChanged)));
                    __builder3.AddAttribute(33, "ActionsBar", (RenderFragment) (__builder4 =>
                    {
                        __builder4.OpenComponent<Button>(34);
                        __builder4.AddComponentParameter(35, "IconClass", "fas fa-check");
                        __builder4.AddComponentParameter(36, "OnClick", RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, SetEmailPrimary)));
                        // Disabled is worked out at render time from the current selection.
                        __builder4.AddComponentParameter(37, "Disabled", RuntimeHelpers.TypeCheck<bool>(PrimaryDisabled()));
                        __builder4.AddAttribute(38, "ChildContent", (RenderFragment) (__builder5 =>
                        {
                            __builder5.AddContent(39, LocalizationHelper.Localize(this, "Button.SetPrimary"));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(40, "\r\n                        ");
                        __builder4.OpenComponent<Button>(41);
                        __builder4.AddComponentParameter(42, "IconClass", "fas fa-minus");
                        __builder4.AddComponentParameter(43, "OnClick", RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, DeleteEmail)));
                        __builder4.AddComponentParameter(44, "Disabled", RuntimeHelpers.TypeCheck<bool>(DeleteDisabled()));
                        __builder4.AddAttribute(45, "ChildContent", (RenderFragment) (__builder5 =>
                        {
                            __builder5.AddContent(46, LocalizationHelper.Localize(this, "Button.DeleteSelected"));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddAttribute(47, "Columns", (RenderFragment) (__builder4 =>
                    {
                        __builder4.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(48);
                        __builder4.AddComponentParameter(49, "Width", RuntimeHelpers.TypeCheck<int?>(29));
                        __builder4.AddComponentParameter(50, "WidthUnit", RuntimeHelpers.TypeCheck<SizeUnit>(SizeUnit.Percent));
                        __builder4.AddComponentParameter(51, "Property", "EmailAddress");
                        __builder4.AddAttribute(52, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>) (context => __builder5 =>
                        {
                            if (context != null)
                                __builder5.AddContent(53, context.EmailAddress);
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(54, "\r\n                        ");
                        __builder4.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(55);
                        __builder4.AddComponentParameter(56, "Width", RuntimeHelpers.TypeCheck<int?>(29));
                        __builder4.AddComponentParameter(57, "WidthUnit", RuntimeHelpers.TypeCheck<SizeUnit>(SizeUnit.Percent));
                        __builder4.AddComponentParameter(58, "Property", "IsPrimary");
                        __builder4.AddAttribute(59, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>) (context => __builder5 =>
                        {
                            // Only primary rows get the info icon; other rows leave the cell
                            // empty.
                            if (context != null && context.IsPrimary)
                                __builder5.AddMarkupContent(60, "<i class=\"fal fa-info-circle\"></i>");
                        }));
                        __builder4.CloseComponent();
                    }));
                    // This captured table is the one the Reload calls in the action methods
                    // refresh; those calls do nothing until it has rendered.
                    __builder3.AddComponentReferenceCapture(61, __value => _table = (SimpleTable<ExchangeEmailAddressUi>) __value);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\r\n                ");
                    __builder3.OpenElement(63, "span");
                    __builder3.OpenElement(64, "strong");
                    __builder3.AddContent(65, LocalizationHelper.Localize(this, "Total:"));
                    __builder3.CloseElement();
                    __builder3.AddContent(66, " ");
                    // The count comes from the local array, so it shows unsaved additions and
                    // deletions.
                    __builder3.AddContent(67, _emailAddresses.Length);
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
