/*
 * Shows a modal for adding or editing a product category. OpenDialog first loads the form: a blank
 * model when no id is given, otherwise the stored category, plus the parent-category options. Then
 * it opens the modal. The form's valid submit runs DoSubmit, which creates or updates through the
 * controller, shows a toast and raises OnSaveSuccess. Whether the modal then closes depends on
 * _saveAndExit, which each submit button sets in its OnClick.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Net;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Ecommerce.ProductCategories;

public class EditModalDialog : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the component
    /// has rendered once.
    /// </summary>
    private ModalDialog _modal = null!;

    private bool _isNew;
    /// <summary>
    /// Written by the OnClick of whichever submit button was pressed, and read by DoSubmit after a
    /// successful save.
    /// </summary>
    private bool _saveAndExit = true;
    /// <summary>
    /// Options for the parent picker, rebuilt on every SetForm call.
    /// </summary>
    private Select2Item[] _productCategories = null!;

    private ProductCategoryUi Model { get; set; } = null!;

    private string FormTitle =>
        !_isNew
            ? LocalizationHelper.Localize<EditModalDialog>(this, "Title_Update", null)
            : LocalizationHelper.Localize<EditModalDialog>(this, "Title_Add", null);

    private IconUi ButtonIcon => !_isNew ? IconUi.Save : IconUi.Add;

    [Parameter] public EventCallback OnSaveSuccess { get; set; } 
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int UserId { get; set; }

    [Inject] protected IEcommerceController Controller { get; set; } = null!;
    [Inject] protected IconsService Icons { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;

    public async Task OpenDialog(int? categoryId)
    {
        // Before the first render the capture has not run, so the call does nothing and the form
        // is not loaded either.
        if (_modal == null)
        {
            return;
        }
        await SetForm(categoryId);
        await _modal.OpenDialog();
    }

    private async Task SetForm(int? categoryId)
    {
        // A null id selects add mode; any value selects edit mode and fetches that category.
        _isNew = !categoryId.HasValue;
        Model = _isNew
            ? new ProductCategoryUi()
            : await Controller.GetEcProductCategory(categoryId!.Value);

        var productCategories =
            await Controller.GetProductCategoriesForDropDown(UserId);
        // Drops the category being edited so it cannot be picked as its own parent; editing id 7
        // with dropdown ids 3, 7 and 9 leaves options "3" and "9". Ids are formatted with the
        // invariant culture, names are HTML-decoded, and a null name becomes empty text.
        _productCategories = productCategories
            .Where(x => x.Id != Model.Id)
            .Select(x => new Select2Item
            {
                Value = x.Id.ToString((IFormatProvider)CultureInfo.InvariantCulture),
                Text = WebUtility.HtmlDecode(x.Name) ?? string.Empty
            }).ToArray();
    }

    private async Task DoSubmit()
    {
        var messageSuccess = _isNew
            ? LocalizationHelper.Localize<EditModalDialog>(this, "Message_AddSuccess", null)
            : LocalizationHelper.Localize<EditModalDialog>(this, "Message_UpdateSuccess", null);

        var messageFailed = _isNew
            ? LocalizationHelper.Localize<EditModalDialog>(this, "Message_AddFailed", null)
            : LocalizationHelper.Localize<EditModalDialog>(this, "Message_UpdateFailed", null);

        try
        {
            // Through await using, the spinner is disposed when the try block exits, including on
            // an exception, before the catch shows its toast.
            await using var spinner = await JsHelper.ShowSpinner(JS, null, true);
            // The component's UserId parameter is stamped onto the model before every create or
            // update.
            Model.UserId = UserId;
            if (_isNew)
            {
                await Controller.CreateEcProductCategory(Model);
            }
            else
            {
                await Controller.UpdateEcProductCategory(Model);
            }
            await JsHelper.ToastSuccess(JS, messageSuccess, null, 5000);
            // The parent is notified only after the controller call and the success toast have
            // completed without throwing.
            if (OnSaveSuccess.HasDelegate)
            {
                await OnSaveSuccess.InvokeAsync();
            }
            // After "Add" or "Update and close" the modal closes; after plain "Update" it stays
            // open for further edits.
            if (_saveAndExit)
            {
                await CloseDialog();
            }
        }
        catch (Exception ex)
        {
            // An exception from any step in the try block ends up here and shows the add or update
            // failure message, depending on the mode.
            await ErrorHelper.ToastError(JS, ex, messageFailed, 5000);
        }
    }

    private async Task CloseDialog()
    {
        if (_modal == null)
        {
            return;
        }
        await _modal.Close();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The modal's built-in OK, Cancel and message box are switched off because the form
        // renders its own submit buttons.
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", FormTitle);
        builder.AddComponentParameter(2, "ShowOkButton", false);
        builder.AddComponentParameter(3, "ShowCancelButton", false);
        builder.AddComponentParameter(4, "ShowMessageBox", false);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderForm);
        // Sequence 68 lies above every number used by RenderForm and its helpers, which end at 67.
        builder.AddComponentReferenceCapture(68, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        // Model is null until the first SetForm, so the modal has no body before the first
        // OpenDialog.
        if (Model == null)
        {
            return;
        }

        builder.OpenComponent<PortalEditForm>(6);
        builder.AddComponentParameter(7, "Model", Model);
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, DoSubmit));
        // The EditContext argument is ignored; the same fields render for any context.
        builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => RenderFields));
        builder.CloseComponent();
    }

    private void RenderFields(RenderTreeBuilder builder)
    {
        // Sequence numbers are spaced so that each AddEditor block (three slots) and its inner
        // input (three or four slots) never overlap; for example, Name uses 10–12 and 13–15.
        AddEditor(builder, 10, () => Model.Name,
            input => AddTextInput(input, 13, Model.Name, value => Model.Name = value));

        AddEditor(builder, 17, () => Model.Description,
            input => AddTextInput(input, 20, Model.Description, value => Model.Description = value));

        AddEditor(builder, 24, () => Model.ImageId, input =>
        {
            input.OpenComponent<ImageUploadExt>(27);
            input.AddComponentParameter(28, "FileId", Model.ImageId);
            input.AddComponentParameter(29, "FileIdChanged",
                EventCallback.Factory.Create<int>(this, value => Model.ImageId = value));
            input.CloseComponent();
        });

        AddEditor(builder, 31, () => Model.ParentId, input =>
        {
            input.OpenComponent<Select2<Select2Item, int?>>(34);
            input.AddComponentParameter(35, "Items", _productCategories);
            input.AddComponentParameter(36, "Multiple", false);
            input.AddComponentParameter(37, "AllowClear", true);
            input.AddComponentParameter(38, "PlaceHolder",
                LocalizationHelper.Localize<EditModalDialog>(this, "Text_NoParentPlaceholder", null));
            input.AddComponentParameter(39, "SelectedValue", Model.ParentId);
            input.AddComponentParameter(40, "SelectedValueChanged",
                EventCallback.Factory.Create<int?>(this, value => Model.ParentId = value));
            input.CloseComponent();
        });

        // Add mode shows one button that closes after saving; edit mode shows Update, which stays
        // open, and Update-and-close.
        builder.OpenElement(42, "div");
        if (_isNew)
        {
            AddButton(builder, 43, "Button_Add", true);
        }
        else
        {
            AddButton(builder, 51, "Button_Update", false);
            AddButton(builder, 60, "Button_UpdateClose", true);
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the input fragment in a labelled editor for the field expression, using sequence
    /// numbers sequence through sequence+2.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence,
        Expression<Func<TValue>> field, RenderFragment input)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", input);
        builder.CloseComponent();
    }

    /// <summary>
    /// Binds a text input whose changes go through setValue, using sequence numbers sequence
    /// through sequence+2.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "ValueChanged",
            EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence numbers sequence through sequence+7, so callers space them at least 8 apart
    /// (43, 51, 60). The icon is Add in add mode and Save in edit mode. Each button is a submit
    /// button; its click event fires before the form's submit event, so DoSubmit sees the
    /// _saveAndExit value this button set.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string textKey, bool saveAndExit)
    {
        builder.OpenComponent<Button>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", "mr-1");
        builder.AddComponentParameter(sequence + 2, "IconClass", Icons.Class(ButtonIcon, IconSize.Small));
        builder.AddComponentParameter(sequence + 3, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(sequence + 4, "Type", ButtonType.Submit);
        builder.AddComponentParameter(sequence + 5, "OnClick",
            EventCallback.Factory.Create(this, () => { _saveAndExit = saveAndExit; }));
        builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(content =>
            content.AddContent(sequence + 7, LocalizationHelper.Localize<EditModalDialog>(this, textKey, null))));
        builder.CloseComponent();
    }
}
