/*
 * Builds, in code rather than markup, an editor section for a user-creation model's home phone,
 * pager, web page and ten custom fields. On initialization it loads the organization's custom
 * field definitions for OrgItemId and shows an error toast if that call throws. The loaded
 * definitions are cascaded to each custom field editor, and a spinner stands in for those editors
 * until they arrive. Every editor nests a labelled wrapper, a trailing-icon wrapper and a text
 * input whose change callback writes the new text back into Model. ApplyOrganizationUser lets a
 * parent copy an existing user's contact and custom values into Model and redraw.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public class ContactInfoSection : ComponentBase
{
    private const string CustomFieldIconClass = "fas fa-info-circle";

    /// <summary>
    /// Stays null until the load finishes, and stays null for good if the load throws, so the
    /// custom field area keeps showing its spinner.
    /// </summary>
    private CustomFieldUi[]? _customFields;

    [Parameter]
    [EditorRequired]
    public OrgUserCreationModel Model { get; set; }

    [Parameter]
    [EditorRequired]
    public int OrgItemId { get; set; }
    
    [Inject]
    private ICustomFieldsController CustomFieldsController { get; set; }
    
    [Inject]
    private IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _customFields = await CustomFieldsController.GetOrganizationCustomFields(this.OrgItemId);
        }
        catch (Exception e)
        {
            // The failure is only reported; initialization goes on to the base call, and the
            // contact editors still render.
            await ErrorHelper.ToastError(Js, e, null, 5000);
        }
        await base.OnInitializedAsync();
    }
    
    /// <summary>
    /// Does nothing if either Model or user is null; otherwise it overwrites all thirteen fields,
    /// including with null values from user.
    /// </summary>
    public void ApplyOrganizationUser(OrganizationUserUi user)
    {
        if (Model == null || user == null)
            return;

        Model.HomePhone = user.HomePhone;
        Model.Pager = user.Pager;
        Model.WebPage = user.WebPage;
        
        Model.Custom1 = user.Custom1;
        Model.Custom2 = user.Custom2;
        Model.Custom3 = user.Custom3;
        Model.Custom4 = user.Custom4;
        Model.Custom5 = user.Custom5;
        Model.Custom6 = user.Custom6;
        Model.Custom7 = user.Custom7;
        Model.Custom8 = user.Custom8;
        Model.Custom9 = user.Custom9;
        Model.Custom10 = user.Custom10;
        
        // Needed because this method is called from outside the component's own event handling, so
        // Blazor would not otherwise redraw the inputs with the copied values.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A spinner takes the place of the whole section until the parent supplies Model.
        if (Model == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Each helper call opens its own region at the given sequence, so the 0-based sequence
        // numbers inside the helpers do not clash between the three editors.
        AddContactEditor(builder, 1, () => Model.HomePhone, "fas fa-phone", Model.HomePhone, value => Model.HomePhone = value);
        AddContactEditor(builder, 2, () => Model.Pager, "fas fa-paper-plane", Model.Pager, value => Model.Pager = value);
        AddContactEditor(builder, 3, () => Model.WebPage, "fas fa-globe", Model.WebPage, value => Model.WebPage = value);

        // Cascading the array lets each CustomFieldEditorFor receive the definitions without an
        // explicit parameter on each editor.
        builder.OpenComponent<CascadingValue<CustomFieldUi[]>>(4);
        builder.AddComponentParameter(5, "Value", _customFields);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(fieldsBuilder =>
        {
            // The null check sits inside the child content, so the CascadingValue stays in the
            // tree whether or not the definitions have loaded.
            if (_customFields == null)
            {
                fieldsBuilder.OpenComponent<Spinner>(0);
                fieldsBuilder.CloseComponent();
                return;
            }

            // The CustomFieldType value is what tells each editor which field it stands for; the
            // expression and setter must point at the matching Model property.
            AddCustomFieldEditor(fieldsBuilder, 1, () => Model.Custom1, CustomFieldType.Custom1, Model.Custom1, value => Model.Custom1 = value);
            AddCustomFieldEditor(fieldsBuilder, 2, () => Model.Custom2, CustomFieldType.Custom2, Model.Custom2, value => Model.Custom2 = value);
            AddCustomFieldEditor(fieldsBuilder, 3, () => Model.Custom3, CustomFieldType.Custom3, Model.Custom3, value => Model.Custom3 = value);
            AddCustomFieldEditor(fieldsBuilder, 4, () => Model.Custom4, CustomFieldType.Custom4, Model.Custom4, value => Model.Custom4 = value);
            AddCustomFieldEditor(fieldsBuilder, 5, () => Model.Custom5, CustomFieldType.Custom5, Model.Custom5, value => Model.Custom5 = value);
            AddCustomFieldEditor(fieldsBuilder, 6, () => Model.Custom6, CustomFieldType.Custom6, Model.Custom6, value => Model.Custom6 = value);
            AddCustomFieldEditor(fieldsBuilder, 7, () => Model.Custom7, CustomFieldType.Custom7, Model.Custom7, value => Model.Custom7 = value);
            AddCustomFieldEditor(fieldsBuilder, 8, () => Model.Custom8, CustomFieldType.Custom8, Model.Custom8, value => Model.Custom8 = value);
            AddCustomFieldEditor(fieldsBuilder, 9, () => Model.Custom9, CustomFieldType.Custom9, Model.Custom9, value => Model.Custom9 = value);
            AddCustomFieldEditor(fieldsBuilder, 10, () => Model.Custom10, CustomFieldType.Custom10, Model.Custom10, value => Model.Custom10 = value);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The expression is used only as the label wrapper's For target, while value and setValue
    /// drive the input, so all three must refer to the same property.
    /// </summary>
    private void AddContactEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string iconClass, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => AddIconTextInput(content, iconClass, value, setValue)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AddCustomFieldEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, CustomFieldType fieldType, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CustomFieldEditorFor>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "CustomFieldType", fieldType);
        // All custom fields share one icon class, unlike the contact editors, which each pass
        // their own.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => AddIconTextInput(content, CustomFieldIconClass, value, setValue)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AddIconTextInput(RenderTreeBuilder builder, string iconClass, string value, Action<string> setValue)
    {
        builder.OpenComponent<TrailingIconWrapper>(0);
        builder.AddComponentParameter(1, "IconClass", iconClass);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(inputBuilder =>
        {
            inputBuilder.OpenComponent<TextInput<string>>(0);
            inputBuilder.AddComponentParameter(1, "Value", value);
            // Creating the callback with this as receiver makes this component re-render after
            // setValue runs, so the input shows the updated Model value.
            inputBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            inputBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
