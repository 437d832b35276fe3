/*
 * Renders an edit form for one asset type property, built by hand with a RenderTreeBuilder and not
 * with markup, with inputs for name, tooltip, data type and the required flag. Each input reads
 * from Model and writes back to it through a ValueChanged callback, so the form always edits the
 * Model instance the parent supplies. The data type drives which extra metadata editor appears,
 * because changing it re-renders the component. A parent calls Validate, after the first render,
 * to run the form's validation.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components;

public class AssetTypePropertyEditor : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the component has
    /// rendered once.
    /// </summary>
    private EditForm? _form;

    [Parameter]
    [EditorRequired]
    public AssetManagerAssetTypePropertyUi Model { get; set; } = default!;

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Runs validation on the EditForm's own EditContext and returns true when no messages result;
    /// calling it before the first render dereferences a null _form.
    /// </summary>
    public bool Validate() => _form!.EditContext.Validate();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        // The EditContext argument is ignored because every field binds straight to Model; the
        // lambda returns BuildFormContent as the fragment to render inside the form.
        builder.AddComponentParameter(2, "ChildContent", new RenderFragment<EditContext>(_ => BuildFormContent));
        // Sequence 42 is kept apart from every number used in BuildFormContent so the diff never
        // confuses the capture with a frame of the form content.
        builder.AddComponentReferenceCapture(42, value => _form = (EditForm)value);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => Model.Name));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(6);
            content.AddComponentParameter(7, "Disabled", Disabled);
            content.AddComponentParameter(8, "Value", Model.Name);
            // Creating the callback with this as receiver makes this component re-render after the
            // assignment, so the input gets the new Model.Name back as its Value.
            content.AddComponentParameter(9, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Name = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(11);
        builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.Tooltip));
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<HtmlEditor>(14);
            content.AddComponentParameter(15, "Disabled", Disabled);
            content.AddComponentParameter(16, "Value", Model.Tooltip);
            content.AddComponentParameter(17, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Tooltip = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<AssetManagerDataTypeUi>>(19);
        builder.AddComponentParameter(20, "For", (Expression<Func<AssetManagerDataTypeUi>>)(() => Model.Type));
        builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Select2Enum<AssetManagerDataTypeUi>>(22);
            content.AddComponentParameter(23, "PlaceHolder", LocalizationHelper.Localize(this, "SelectType"));
            // The type cannot be changed for a property whose Id is above zero, nor whenever the
            // whole editor is disabled; a property with Id 0 keeps it editable.
            content.AddComponentParameter(24, "Disabled", Model.Id > 0 || Disabled);
            content.AddComponentParameter(25, "Multiple", false);
            content.AddComponentParameter(26, "AllowClear", false);
            content.AddComponentParameter(27, "SelectedValue", Model.Type);
            // Assigning Model.Type re-renders this component, which reruns the branch below and
            // swaps the metadata editor to match the new type.
            content.AddComponentParameter(28, "SelectedValueChanged",
                EventCallback.Factory.Create<AssetManagerDataTypeUi>(this, value => Model.Type = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Only DropDown and MultiSelectList get a metadata editor; every other type renders none.
        // Metadata set under a previous type stays on the model, since nothing here clears it.
        if (Model.Type == AssetManagerDataTypeUi.DropDown)
        {
            builder.OpenComponent<DropDownMetaData>(29);
            builder.AddComponentParameter(30, "Disabled", Disabled);
            builder.AddComponentParameter(31, "Value", Model.DropDownMetaData);
            builder.AddComponentParameter(32, "ValueChanged",
                EventCallback.Factory.Create<DropDownMetaDataUi>(this, value => Model.DropDownMetaData = value));
            builder.CloseComponent();
        }
        else if (Model.Type == AssetManagerDataTypeUi.MultiSelectList)
        {
            builder.OpenComponent<MultiSelectListMetaData>(33);
            builder.AddComponentParameter(34, "Disabled", Disabled);
            builder.AddComponentParameter(35, "Value", Model.MultiSelectListMetaData);
            builder.AddComponentParameter(36, "ValueChanged",
                EventCallback.Factory.Create<MultiSelectListMetaDataUi>(this, value => Model.MultiSelectListMetaData = value));
            builder.CloseComponent();
        }

        // The checkbox takes For itself and is not wrapped in EditorWithLabelFor like the other
        // fields.
        builder.OpenComponent<CheckBoxFor<bool>>(37);
        builder.AddComponentParameter(38, "For", (Expression<Func<bool>>)(() => Model.IsRequired));
        builder.AddComponentParameter(39, "Disabled", Disabled);
        builder.AddComponentParameter(40, "Value", Model.IsRequired);
        builder.AddComponentParameter(41, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => Model.IsRequired = value));
        builder.CloseComponent();
    }
}
