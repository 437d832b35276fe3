/*
 * Edits which groups a distribution list belongs to. InitializeAsync fetches a
 * DistributionListMemberOfUi, turns on security groups in the picker options only when the model
 * enables them, and copies the model's groups into an editable list. The page renders an Edit form
 * with one collapsible panel that holds the group picker. PopulateModel copies the picked list
 * back into the model, and SubmitAsync sends the model, with the package id, to the update call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/memberOf")]
public class MemberOf : EditDistributionListBase
{
    private DistributionListMemberOfUi _model;
    /// <summary>
    /// Options start with distribution lists only. InitializeAsync later changes the SecurityGroups
    /// flag on this same object, because readonly fixes the reference, not its contents.
    /// </summary>
    private readonly ExchangeAccountOptions _options = new ExchangeAccountOptions
    {   
        DistributionLists = true
    };
    
    /// <summary>
    /// Null until a loaded model has groups. AccountsChanged replaces the whole list.
    /// </summary>
    private List<ExchangeAccountUi> _selectedAccounts;

    protected override async Task InitializeAsync()
    {
        // Unlike the mail-flow tab, both the fetch and the update pass PackageId.
        _model = await DistributionListController.GetDistributionListMemberOf(DistributionListId, OrgItemId, PackageId);
        _options.SecurityGroups = _model.SecurityGroupsEnabled;
        if (_model.Groups != null)
        {
            _selectedAccounts = _model.Groups.ToList();   
        }
        
        // Requests a re-render so the changed options and list are used.
        StateHasChanged();
    }

    private void PopulateModel()
    {
        // With no list, the model's Groups stays as it was loaded rather than becoming empty.
        if (_selectedAccounts != null)
        {
            _model.Groups = _selectedAccounts.ToArray();   
        }
    }

    private async Task SubmitAsync()
    {
        try
        {
            // Exceptions that escape the background action are shown as a toast instead of
            // propagating.
            await BackgroundActions.RunActionAsync(
                async () => 
                {
                    await DistributionListController.UpdateDistributionListMemberOf(DistributionListId, OrgItemId, PackageId, _model);
                },
                LocalizationHelper.Localize<MemberOf>(this, "Init.MemberOf"),
                LocalizationHelper.Localize<MemberOf>(this, "Success.MemberOf"),
                LocalizationHelper.Localize<MemberOf>(this, "Error.MemberOf"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constant literals that the renderer uses to diff frames. Numbering
        // continues from 11 to 21 in the fragments below.
        builder.OpenComponent<Edit<DistributionListMemberOfUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "DistributionListId", DistributionListId);
        builder.AddComponentParameter(4, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddComponentParameter(5, "CurrentTab", EditTabs.MemberOf);
        builder.AddComponentParameter(6, "Model", _model);
        builder.AddComponentParameter(7, "IsLoading", IsLoading);
        builder.AddComponentParameter(8, "LoadFailed", LoadFailed);
        builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(10, "ChildContent", new RenderFragment(BuildContent));
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(11);
        builder.AddComponentParameter(12, "Header", new RenderFragment(header =>
        {
            header.AddContent(13, LocalizationHelper.Localize<MemberOf>(this, "Groups"));
        }));
        builder.AddComponentParameter(14, "Body", new RenderFragment(BuildBody));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // The loading state is checked inside the panel body, so the panel and its header still
        // render while the spinner shows.
        if (!IsLoading)
        {
            builder.OpenComponent<AccountsList>(15);
            builder.AddComponentParameter(16, "HideIfGridEmpty", true);
            builder.AddComponentParameter(17, "Options", _options);
            builder.AddComponentParameter(18, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(19, "Accounts", _selectedAccounts);
            builder.AddComponentParameter(20, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _selectedAccounts = value));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Spinner>(21);
            builder.CloseComponent();
        }
    }
}
