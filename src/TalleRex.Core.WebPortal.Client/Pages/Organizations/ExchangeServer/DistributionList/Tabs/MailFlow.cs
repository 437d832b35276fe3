/*
 * Edits a distribution list's mail-flow settings: which senders it accepts messages from and which
 * it rejects. InitializeAsync loads a DistributionListMailFlowUi and copies its accept and reject
 * account arrays into editable lists. The render tree wraps two collapsible panels in an Edit
 * form, and the account picker in each panel writes back only to those lists. PopulateModel copies
 * the lists into the model, and SubmitAsync sends the model as it stands, so list edits reach the
 * server only after PopulateModel has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/flow")]
public class MailFlow : EditDistributionListBase
{
    private DistributionListMailFlowUi _model;
    /// <summary>
    /// Account kinds offered when picking accepted senders. Unlike the reject options below, it
    /// leaves DistributionLists unset.
    /// </summary>
    private readonly ExchangeAccountOptions _acceptAccountsOptions = new ExchangeAccountOptions
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Equipments = true,
        Rooms = true,
    };
    
    private readonly ExchangeAccountOptions _rejectAccountsOptions = new ExchangeAccountOptions
    {
        Mailboxes = true,
        Contacts = true,
        DistributionLists = true,
        SharedMailboxs = true,
        Rooms = true,
        Equipments = true,
    };

    /// <summary>
    /// Working copies of the model's account arrays. Each is null when the loaded model had none,
    /// and each is replaced as a whole by its picker's AccountsChanged callback.
    /// </summary>
    private List<ExchangeAccountUi> _acceptAccounts;
    private List<ExchangeAccountUi> _rejectAccounts;
    
    protected override async Task InitializeAsync()
    {
        // The model is fetched before the lists are built, so the lists start from what the server
        // returned. ToList makes new lists, so picker edits do not change the model's arrays until
        // PopulateModel copies them back.
        _model = await DistributionListController.GetDistributionListMailFlowSettings(DistributionListId, OrgItemId);
        if (_model.AcceptAccounts != null)
        {
            _acceptAccounts = _model.AcceptAccounts.ToList();   
        }

        if (_model.RejectAccounts != null)
        {
            _rejectAccounts = _model.RejectAccounts.ToList();   
        }
    }

    private void PopulateModel()
    {
        // A null list leaves the model's array as it was loaded. Lists are copied back even when
        // the radio choice hides their picker, so a hidden selection still goes into the model.
        if (_acceptAccounts != null)
        {
            _model.AcceptAccounts = _acceptAccounts.ToArray();   
        }

        if (_rejectAccounts != null)
        {
            _model.RejectAccounts = _rejectAccounts.ToArray();   
        }
    }

    private async Task SubmitAsync()
    {
        try
        {
            // The three localized strings are handed to RunActionAsync for the start, success and
            // failure of the update. Any exception that escapes it is shown as a toast instead of
            // propagating.
            await BackgroundActions.RunActionAsync(
                async () => 
                {
                    await DistributionListController.UpdateDistributionListMailFlowSettings(DistributionListId, OrgItemId, _model);
                },
                LocalizationHelper.Localize<MailFlow>(this, "Init.MailFlow"),
                LocalizationHelper.Localize<MailFlow>(this, "Success.MailFlow"),
                LocalizationHelper.Localize<MailFlow>(this, "Error.MailFlow"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that the renderer uses to match frames between
        // renders, so each one must stay constant. Numbering continues from 11 to 48 across the
        // child fragments below.
        builder.OpenComponent<Edit<DistributionListMailFlowUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "DistributionListId", DistributionListId);
        builder.AddComponentParameter(4, "CurrentTab", EditTabs.MailFlow);
        builder.AddComponentParameter(5, "Model", _model);
        builder.AddComponentParameter(6, "IsLoading", IsLoading);
        builder.AddComponentParameter(7, "LoadFailed", LoadFailed);
        // Submit and populate are passed to Edit as callbacks bound to this component.
        // BuildContent also checks IsLoading itself.
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(9, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddComponentParameter(10, "ChildContent", new RenderFragment(BuildContent));
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        // While IsLoading is true, only a spinner renders and the panels, which read _model, are
        // skipped.
        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(11);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<CollapsedPanel>(12);
        builder.AddComponentParameter(13, "Header", new RenderFragment(header =>
        {
            header.AddContent(14, LocalizationHelper.Localize<MailFlow>(this, "AcceptMessagesFrom"));
        }));
        builder.AddComponentParameter(15, "Body", new RenderFragment(BuildAcceptBody));
        builder.CloseComponent();

        builder.AddMarkupContent(32, "\r\n        ");

        builder.OpenComponent<CollapsedPanel>(33);
        builder.AddComponentParameter(34, "Header", new RenderFragment(header =>
        {
            header.AddContent(35, LocalizationHelper.Localize<MailFlow>(this, "RejectMessagesFrom"));
        }));
        builder.AddComponentParameter(36, "Body", new RenderFragment(BuildRejectBody));
        builder.CloseComponent();
    }

    private void BuildAcceptBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "pb-1");
        builder.OpenComponent<RadioEnum<AcceptMessagesType>>(18);
        builder.AddComponentParameter(19, "Inline", false);
        builder.AddComponentParameter(20, "SelectedItem", _model.AcceptMessagesType);
        builder.AddComponentParameter(21, "SelectedItemChanged",
            EventCallback.Factory.Create<AcceptMessagesType>(this, value => _model.AcceptMessagesType = value));
        builder.CloseComponent();
        builder.CloseElement();

        // The sender picker appears only for OnlySelected. Switching to another choice hides it
        // but leaves _acceptAccounts unchanged.
        if (_model.AcceptMessagesType == AcceptMessagesType.OnlySelected)
        {
            builder.OpenComponent<AccountsList>(22);
            builder.AddComponentParameter(23, "Options", _acceptAccountsOptions);
            builder.AddComponentParameter(24, "HideIfGridEmpty", true);
            builder.AddComponentParameter(25, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(26, "Accounts", _acceptAccounts);
            builder.AddComponentParameter(27, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _acceptAccounts = value));
            builder.CloseComponent();
        }

        // The checkbox receives an expression naming RequireAuthenticated together with its value
        // and change callback. The callback writes straight into the model.
        Expression<Func<bool>> requireAuthenticatedExpression = () => _model.RequireAuthenticated;
        builder.OpenComponent<CheckBoxFor<bool>>(28);
        builder.AddComponentParameter(29, "ValueExpression", requireAuthenticatedExpression);
        builder.AddComponentParameter(30, "Value", _model.RequireAuthenticated);
        builder.AddComponentParameter(31, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => _model.RequireAuthenticated = value));
        builder.CloseComponent();
    }

    private void BuildRejectBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "pb-1");
        builder.OpenComponent<RadioEnum<RejectMessagesType>>(39);
        builder.AddComponentParameter(40, "Inline", false);
        builder.AddComponentParameter(41, "SelectedItem", _model.RejectMessagesType);
        builder.AddComponentParameter(42, "SelectedItemChanged",
            EventCallback.Factory.Create<RejectMessagesType>(this, value => _model.RejectMessagesType = value));
        builder.CloseComponent();
        builder.CloseElement();

        // The rejected-sender picker shows only for the Sender choice. Unlike the accept picker,
        // its options include distribution lists.
        if (_model.RejectMessagesType == RejectMessagesType.Sender)
        {
            builder.OpenComponent<AccountsList>(43);
            builder.AddComponentParameter(44, "Options", _rejectAccountsOptions);
            builder.AddComponentParameter(45, "HideIfGridEmpty", true);
            builder.AddComponentParameter(46, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(47, "Accounts", _rejectAccounts);
            builder.AddComponentParameter(48, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _rejectAccounts = value));
            builder.CloseComponent();
        }
    }
}
