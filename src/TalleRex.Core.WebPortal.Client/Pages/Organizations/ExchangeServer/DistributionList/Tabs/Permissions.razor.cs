/*
 * A distribution-list permissions tab. It loads a permissions model for the list and organization
 * and copies the model's send-as and send-on-behalf account arrays into lists that two
 * AccountsList editors change. It then renders everything inside the shared Edit tab component.
 * PopulateModel, handed to Edit as OnPopulateModel, writes the lists back onto the model's arrays.
 * Because SubmitAsync sends _model as it stands, the edited accounts reach the controller only
 * after PopulateModel has run.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/permissions")]
public class Permissions : EditDistributionListBase
{
    /// <summary>
    /// Null until InitializeAsync assigns it, and passed to Edit as Model even while still null.
    /// </summary>
    private DistributionListPermissionsUi _model;
    /// <summary>
    /// Working copies edited through AccountsList. Each stays null when the loaded array is null,
    /// and AccountsChanged assigns whatever list it receives to the field.
    /// </summary>
    private List<ExchangeAccountUi> _sendAsAccounts;
    private List<ExchangeAccountUi> _sendOnBehalfAccounts;

    /// <summary>
    /// A single instance is reused on every render, so the Options parameter keeps the same
    /// reference between renders.
    /// </summary>
    private readonly ExchangeAccountOptions _accountsOptions = new()
    {
        Mailboxes = true
    };

    /// <summary>
    /// Assumes the controller returns a non-null model. ToList copies the arrays, so edits stay off
    /// the model until PopulateModel runs.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        _model = await DistributionListController.GetDistributionListPermissions(
            DistributionListId, OrgItemId);
        if (_model.SendAsAccounts != null)
            _sendAsAccounts = _model.SendAsAccounts.ToList();
        if (_model.SendOnBehalfAccounts != null)
            _sendOnBehalfAccounts = _model.SendOnBehalfAccounts.ToList();
    }

    /// <summary>
    /// A null list leaves the model's array as loaded. For example, a send-as array that came back
    /// null stays null rather than becoming empty.
    /// </summary>
    private void PopulateModel()
    {
        if (_sendAsAccounts != null)
            _model.SendAsAccounts = _sendAsAccounts.ToArray();
        if (_sendOnBehalfAccounts != null)
            _model.SendOnBehalfAccounts = _sendOnBehalfAccounts.ToArray();
    }

    private async Task SubmitAsync()
    {
        // Errors that escape RunActionAsync are shown as a toast through JS interop instead of
        // propagating out of the submit handler.
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
                {
                    await DistributionListController.UpdateDistributionListPermissions(
                        DistributionListId, OrgItemId, _model);
                }, LocalizationHelper.Localize<Permissions>(this, "Init.Permissions"),
                LocalizationHelper.Localize<Permissions>(this, "Success.Permissions"),
                LocalizationHelper.Localize<Permissions>(this, "Error.Permissions"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Edit<DistributionListPermissionsUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "DistributionListId", (int?)DistributionListId);
        builder.AddComponentParameter(4, "CurrentTab", EditTabs.Permissions);
        builder.AddComponentParameter(5, "Model", _model);
        builder.AddComponentParameter(6, "IsLoading", IsLoading);
        builder.AddComponentParameter(7, "LoadFailed", LoadFailed);
        builder.AddComponentParameter(8, "OnValidSubmit",
            EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(9, "OnPopulateModel",
            EventCallback.Factory.Create(this, PopulateModel));
        // The send-on-behalf editor renders above the send-as editor. Each receives the list value
        // current at this render, which is why the setter lambdas plus a re-render are needed
        // before the next render can pass the updated list.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(11, AccountsEditor(() => _model.SendOnBehalfAccounts,
                _sendOnBehalfAccounts, value => _sendOnBehalfAccounts = value));
            content.AddContent(12, AccountsEditor(() => _model.SendAsAccounts,
                _sendAsAccounts, value => _sendAsAccounts = value));
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field argument names the model property for the label component, accounts is the list as
    /// of this render, and accountsChanged stores the new list in the matching field.
    /// </summary>
    private RenderFragment AccountsEditor(Expression<Func<ExchangeAccountUi[]>> field,
        List<ExchangeAccountUi> accounts, Action<List<ExchangeAccountUi>> accountsChanged) => builder =>
    {
        builder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            // Shows a spinner instead of the grid while IsLoading is true, so AccountsList is not
            // given the lists before loading has finished.
            if (!IsLoading)
            {
                content.OpenComponent<AccountsList>(3);
                content.AddComponentParameter(4, "HideIfGridEmpty", true);
                content.AddComponentParameter(5, "Options", _accountsOptions);
                content.AddComponentParameter(6, "OrgItemId", OrgItemId);
                content.AddComponentParameter(7, "Accounts", accounts);
                // Using this component as the callback receiver makes Blazor re-render it after
                // the field is updated, so the editor then receives the new list.
                content.AddComponentParameter(8, "AccountsChanged",
                    EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, accountsChanged));
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<WebPortal.Components.FormControls.Spinner>(9);
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    };
}
