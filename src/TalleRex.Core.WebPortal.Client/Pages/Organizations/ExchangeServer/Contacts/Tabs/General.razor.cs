/*
 * Shows and saves the general settings tab of an Exchange contact, wrapped in a read-access check
 * for the contacts control. InitializeAsync loads the contact into _model and seeds the format
 * dropdown, the country selector and the manager rows from it. Plain text fields and the checkbox
 * write straight into _model, and manager picks reach it through OnUsersChanged. The format and
 * country editors only update their own fields, which PopulateModel copies back; it is passed to
 * EditContact as OnPopulateModel, next to SubmitAsync as OnValidSubmit. The render tree is built
 * by hand in four collapsible panels, using regions so nested sequence numbers can restart at
 * zero.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/contacts/settings")]
public class General : EditContactBase
{
    /// <summary>
    /// Contact being edited, filled by InitializeAsync; every field lambda and the EditContact
    /// Model parameter refer to this same instance.
    /// </summary>
    private ExchangeContactUi _model;
    /// <summary>
    /// Dropdown selection kept apart from the model's integer; PopulateModel writes it back only
    /// when it is not null, so a cleared dropdown leaves the stored number unchanged.
    /// </summary>
    private MapiRichTextFormat? _selectedFormat;
    /// <summary>
    /// Selector-facing wrapper for the country code; a null value is saved as an empty string by
    /// PopulateModel.
    /// </summary>
    private CountryUi? _selectedCountry;
    /// <summary>
    /// Limits the manager picker to mailbox and user accounts.
    /// </summary>
    private readonly ExchangeAccountType[] _accountTypes = [ExchangeAccountType.Mailbox, ExchangeAccountType.User];
    /// <summary>
    /// Rows shown by the manager selector; it starts empty and holds one row only when the loaded
    /// contact has a manager.
    /// </summary>
    private ExchangeAccountRow[] _accounts = [];

    protected override async Task InitializeAsync()
    {
        _model = await Controller.GetContactSettings(OrgItemId, ContactId);
        // Plain cast from the stored integer, so a number with no named enum member still converts
        // without an error.
        _selectedFormat = (MapiRichTextFormat)_model.UseMapiRichTextFormat;
        // Only Code is set, which is all PopulateModel reads back.
        _selectedCountry = new CountryUi { Code = _model.Country };

        if (_model.ManagerAccount is not null)
        {
            // Turns the loaded manager into a single selector row so the current manager is shown;
            // without a manager the empty array stays.
            _accounts =
            [
                new ExchangeAccountRow
                {
                    AccountName = _model.ManagerAccount.AccountName,
                    DisplayName = _model.ManagerAccount.DisplayName,
                    AccountType = _model.ManagerAccount.AccountType,
                    AccountId = _model.ManagerAccount.AccountId
                }
            ];
        }

        await base.InitializeAsync();
    }

    private void PopulateModel()
    {
        // The enum goes back to the model as its integer value.
        if (_selectedFormat != null)
            _model.UseMapiRichTextFormat = (int)_selectedFormat;

        _model.Country = _selectedCountry != null ? _selectedCountry.Code : string.Empty;
        _model.EmailAddress = _model.EmailAddress?.Trim().Replace(" ", string.Empty, StringComparison.InvariantCulture) ?? string.Empty;
    }

    private async Task SubmitAsync()
    {
        try
        {
            // The three localized strings are the start, success and error messages given to the
            // background runner; any exception that escapes it is shown as a toast instead.
            await BackgroundActions.RunActionAsync(
                async () => { await Controller.UpdateContactGeneralSettings(OrgItemId, ContactId, _model); },
                LocalizationHelper.Localize<General>(this, "Init.General"),
                LocalizationHelper.Localize<General>(this, "Success.General"),
                LocalizationHelper.Localize<General>(this, "Error.General")
            );
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private void OnUsersChanged(ExchangeAccountRow[] selection)
    {
        _accounts = selection ?? [];

        // An empty or null selection clears the visible rows and also clears
        // _model.ManagerAccount, so removing the manager in the selector is saved.
        if (selection != null && selection.Any())
        {
            // Only AccountName is carried into the model; display name, type and id from the row
            // are not copied. With Multiple set to false the first row is the one used.
            _model.ManagerAccount = new ExchangeAccountUi { AccountName = selection[0].AccountName };
        }
        else
        {
            _model.ManagerAccount = null;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The whole tab sits inside Authorize, asking for read access on the Exchange contacts
        // control.
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Contacts);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The role argument is ignored; the fragment always renders BuildEditContact.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => BuildEditContact));
        builder.CloseComponent();
    }

    private void BuildEditContact(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditContact<ExchangeContactUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "ContactId", ContactId);
        // Sequence 4 is skipped; gaps are allowed because sequence numbers only need to stay fixed
        // and increasing within this block.
        builder.AddComponentParameter(5, "CurrentTab", EditTabs.General);
        builder.AddComponentParameter(6, "Model", _model);
        // The EditContext passed by the form is discarded; SubmitAsync takes no arguments and
        // submits _model.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(8, "OnPopulateModel", EventCallback.Factory.Create(this, new Action(PopulateModel)));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildFormContent);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // While loading only a spinner is output and the panels, whose lambdas read _model, are
        // not built.
        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // The general panel opens expanded; the other three start collapsed.
        BuildPanel(builder, 1, "Panel.General", false, BuildGeneralPanel);
        BuildPanel(builder, 2, "Panel.Company", true, BuildCompanyPanel);
        BuildPanel(builder, 3, "Panel.Contact", true, BuildContactPanel);
        BuildPanel(builder, 4, "Panel.Address", true, BuildAddressPanel);
    }

    private void BuildPanel(RenderTreeBuilder builder, int sequence, string headerKey, bool collapsed, RenderFragment body)
    {
        // The region gives each panel its own sequence space, so the inner 0 to 5 do not clash
        // between panels.
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        builder.AddComponentParameter(2, "BodyClass", "w-75 ml-auto mr-auto");
        builder.AddComponentParameter(3, "Collapsed", collapsed);
        // The header text is looked up from its key each time the header renders.
        builder.AddComponentParameter(4, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize<General>(this, headerKey))));
        builder.AddComponentParameter(5, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildGeneralPanel(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, () => _model.DisplayName, _model.DisplayName, value => _model.DisplayName = value);
        BuildTextField(builder, 1, () => _model.EmailAddress, _model.EmailAddress, value => _model.EmailAddress = value);

        // The label and validation target is the integer property, while the dropdown itself is
        // bound to _selectedFormat.
        BuildEditor(builder, 2, () => _model.UseMapiRichTextFormat, editor =>
        {
            editor.OpenComponent<DropdownEnum<MapiRichTextFormat>>(0);
            editor.AddComponentParameter(1, "Class", "d-block");
            editor.AddComponentParameter(2, "Value", _selectedFormat);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<MapiRichTextFormat?>(this, value => _selectedFormat = value));
            editor.CloseComponent();
        });

        // The checkbox skips BuildEditor, sits in a FormGroup with top margin, and writes
        // HideFromAddressBook directly.
        builder.OpenRegion(3);
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "Class", "mt-4");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<CheckBoxFor<bool>>(0);
            group.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => _model.HideFromAddressBook));
            group.AddComponentParameter(2, "Value", _model.HideFromAddressBook);
            group.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HideFromAddressBook = value));
            group.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();

        BuildTextField(builder, 4, () => _model.FirstName, _model.FirstName, value => _model.FirstName = value);
        BuildTextField(builder, 5, () => _model.Initials, _model.Initials, value => _model.Initials = value);
        BuildTextField(builder, 6, () => _model.LastName, _model.LastName, value => _model.LastName = value);
        BuildTextField(builder, 7, () => _model.Notes, _model.Notes, value => _model.Notes = value);
    }

    private void BuildCompanyPanel(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, () => _model.JobTitle, _model.JobTitle, value => _model.JobTitle = value);
        BuildTextField(builder, 1, () => _model.Company, _model.Company, value => _model.Company = value);
        BuildTextField(builder, 2, () => _model.Department, _model.Department, value => _model.Department = value);
        BuildTextField(builder, 3, () => _model.Office, _model.Office, value => _model.Office = value);

        // The label targets ManagerAccount; changes go through OnUsersChanged, which updates both
        // the rows and the model.
        BuildEditor(builder, 4, () => _model.ManagerAccount, editor =>
        {
            editor.OpenComponent<UserSelector>(0);
            editor.AddComponentParameter(1, "AccountTypes", _accountTypes);
            editor.AddComponentParameter(2, "Users", _accounts);
            editor.AddComponentParameter(3, "UsersChanged", EventCallback.Factory.Create<ExchangeAccountRow[]>(this, OnUsersChanged));
            editor.AddComponentParameter(4, "OrgItemId", OrgItemId);
            editor.AddComponentParameter(5, "Multiple", false);
            editor.CloseComponent();
        });
    }

    private void BuildContactPanel(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, () => _model.BusinessPhone, _model.BusinessPhone, value => _model.BusinessPhone = value);
        BuildTextField(builder, 1, () => _model.Fax, _model.Fax, value => _model.Fax = value);
        BuildTextField(builder, 2, () => _model.HomePhone, _model.HomePhone, value => _model.HomePhone = value);
        BuildTextField(builder, 3, () => _model.MobilePhone, _model.MobilePhone, value => _model.MobilePhone = value);
        BuildTextField(builder, 4, () => _model.Pager, _model.Pager, value => _model.Pager = value);
        BuildTextField(builder, 5, () => _model.WebPage, _model.WebPage, value => _model.WebPage = value);
    }

    private void BuildAddressPanel(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, () => _model.Address, _model.Address, value => _model.Address = value);
        BuildTextField(builder, 1, () => _model.City, _model.City, value => _model.City = value);
        BuildTextField(builder, 2, () => _model.State, _model.State, value => _model.State = value);
        BuildTextField(builder, 3, () => _model.Zip, _model.Zip, value => _model.Zip = value);

        // The model's Country is changed only by PopulateModel, using the value this selector
        // stores in _selectedCountry.
        BuildEditor(builder, 4, () => _model.Country, editor =>
        {
            editor.OpenComponent<CountrySelector>(0);
            editor.AddComponentParameter(1, "Class", "d-block");
            editor.AddComponentParameter(2, "Country", _selectedCountry);
            editor.AddComponentParameter(3, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => _selectedCountry = value));
            editor.CloseComponent();
        });
    }

    /// <summary>
    /// The For expression tells EditorWithLabelFor which model member it labels; the region keeps
    /// the input fragment's numbering apart from its siblings.
    /// </summary>
    private void BuildEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment input)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", input);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The current value is captured when the tree is built, and setValue is wrapped as this
    /// component's ValueChanged callback so edits land in _model.
    /// </summary>
    private void BuildTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        BuildEditor(builder, sequence, field, input =>
        {
            input.OpenComponent<TextInput<string>>(0);
            input.AddComponentParameter(1, "Value", value);
            input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            input.CloseComponent();
        });
    }
}
