/*
 * Renders and saves the Group Delegation tab of a dynamic distribution group. InitializeAsync
 * loads the delegation model and copies its SendAs and SendOnBehalf arrays into two working lists.
 * Each EOAccountList edits one of those lists and replaces it on change. PopulateModel, called by
 * the EditDistributionList shell before submit, converts the lists back into arrays on the model,
 * and SubmitAsync sends the model through a background action.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// Form for editing the group delegation tab of an Exchange Online Dynamic Distribution Group.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/dynamic-distribution-list/delegation")]
public class GroupDelegation : EditBase
{
    private ExchangeOnlineGroupDelegationUi _model = null!;
    /// <summary>
    /// Send As candidates are limited to mailboxes.
    /// </summary>
    private readonly EOAccountOptions _sendAsAccountsOptions = new()
    {
        Contacts = false,
        Mailboxes = true,
        DistributionLists = false,
        SecurityGroups = false,
        DefaultSecurityGroups = false,
        PublicFolders = false
    };
    /// <summary>
    /// Send On Behalf candidates include mailboxes and distribution lists, with every other kind
    /// turned off.
    /// </summary>
    private readonly EOAccountOptions _sendOnBehalfAccountsOptions = new()
    {
        Contacts = false,
        Mailboxes = true,
        DistributionLists = true,
        SecurityGroups = false,
        DefaultSecurityGroups = false,
        PublicFolders = false
    };

    /// <summary>
    /// Working copies edited by the list controls. They are null until InitializeAsync runs with an
    /// Identity.
    /// </summary>
    private List<EOAccount>? _sendAsAccounts;
    private List<EOAccount>? _sendOnBehalfAccounts;

    /// <summary>
    /// Initializes the form data.
    /// </summary>
    /// <returns></returns>
    protected override async Task InitializeAsync()
    {
        if (Identity != null)
        {
            _model = await Controller.GetGroupDelegation(OrgItemId, Identity);
            // Null arrays from the server become empty lists, so a loaded page never hands a null
            // list to the editors.
            _sendAsAccounts = _model.SendAs?.ToList() ?? new List<EOAccount>();
            _sendOnBehalfAccounts = _model.SendOnBehalf?.ToList() ?? new List<EOAccount>();
        }
    }

    /// <summary>
    /// Null lists become empty arrays, so the model always carries arrays when it is submitted.
    /// </summary>
    private void PopulateModel()
    {
        _model.SendOnBehalf = _sendOnBehalfAccounts?.ToArray() ?? Array.Empty<EOAccount>();
        _model.SendAs = _sendAsAccounts?.ToArray() ?? Array.Empty<EOAccount>();
    }

    private async Task SubmitAsync()
    {
        try
        {
            // Progress, success and error texts use the delegation localization keys. Exceptions
            // that escape are shown as a toast.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.UpdateGroupDelegation(OrgItemId, _model);
            },
                initMessage: LocalizationHelper.Localize<GroupDelegation>(this, "Init.Delegation"),
                successMessage: LocalizationHelper.Localize<GroupDelegation>(this, "Success.Delegation"),
                errorMessagePrefix: LocalizationHelper.Localize<GroupDelegation>(this, "Error.Delegation"));
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Renders the form.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditDistributionList<ExchangeOnlineGroupDelegationUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Identity", Identity);
        builder.AddComponentParameter(4, "CurrentTab", EditTabs.GroupDelegation);
        builder.AddComponentParameter(5, "Model", _model);
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EditorWithLabelFor<EOAccount[]>>(9);
            content.AddComponentParameter(10, "For", (Expression<Func<EOAccount[]>>)(() => _model.SendAs));
            content.AddComponentParameter(11, "ChildContent", (RenderFragment)(editor =>
            {
                // The list control is rendered only after loading ends, and a spinner is shown
                // until then.
                if (!IsLoading)
                {
                    editor.OpenComponent<EOAccountList>(12);
                    editor.AddComponentParameter(13, "Options", _sendAsAccountsOptions);
                    editor.AddComponentParameter(14, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(15, "Accounts", _sendAsAccounts);
                    // The callback replaces the whole working list with the list the control
                    // supplies.
                    editor.AddComponentParameter(16, "AccountsChanged", EventCallback.Factory.Create<List<EOAccount>>(this, value => _sendAsAccounts = value));
                    editor.CloseComponent();
                    return;
                }

                editor.OpenComponent<Spinner>(17);
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabelFor<EOAccount[]>>(19);
            content.AddComponentParameter(20, "For", (Expression<Func<EOAccount[]>>)(() => _model.SendOnBehalf));
            content.AddComponentParameter(21, "ChildContent", (RenderFragment)(editor =>
            {
                if (!IsLoading)
                {
                    editor.OpenComponent<EOAccountList>(22);
                    editor.AddComponentParameter(23, "Options", _sendOnBehalfAccountsOptions);
                    editor.AddComponentParameter(24, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(25, "Accounts", _sendOnBehalfAccounts);
                    editor.AddComponentParameter(26, "AccountsChanged", EventCallback.Factory.Create<List<EOAccount>>(this, value => _sendOnBehalfAccounts = value));
                    editor.CloseComponent();
                    return;
                }

                editor.OpenComponent<Spinner>(27);
                editor.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

}
