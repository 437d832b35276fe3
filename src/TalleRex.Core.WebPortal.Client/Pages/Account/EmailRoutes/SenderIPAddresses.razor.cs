/*
 * Edits a list of sender IP addresses in place: a text input and add button append a trimmed,
 * non-duplicate address, and a table lists the addresses with a delete action on each row. Adds
 * and deletes change the collection the parent passed in, then reload the table, whose data
 * callback copies the collection into a fresh array. The table is reached through a captured
 * reference, so ReloadAsync and the add and delete handlers need the first render to have set it.
 * Warnings, confirmations and visible text go through JS interop and localization helpers.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

public class SenderIPAddresses : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Add and delete mutate this collection directly, so the parent's instance reflects the edits
    /// without any change callback. If the parent assigns a different collection, it needs
    /// ReloadAsync for the table to show it.
    /// </summary>
    [Parameter]
    public Collection<string> SenderIPAddressesList { get; set; } = [];

    #endregion

    #region Private Members

    [Inject] private IJSRuntime JS { get; set; } = null!;

    private SimpleTable<string>? _senderIPAddressesTableRef;

    /// <summary>
    /// Current text of the input box, kept in sync by the ValueChanged callback and cleared after a
    /// successful add.
    /// </summary>
    private string? _senderIPAddress;

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns a snapshot array rather than the live collection; Task.FromResult only adapts it to
    /// the Func&lt;Task&lt;string[]&gt;&gt; shape passed as the table's Data.
    /// </summary>
    private async Task<string[]> GetSenderIPAddresses()
    {
        return await Task.FromResult(SenderIPAddressesList.ToArray());
    }

    /// <summary>
    /// Public so a parent holding a reference to this component can refresh the table after
    /// changing the list outside these handlers.
    /// </summary>
    public async Task ReloadAsync()
    {
        await _senderIPAddressesTableRef!.Reload();
    }

    private async Task DeleteSenderIPAddress(string senderIPAddress)
    {
        var confirmText = LocalizationHelper.LocalizeFormat<SenderIPAddresses>(this, "ConfirmDelete", senderIPAddress);

        // If the user cancels the confirmation, the list is left as it was.
        if (!await JsHelper.Confirm(JS, confirmText, "brilalin-trash"))
            return;

        // Removes only the first equal entry; the duplicate check in AddSenderIPAddress keeps
        // entries unique, so that entry is the only one.
        SenderIPAddressesList.Remove(senderIPAddress);

        await _senderIPAddressesTableRef!.Reload();
    }

    private async Task AddSenderIPAddress()
    {
        string? ipAddress = _senderIPAddress?.Trim();

        if (string.IsNullOrWhiteSpace(ipAddress))
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<SenderIPAddresses>(this, "Error_IPRequired"));
            return;
        }

        // Contains uses default ordinal string equality, so values that differ only in letter case
        // count as different entries.
        if (SenderIPAddressesList.Contains(ipAddress))
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.LocalizeFormat<SenderIPAddresses>(this, "Error_IPExists", ipAddress));
            return;
        }

        SenderIPAddressesList.Add(ipAddress);
        // Clearing the field empties the input on the next render, since the input's Value is read
        // from this field.
        _senderIPAddress = null;

        await _senderIPAddressesTableRef!.Reload();
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sip-section");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ere-add-row sip-add-row");

        builder.OpenComponent<EditorWithLabelFor<string>>(4);
        builder.AddComponentParameter(5, "For", (Expression<Func<string?>>)(() => _senderIPAddress));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(inputBuilder =>
        {
            inputBuilder.OpenComponent<TextInput<string>>(7);
            // The input is bound by hand: Value reads the field and ValueChanged writes the typed
            // text back into it.
            inputBuilder.AddComponentParameter(8, "Value", _senderIPAddress);
            inputBuilder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _senderIPAddress = value));
            inputBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(10, "\r\n        ");

        builder.OpenComponent<Button>(11);
        builder.AddComponentParameter(12, "Type", ButtonType.Button);
        builder.AddComponentParameter(13, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(14, "Class", "ere-add-button");
        builder.AddComponentParameter(15, "IconClass", "brilalin-plus");
        builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, AddSenderIPAddress));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.AddContent(18, LocalizationHelper.Localize<SenderIPAddresses>(this, "AddNew"));
        }));
        builder.CloseComponent();

        builder.CloseElement();

        builder.AddMarkupContent(19, "\r\n\r\n    ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "ere-table");

        builder.OpenComponent<SimpleTable<string>>(22);
        builder.AddComponentParameter(23, "ShowColumnVisibility", false);
        builder.AddComponentParameter(24, "ShowInPanel", false);
        builder.AddComponentParameter(25, "ShowPager", false);
        builder.AddComponentParameter(26, "ShowPageSize", false);
        // The table receives a data callback, not the collection, which is why every add and
        // delete ends with a Reload.
        builder.AddComponentParameter(27, "Data", new Func<Task<string[]>>(GetSenderIPAddresses));
        builder.AddAttribute(28, "EmptyTemplate", (RenderFragment)(emptyBuilder =>
        {
            emptyBuilder.OpenElement(29, "div");
            emptyBuilder.AddAttribute(30, "class", "ere-empty-row");
            emptyBuilder.AddMarkupContent(31, "<i class=\"brilalin-info-circle\" aria-hidden=\"true\"></i>\r\n                    ");
            emptyBuilder.AddContent(32, LocalizationHelper.Localize<SenderIPAddresses>(this, "NoIPAddresses"));
            emptyBuilder.CloseElement();
        }));
        builder.AddAttribute(33, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<string>>(34);
            // Field is left null for both columns; each cell's content comes from its ChildContent
            // template instead.
            columnsBuilder.AddComponentParameter(35, "Field", null);
            columnsBuilder.AddComponentParameter(36, "Title", LocalizationHelper.Localize<SenderIPAddresses>(this, "IP"));
            columnsBuilder.AddAttribute(37, "ChildContent", (RenderFragment<string>)(ip => cellBuilder =>
            {
                cellBuilder.AddContent(38, ip);
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.AddMarkupContent(39, "\r\n                ");

            columnsBuilder.OpenComponent<SimpleColumn<string>>(40);
            columnsBuilder.AddComponentParameter(41, "Field", null);
            columnsBuilder.AddComponentParameter(42, "Title", LocalizationHelper.Localize<SenderIPAddresses>(this, "Actions"));
            columnsBuilder.AddComponentParameter(43, "Align", (ColumnAlign?)ColumnAlign.Center);
            columnsBuilder.AddComponentParameter(44, "Width", (int?)80);
            columnsBuilder.AddComponentParameter(45, "WidthUnit", SizeUnit.Px);
            columnsBuilder.AddAttribute(46, "ChildContent", (RenderFragment<string>)(ip => cellBuilder =>
            {
                cellBuilder.OpenElement(47, "div");
                cellBuilder.AddAttribute(48, "class", "ere-row-actions");
                cellBuilder.OpenComponent<LinkButton>(49);
                cellBuilder.AddComponentParameter(50, "Class", "ere-row-action ere-row-action--danger");
                cellBuilder.AddComponentParameter(51, "IconClass", "brilalin-trash");
                cellBuilder.AddComponentParameter(52, "Title", LocalizationHelper.Localize<SenderIPAddresses>(this, "Delete"));
                // The lambda captures this row's ip, so each button deletes its own address.
                cellBuilder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, () => DeleteSenderIPAddress(ip)));
                cellBuilder.CloseComponent();
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();
        }));
        // Sets the reference that the reload calls depend on; it is null until the first render
        // has run.
        builder.AddComponentReferenceCapture(54, value => _senderIPAddressesTableRef = (SimpleTable<string>)value);
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion
}
