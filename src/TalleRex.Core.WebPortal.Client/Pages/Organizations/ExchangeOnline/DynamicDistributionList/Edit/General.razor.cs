/*
 * Renders and saves the General tab of a dynamic distribution group edit page. InitializeAsync
 * loads the group into _model when Identity is set, switches the manager selector to mailboxes
 * only and resolves the stored ManagedBy address into an account so the selector can show it.
 * BuildRenderTree wraps the fields in EditDistributionList, and each input writes straight into
 * _model. Before submit, the shell calls PopulateModel, which pulls values from the captured
 * MembersSection and RulesSection. SubmitAsync then copies the selected manager's address into
 * ManagedBy and sends the model through a background action.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// Form for editing the general tab of an Exchange Online Dynamic Distribution Group.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/dynamic-distribution-list/general")]
public class General : EditBase
{
    /// <summary>
    /// Accounts shown as chosen in the manager selector. The selector is rendered with Multiple set
    /// to false, and only the first entry is written back to ManagedBy.
    /// </summary>
    private EOAccount[] _selection = Array.Empty<EOAccount>();
    /// <summary>
    /// Stays null when Identity is null, because only InitializeAsync assigns it.
    /// </summary>
    private ExchangeOnlineDynamicDistributionGroupUi _model = null!;
    private RulesSection _rulesSection = null!;
    private MembersSection _membersSection = null!;
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the selector has
    /// rendered once.
    /// </summary>
    private EOAccountSelector? _selector;
    /// <summary>
    /// Starts as default options and is replaced in InitializeAsync. The same instance is passed
    /// both as the selector parameter and to Reload.
    /// </summary>
    private EOAccountOptions Options { get; set; } = new EOAccountOptions();

    /// <summary>
    /// Initializes the form data.
    /// </summary>
    /// <returns></returns>
    protected override async Task InitializeAsync()
    {
        if (Identity != null)
        {
            _model = await Controller.GetExchangeOnlineDynamicDistributionListByIdentity(OrgItemId, Identity);

            // For a manager, the selector offers mailboxes and leaves distribution lists off.
            Options = GetOptions(false, true);
            
            // On the first initialization the selector has not rendered, so the new Options reach
            // it as a parameter. Reload covers a selector that is already on screen.
            if (_selector != null)
            {
                await _selector.Reload(Options);
            }

            // When ManagedBy is blank, or GetAccount returns null, _selection keeps its previous
            // value, which is an empty array on first load.
            if (!string.IsNullOrWhiteSpace(_model.ManagedBy))
            {
                var account = await AccountController.GetAccount(OrgItemId, _model.ManagedBy);
                if (account != null)
                {
                    _selection = new[] { account };
                }
            }
        }

        // The base initialization runs only after the model and selection are in place.
        await base.InitializeAsync();
    }

    private EOAccountOptions GetOptions(bool distributionListsEnabled, bool mailboxesEnabled) => new()
    {
        DistributionLists = distributionListsEnabled,
        Mailboxes = mailboxesEnabled
    };

    /// <summary>
    /// Called through the shell's OnPopulateModel callback. It uses both section references, so it
    /// needs the sections to have rendered, which happens only while IsLoading is false.
    /// </summary>
    private void PopulateModel()
    {
        _model.IncludedRecipients = _membersSection.IncludedRecipientTypes;
        _rulesSection.PopulateModel();
    }

    private async Task SubmitAsync()
    {
        try
        {
            // An empty selection leaves the ManagedBy value loaded from the server unchanged
            // instead of clearing it.
            if (_selection.Any())
            {
                _model.ManagedBy = _selection.FirstOrDefault()?.PrimaryEmailAddress;
            }
            // Progress, success and error messages come from localized keys. Any exception that
            // escapes the background action is shown as a toast.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.UpdateDynamicDistributionGroup(OrgItemId, _model);
            },
                initMessage: LocalizationHelper.Localize<General>(this, "Init.General"),
                successMessage: LocalizationHelper.Localize<General>(this, "Success.General"),
                errorMessagePrefix: LocalizationHelper.Localize<General>(this, "Error.General"));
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
        // The parameter names passed here must match EditDistributionList's parameters, because
        // they are given as strings.
        builder.OpenComponent<EditDistributionList<ExchangeOnlineDynamicDistributionGroupUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Identity", Identity);
        builder.AddComponentParameter(5, "CurrentTab", EditTabs.General);
        builder.AddComponentParameter(6, "Model", _model);
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(8, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
        {
            // While loading, only a spinner is rendered, so the selector and section references
            // are not captured on that pass.
            if (IsLoading)
            {
                content.OpenComponent<Spinner>(10);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<EditorWithLabelFor<string>>(11);
            // The For expression points the label wrapper at the DisplayName property of _model.
            content.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => _model.DisplayName));
            content.AddComponentParameter(13, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TrailingIconWrapper>(14);
                editor.AddComponentParameter(15, "IconClass", "fas fa-user");
                editor.AddComponentParameter(16, "ChildContent", (RenderFragment)(wrapper =>
                {
                    wrapper.OpenComponent<TextInput<string>>(17);
                    wrapper.AddComponentParameter(18, "Value", _model.DisplayName);
                    wrapper.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.DisplayName = value));
                    wrapper.CloseComponent();
                }));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabelFor<string>>(21);
            content.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => _model.Alias));
            content.AddComponentParameter(23, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(24);
                editor.AddComponentParameter(25, "Value", _model.Alias);
                editor.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Alias = value));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabelFor<string>>(28);
            content.AddComponentParameter(29, "For", (Expression<Func<string>>)(() => _model.Notes));
            content.AddComponentParameter(30, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(31);
                editor.AddComponentParameter(32, "Value", _model.Notes);
                editor.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Notes = value));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabelFor<string>>(35);
            content.AddComponentParameter(36, "For", (Expression<Func<string>>)(() => _model.ManagedBy));
            content.AddComponentParameter(37, "Class", "mt-3");
            content.AddComponentParameter(38, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<EOAccountSelector>(39);
                editor.AddComponentParameter(40, "OrgItemId", OrgItemId);
                editor.AddComponentParameter(41, "Options", Options);
                editor.AddComponentParameter(42, "Multiple", false);
                editor.AddComponentParameter(43, "Class", "mb-3");
                editor.AddComponentParameter(44, "SelectedAccounts", _selection);
                // Each change replaces the whole selection array, and that array is rendered back
                // as SelectedAccounts.
                editor.AddComponentParameter(45, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, value => _selection = value));
                editor.AddComponentReferenceCapture(46, value => _selector = (EOAccountSelector)value);
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<CheckBoxFor<bool>>(48);
            content.AddComponentParameter(49, "For", (Expression<Func<bool>>)(() => _model.HiddenFromAddressListsEnabled));
            content.AddComponentParameter(50, "Value", _model.HiddenFromAddressListsEnabled);
            content.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HiddenFromAddressListsEnabled = value));
            content.CloseComponent();

            content.OpenComponent<MembersSection>(53);
            // The section gets the loaded recipient types as input, and PopulateModel later reads
            // the edited value back from its IncludedRecipientTypes.
            content.AddComponentParameter(54, "IncludedRecipients", _model.IncludedRecipients);
            content.AddComponentReferenceCapture(55, value => _membersSection = (MembersSection)value);
            content.CloseComponent();

            content.OpenComponent<RulesSection>(57);
            // RulesSection receives the model itself, and its PopulateModel call writes the rules
            // into that same object.
            content.AddComponentParameter(58, "Model", _model);
            content.AddComponentReferenceCapture(59, value => _rulesSection = (RulesSection)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
