/*
 * Form body for a Microsoft 365 group whose inputs write straight into the Model object passed by
 * the parent, so the parent sees edits on that same instance. It shows display name, mail
 * nickname, description, and owner and member multi-selects. For existing groups only, it adds a
 * read-only mail field. OnInitializedAsync fills the user list that both multi-selects offer, and
 * it stores the organization's onmicrosoft.com domain with an "@" prefix.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Groups;

public class Microsoft365GroupEdit : ComponentBase
{
    [Parameter] public int OrgItemId { get; set; }
    /// <summary>
    /// Decides whether the read-only Mail row is rendered: only when false.
    /// </summary>
    [Parameter][EditorRequired] public bool IsNew { get; set; }
    [Parameter] public EventCallback<Microsoft365GroupUi> ModelChanged { get; set; }
    /// <summary>
    /// Defaults to a fresh object so the bindings below have an instance to read and write when the
    /// parent gives none.
    /// </summary>
    [Parameter] public Microsoft365GroupUi Model { get; set; } = new();
    [Inject] IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;
    [Inject] IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    #region Fields

    string? _onMicrosoftDomain;
    /// <summary>
    /// Null while OnInitializedAsync is still awaiting, so the first render can hand both
    /// multi-selects null Items before the list arrives and the component re-renders.
    /// </summary>
    private Select2Item[]? _allAadUsers;
    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        // Each field pairs a labelled wrapper, given an expression for the Model property, with an
        // input whose ValueChanged lambda assigns back into that property.
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.DisplayName));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(3);
            editor.AddComponentParameter(4, "Value", Model.DisplayName);
            editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.DisplayName = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n");
        builder.OpenComponent<EditorWithLabelFor<string>>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.MailNickname));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(10);
            editor.AddComponentParameter(11, "Value", Model.MailNickname);
            editor.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.MailNickname = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        // Mail is only displayed for an existing group; a new group gets no mail field here.
        if (!IsNew)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(13);
            builder.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => Model.Mail));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(16);
                editor.AddComponentParameter(17, "ReadOnly", true);
                editor.AddComponentParameter(18, "Value", Model.Mail);
                // The callback stays wired though the input is read-only, so Mail changes only if
                // the input raises it.
                editor.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Mail = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.OpenComponent<EditorWithLabelFor<string>>(20);
        builder.AddComponentParameter(21, "For", (Expression<Func<string>>)(() => Model.Description));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextAreaInput>(23);
            editor.AddComponentParameter(24, "Value", Model.Description);
            editor.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n");
        builder.OpenComponent<EditorWithLabelFor<string[]>>(27);
        builder.AddComponentParameter(28, "For", (Expression<Func<string[]>>)(() => Model.Owners));
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<Select2<Select2Item, string>>(30);
            // Owners and members draw on the same list, and nothing here stops one user from being
            // picked in both.
            editor.AddComponentParameter(31, "Items", _allAadUsers);
            editor.AddComponentParameter(32, "Multiple", true);
            editor.AddComponentParameter(33, "AllowClear", false);
            editor.AddComponentParameter(34, "SelectedValues", Model.Owners);
            // The whole array is replaced with the selection the control reports, not merged with
            // the old one.
            editor.AddComponentParameter(35, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, values => Model.Owners = values));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(36, "\r\n");
        builder.OpenComponent<EditorWithLabelFor<string[]>>(37);
        builder.AddComponentParameter(38, "For", (Expression<Func<string[]>>)(() => Model.Members));
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<Select2<Select2Item, string>>(40);
            editor.AddComponentParameter(41, "Items", _allAadUsers);
            editor.AddComponentParameter(42, "Multiple", true);
            editor.AddComponentParameter(43, "AllowClear", false);
            editor.AddComponentParameter(44, "SelectedValues", Model.Members);
            editor.AddComponentParameter(45, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, values => Model.Members = values));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        //Load data
        var accounts = await OrganizationSharedController.GetAllOrganizationAccounts(OrgItemId);
        // The property pattern also drops null entries; only AAD users or guests flagged
        // IsO365Account pass, so a guest with IsO365Account false is left out. Survivors are
        // sorted by DisplayName, then mapped from UserPrincipalName and DisplayName to picker
        // items.
        _allAadUsers = accounts.Where(u => u is { AccountType: ExchangeAccountType.AadUser or ExchangeAccountType.AadGuest, IsO365Account: true 
        }).OrderBy(u => u.DisplayName).Select(u => new Select2Item(u.UserPrincipalName, u.DisplayName)).ToArray();

        // Runs only after the account list has loaded; an exception from either call is not caught
        // and leaves initialization incomplete.
        var onMicrosoftDomain = await MicrosoftOnlineSharedController.GetOnMicrosoftComDomain(OrgItemId);
        _onMicrosoftDomain = "@" + onMicrosoftDomain;


        // Called last, after both fields are set.
        await base.OnInitializedAsync();
    }
}
