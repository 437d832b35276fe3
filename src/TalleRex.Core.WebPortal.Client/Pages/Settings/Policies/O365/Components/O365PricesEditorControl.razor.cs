/*
 * Edits an in-memory array of offer prices and reports every change to the parent through
 * PricesChanged. The component switches between two views on _isEditMode: a table of prices with
 * add, edit and delete links, or a form bound to _editModel with Currency, ListPrice and ErpPrice
 * fields. Opening the form sets the model and the flag, and a valid submit runs Save, which
 * assigns an Id, raises PricesChanged with the new array, reloads the table and leaves edit mode.
 * The table is captured into _table during rendering so that Save and Delete can ask it to reload.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;

public class O365PricesEditorControl : ComponentBase
{
    /// <summary>
    /// Null until the table has rendered once; Delete and Save dereference it without a check.
    /// </summary>
    private SimpleTable<O365OfferPriceUi>? _table;
    /// <summary>
    /// Chooses which view BuildRenderTree produces; true shows only the form.
    /// </summary>
    private bool _isEditMode;
    /// <summary>
    /// The price being edited is either a new object or the very row instance from the table, so
    /// input changes are written onto that instance directly.
    /// </summary>
    private O365OfferPriceUi? _editModel;

    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    [Parameter]
    public O365OfferPriceUi[] Prices { get; set; } = Array.Empty<O365OfferPriceUi>();

    [Parameter]
    public EventCallback<O365OfferPriceUi[]> PricesChanged { get; set; }

    /// <summary>
    /// Passing null starts an add and passing a row starts an edit of that same object. Setting the
    /// flag is enough because an EventCallback created with this component re-renders it after the
    /// handler runs.
    /// </summary>
    private void OpenEditForm(O365OfferPriceUi? price)
    {
        _editModel = price ?? new O365OfferPriceUi();
        _isEditMode = true;
    }

    /// <summary>
    /// Asks for confirmation through a browser prompt first, and nothing changes if it is declined.
    /// Every row with the given Id is removed.
    /// </summary>
    private async Task Delete(int id)
    {
        if (await JsHelper.Confirm(Js,
                LocalizationHelper.Localize<O365PricesEditorControl>(this, "DeleteConfirmation")))
        {
            // Deleting assigns Prices directly and raises PricesChanged, so the parent is
            // told about the removal by this method.
            Prices = Prices.Where(x => x.Id != id).ToArray();
            await PricesChanged.InvokeAsync(Prices);
            // The table's Data delegate reads Prices, so reloading after the reassignment shows
            // the shortened list.
            await _table!.Reload(true);
        }
    }

    /// <summary>
    /// Runs only from the form's valid submit, and returns early if no model is open.
    /// </summary>
    private async Task Save()
    {
        if (_editModel == null)
            return;

        // Id 0 marks a new price, which gets one more than the highest Id, so with Ids 1 and 3
        // present it gets 4, and with an empty list it gets 1. An existing Id drops the old entry
        // with that Id from Prices, so appending the edited model replaces it instead of
        // duplicating it.
        if (_editModel.Id == 0 && Prices.Any())
            _editModel.Id = Prices.Max(x => x.Id) + 1;
        else if (_editModel.Id == 0)
            _editModel.Id = 1;
        else
            Prices = Prices.Where(x => x.Id != _editModel.Id).ToArray()!;

        // The parent receives Prices plus the model as a new array, and for a new price Prices
        // itself is not reassigned in this method.
        await PricesChanged.InvokeAsync(Prices.Append(_editModel).ToArray());
        await _table!.Reload(true);

        // Leaving edit mode last keeps the form up until the parent and the table have been
        // updated.
        CloseEditForm();
    }

    private void CloseEditForm()
    {
        _isEditMode = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The form replaces the whole view and returns early, so the Add button and the table are
        // not rendered while editing.
        if (_isEditMode)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", _editModel);
            // Save runs only when the edit context validates, and the EditContext argument is not
            // used by Save.
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Save));
            // Each field pairs a label wrapper, given the property as an expression, with an input
            // whose ValueChanged writes straight into _editModel.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<EditorWithLabelFor<string>>(4);
                formBuilder.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => _editModel!.Currency));
                formBuilder.AddComponentParameter(6, "ChildContent", (RenderFragment)(inputBuilder =>
                {
                    inputBuilder.OpenComponent<TextInput<string>>(7);
                    inputBuilder.AddComponentParameter(8, "Value", _editModel!.Currency);
                    inputBuilder.AddComponentParameter(9, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => _editModel!.Currency = value));
                    inputBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(10, "\r\n        ");

                formBuilder.OpenComponent<EditorWithLabelFor<double>>(11);
                formBuilder.AddComponentParameter(12, "For", (Expression<Func<double>>)(() => _editModel!.ListPrice));
                formBuilder.AddComponentParameter(13, "ChildContent", (RenderFragment)(inputBuilder =>
                {
                    inputBuilder.OpenComponent<NumberInput<double>>(14);
                    inputBuilder.AddComponentParameter(15, "Value", _editModel!.ListPrice);
                    inputBuilder.AddComponentParameter(16, "ValueChanged",
                        EventCallback.Factory.Create<double>(this, value => _editModel!.ListPrice = value));
                    inputBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(17, "\r\n        ");

                formBuilder.OpenComponent<EditorWithLabelFor<double>>(18);
                formBuilder.AddComponentParameter(19, "For", (Expression<Func<double>>)(() => _editModel!.ErpPrice));
                formBuilder.AddComponentParameter(20, "ChildContent", (RenderFragment)(inputBuilder =>
                {
                    inputBuilder.OpenComponent<NumberInput<double>>(21);
                    inputBuilder.AddComponentParameter(22, "Value", _editModel!.ErpPrice);
                    inputBuilder.AddComponentParameter(23, "ValueChanged",
                        EventCallback.Factory.Create<double>(this, value => _editModel!.ErpPrice = value));
                    inputBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(24, "\r\n        ");

                formBuilder.OpenComponent<Button>(25);
                formBuilder.AddComponentParameter(26, "IconClass", "fas fa-save");
                formBuilder.AddComponentParameter(27, "Style", ButtonStyle.Primary);
                // The submit type lets this button trigger the form's submit, and so validation
                // and Save.
                formBuilder.AddComponentParameter(28, "Type", ButtonType.Submit);
                formBuilder.AddComponentParameter(29, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(30, LocalizationHelper.Localize<O365PricesEditorControl>(this, "Save"))));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(31, "\r\n        ");

                formBuilder.OpenComponent<Button>(32);
                formBuilder.AddComponentParameter(33, "IconClass", "fas fa-times");
                formBuilder.AddComponentParameter(34, "Style", ButtonStyle.Secondary);
                // Cancel only clears the flag, so values already typed into an existing row stay
                // on that instance.
                formBuilder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, CloseEditForm));
                formBuilder.AddComponentParameter(36, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(37, LocalizationHelper.Localize<O365PricesEditorControl>(this, "Cancel"))));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Button>(38);
        builder.AddComponentParameter(39, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(40, "Class", "mb-2");
        builder.AddComponentParameter(41, "Style", ButtonStyle.Primary);
        // Opens the form with a fresh model, which Save treats as new when its Id is 0.
        builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, () => OpenEditForm(null)));
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(textBuilder =>
            textBuilder.AddContent(44, LocalizationHelper.Localize<O365PricesEditorControl>(this, "Add"))));
        builder.CloseComponent();
        builder.AddMarkupContent(45, "\r\n    ");

        builder.OpenComponent<SimpleTable<O365OfferPriceUi>>(46);
        // Data is a delegate, not a snapshot, so each reload reads the current Prices.
        builder.AddComponentParameter(47, "Data", (Func<Task<O365OfferPriceUi[]>>)(() => Task.FromResult(Prices)));
        // Pager, page size, column chooser and panel are turned off, so all prices show in one
        // plain table.
        builder.AddComponentParameter(48, "ShowColumnVisibility", false);
        builder.AddComponentParameter(49, "ShowPager", false);
        builder.AddComponentParameter(50, "ShowPageSize", false);
        builder.AddComponentParameter(51, "ShowInPanel", false);
        builder.AddComponentParameter(52, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<O365OfferPriceUi>>(53);
            columnsBuilder.AddComponentParameter(54, "Title", LocalizationHelper.Localize<O365PricesEditorControl>(this, "Edit"));
            columnsBuilder.AddComponentParameter(55, "Template", (RenderFragment<O365OfferPriceUi>)(price => cellBuilder =>
            {
                cellBuilder.OpenComponent<LinkButton>(56);
                cellBuilder.AddComponentParameter(57, "IconClass", "fas fa-edit");
                // The row object itself is handed to the form, not a copy.
                cellBuilder.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create(this, () => OpenEditForm(price)));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(59, "\r\n            ");

            columnsBuilder.OpenComponent<SimpleColumn<O365OfferPriceUi>>(60);
            columnsBuilder.AddComponentParameter(61, "Field", (Expression<Func<O365OfferPriceUi, object>>)(x => x.Currency));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(62, "\r\n            ");

            columnsBuilder.OpenComponent<SimpleColumn<O365OfferPriceUi>>(63);
            columnsBuilder.AddComponentParameter(64, "Field", (Expression<Func<O365OfferPriceUi, object>>)(x => x.ListPrice));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(65, "\r\n            ");

            columnsBuilder.OpenComponent<SimpleColumn<O365OfferPriceUi>>(66);
            columnsBuilder.AddComponentParameter(67, "Field", (Expression<Func<O365OfferPriceUi, object>>)(x => x.ErpPrice));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(68, "\r\n            ");

            columnsBuilder.OpenComponent<SimpleColumn<O365OfferPriceUi>>(69);
            columnsBuilder.AddComponentParameter(70, "Title", LocalizationHelper.Localize<O365PricesEditorControl>(this, "Delete"));
            columnsBuilder.AddComponentParameter(71, "Template", (RenderFragment<O365OfferPriceUi>)(price => cellBuilder =>
            {
                cellBuilder.OpenComponent<LinkButton>(72);
                cellBuilder.AddComponentParameter(73, "IconClass", "fas fa-trash");
                cellBuilder.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create(this, () => Delete(price.Id)));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(75, value => _table = (SimpleTable<O365OfferPriceUi>)value);
        builder.CloseComponent();
    }
}
