/*
 * Builds a modal dialog that converts the mailbox type of the selected users and can apply extra
 * user options in the same run. A parent calls OpenConvertMailboxDialog, which loads the package's
 * allowed types into a radio list and resets the shared options model. Clicking OK runs
 * ConvertMailbox, which validates, closes the dialog, sends the type change and then, when
 * visible, the extra options. Afterwards it notifies the parent through the two callbacks. The
 * render tree is built by hand, and each block uses its own range of sequence numbers.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Dto = TalleRex.Core.WebPortal.Dto;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public class ConvertMailboxAction : ComponentBase
{
    #region Injections

    [Inject] private IJSRuntime Js { get; set; } = null!;

    [Inject] private IStringLocalizer<ConvertMailboxAction> Loc { get; set; } = null!;

    [Inject] private IStringLocalizer<Dto.Organizations.Organization.ExchangeAccountType> LocAccountType { get; init; } = null!;

    [Inject] private IOrganizationSharedController OrganizationSharedController { get; init; } = null!;

    [Inject] private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; init; } = null!;

    #endregion

    #region Parameters

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public IEnumerable<string> SelectedItems { get; set; } = null!;

    [Parameter]
    public Dto.Organizations.Organization.ExchangeAccountType SelectedAccountType { get; set; } = Dto.Organizations.Organization.ExchangeAccountType.AnyUser;

    [Parameter]
    public EventCallback<Dto.Organizations.Organization.ExchangeAccountType> AccountTypeChanged { get; set; }

    [Parameter]
    public EventCallback HiddenFromAddressLists { get; set; }
    #endregion

    // We can preselect room/equipment/shared/regular/remote
    private Dto.Organizations.Organization.ExchangeAccountType PreselectedAccountType =>
        SelectedAccountType != Dto.Organizations.Organization.ExchangeAccountType.User ? SelectedAccountType : Dto.Organizations.Organization.ExchangeAccountType.AnyUser;

    // Set user extra options
    private bool SetUserExtraOptionsVisible =>
        SelectedAccountType is Dto.Organizations.Organization.ExchangeAccountType.User or Dto.Organizations.Organization.ExchangeAccountType.AnyUser && 
        _selectedAccountType is Dto.Organizations.Organization.ExchangeAccountType.SharedMailbox or Dto.Organizations.Organization.ExchangeAccountType.RegularMailbox or Dto.Organizations.Organization.ExchangeAccountType.RemoteUserMailbox;
    
    #region Fields

    private ModalDialog? _convertMailboxModalDialog;
    
    /// <summary>
    /// One instance is reused for every opening, so OpenConvertMailboxDialog must clear its fields
    /// each time.
    /// </summary>
    private ConvertMailboxOptions _model = new();

    private Dictionary<Dto.Organizations.Organization.ExchangeAccountType, string>? _mailboxTypesRadio;

    /// <summary>
    /// The type picked in the dialog, kept apart from the SelectedAccountType parameter; only the
    /// radio callback and OpenConvertMailboxDialog write it.
    /// </summary>
    private Dto.Organizations.Organization.ExchangeAccountType _selectedAccountType;

    #endregion

    /// <summary>
    /// Captured only while the extra options are rendered; ConvertMailbox uses it to run
    /// validation.
    /// </summary>
    private global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "convert-mailbox-dialog");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", Loc["ModalTitle"].Value);
        builder.AddComponentParameter(4, "Width", "504px");
        builder.AddComponentParameter(5, "Centered", true);
        builder.AddComponentParameter(6, "OnOkButtonClick", EventCallback.Factory.Create(this, ConvertMailbox));
        // The dialog stays open on OK so that ConvertMailbox can keep it open when validation
        // fails and close it itself otherwise.
        builder.AddComponentParameter(7, "CloseOnOk", false);
        builder.AddComponentParameter(8, "OkButtonCaption", Loc["ConvertButton"].Value);
        builder.AddComponentParameter(9, "FooterClass", "convert-mailbox-footer");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildDialogContent);
        // The captured reference is what OpenConvertMailboxDialog and ConvertMailbox use to open
        // and close the dialog.
        builder.AddComponentReferenceCapture(11, component => _convertMailboxModalDialog = (ModalDialog)component);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Radio<Dto.Organizations.Organization.ExchangeAccountType>>(0);
        builder.AddComponentParameter(1, "Items", _mailboxTypesRadio);
        builder.AddComponentParameter(2, "Disabled", false);
        builder.AddComponentParameter(3, "SelectedItem", _selectedAccountType);
        // Because the callback is created with this as its receiver, choosing a type re-renders
        // the component, so the extra options appear or disappear at once.
        builder.AddComponentParameter(4, "SelectedItemChanged",
            EventCallback.Factory.Create<Dto.Organizations.Organization.ExchangeAccountType>(this, value => _selectedAccountType = value));
        builder.CloseComponent();

        if (SetUserExtraOptionsVisible)
        {
            builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(5);
            builder.AddComponentParameter(6, "Model", _model);
            // The edit context is ignored; the fragment renders the same extra options for any
            // context.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildExtraOptions));
            builder.AddComponentReferenceCapture(8,
                component => _form = (global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)component);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Each control gets a block ten sequence numbers wide, because every helper uses its start
    /// number plus up to three more, so blocks never collide.
    /// </summary>
    private void BuildExtraOptions(RenderTreeBuilder builder)
    {
        AddCheckBox(builder, 0, () => _model.DisableSignIn, _model.DisableSignIn, value => _model.DisableSignIn = value);
        AddCheckBox(builder, 10, () => _model.ResetPassword, _model.ResetPassword, value => _model.ResetPassword = value);

        // The password editor, and with it the validation in ConvertMailbox, exists only while
        // ResetPassword is ticked.
        if (_model.ResetPassword)
        {
            builder.OpenComponent<PasswordComponentFor>(20);
            builder.AddComponentParameter(21, "UserId", (int?)OrgItemId);
            builder.AddComponentParameter(22, "PasswordPolicyType", PasswordPolicyType.OrganizationUser);
            builder.AddComponentParameter(23, "IsPasswordGenerate", true);
            builder.AddComponentParameter(24, "Password", _model.Password);
            builder.AddComponentParameter(25, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => _model.Password = value));
            builder.AddComponentParameter(26, "PasswordExpression", (Expression<Func<string>>)(() => _model.Password));
            builder.CloseComponent();
        }

        AddCheckBox(builder, 30, () => _model.RemoveFromAllGroups, _model.RemoveFromAllGroups, value => _model.RemoveFromAllGroups = value);
        AddCheckBox(builder, 40, () => _model.HideFromGlobalAddressLists, _model.HideFromGlobalAddressLists, value => _model.HideFromGlobalAddressLists = value);

        // The two selectors exclude each other: each one is disabled as soon as the other holds a
        // non-null address, so at most one full-access mode can be picked.
        AddAccountSelector(builder, 50, () => _model.AddressForFullAccessWithoutAutomapping,
            _model.AddressForFullAccessWithoutAutomapping, _model.AddressForFullAccessWithAutomapping != null,
            value => _model.AddressForFullAccessWithoutAutomapping = value);
        AddAccountSelector(builder, 60, () => _model.AddressForFullAccessWithAutomapping,
            _model.AddressForFullAccessWithAutomapping, _model.AddressForFullAccessWithoutAutomapping != null,
            value => _model.AddressForFullAccessWithAutomapping = value);
    }

    /// <summary>
    /// Uses the sequence numbers sequence through sequence + 3; the For expression points the
    /// checkbox at the matching model property.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setter)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
        builder.CloseComponent();
    }

    private void AddAccountSelector(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string? value, bool disabled, Action<string> setter)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Class", "mt-2");
        // The child fragment has its own builder, so its sequence numbers restart at 0 without
        // clashing with the outer ones.
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(selector =>
        {
            selector.OpenComponent<ExchangeOnlineAccountSelector>(0);
            selector.AddComponentParameter(1, "Options", (ExchangeOnlineAccountOptions?)ExchangeOnlineAccountOptions.None);
            selector.AddComponentParameter(2, "OrgItemId", OrgItemId);
            selector.AddComponentParameter(3, "Disabled", disabled);
            selector.AddComponentParameter(4, "SelectedValue", value);
            selector.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, setter));
            selector.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion

    #region Opening dialog

    public async Task OpenConvertMailboxDialog()
    {
        // The preselection and the type list are prepared before the dialog opens, so the radio
        // already has its items when it is shown.
        _selectedAccountType = PreselectedAccountType;
        await GetMailboxTypes();

        // Every option is cleared, so choices from an earlier conversion do not carry over;
        // UserPrincipalNames is overwritten later in ConvertMailbox.
        _model.ResetPassword = false;
        _model.HideFromGlobalAddressLists = false;
        _model.RemoveFromAllGroups = false;
		_model.DisableSignIn = false;
        _model.AddressForFullAccessWithoutAutomapping = null;
        _model.AddressForFullAccessWithAutomapping = null;
        _model.Password = null;

        await _convertMailboxModalDialog.OpenDialog();
    }

    #endregion

    private async Task GetMailboxTypes()
    {
        var availableTypes = await ExchangeOnlineMailboxController.GetExchangeOnlineMailboxTypes(PackageId);

        // A fresh dictionary replaces the old list on each opening. Each label is the localized
        // text for the enum name, and a type returned twice would make Add throw.
        _mailboxTypesRadio = new();
        foreach (var type in availableTypes)
        {
            _mailboxTypesRadio.Add(type, LocAccountType[type.ToString()]);
        }
    }

    #region Action methods

    private async Task ConvertMailbox()
    {
        // The await using disposes the spinner when the method leaves, including the early return
        // and both catch paths.
        await using var spinner = await JsHelper.ShowSpinner(Js, Loc["SpinnerTitle"]);
        try
        {
            // Validation runs only when the password editor can be on screen; without reset
            // password the form has no password to check.
            if (SetUserExtraOptionsVisible && _form is not null && _model.ResetPassword)
            {
                if (!await _form.Validate())
                {
                    // Returning here leaves the dialog open, since CloseOnOk is false, so the user
                    // can fix the password.
                    return;
                }
            }

            await _convertMailboxModalDialog.Close();

            // The chosen users are copied into the model just before sending, so both calls below
            // target the same set.
            _model.UserPrincipalNames = SelectedItems.ToArray();

            // The type change and the extra options are two separate calls. If the second one
            // fails, the type is already converted and its success toast already shown, and only
            // the error toast follows.
            await ExchangeOnlineMailboxController.SetMailboxTypeForMultipleUsers(OrgItemId, _selectedAccountType, _model);

            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);

            if (SetUserExtraOptionsVisible)
            {
                await ExchangeOnlineMailboxController.SetExtraOptionsForMultipleUsers(OrgItemId, _selectedAccountType, _model);
                await JsHelper.ToastSuccess(Js, Loc["SetUserExtraOptionsSuccessMessage"]);
            }
            
            // The parent hears about the new type only after every call has succeeded; an
            // exception skips both notifications.
            await AccountTypeChanged.InvokeAsync(_selectedAccountType);
            if (_model.HideFromGlobalAddressLists)
            {
                // This is raised only when hiding was requested and a parent actually subscribed.
                if (HiddenFromAddressLists.HasDelegate)
                {
                    await HiddenFromAddressLists.InvokeAsync();
                }
            }
        }
        catch (ApiException e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, Loc["CaughtException"]);
        }
    }

    #endregion
}
