/*
 * Edits who may send to an Exchange Online dynamic distribution list: either all senders or
 * authenticated inside senders, plus lists of accepted and rejected accounts. InitializeAsync
 * loads the model and copies its values into page-local fields. The render tree places three
 * collapsible panels inside the shared EditDistributionList editor, and the pickers write only to
 * those fields. On submit the editor first calls PopulateModel, which copies the fields back into
 * the model, and then SubmitAsync, which sends the model to the controller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// DeliveryManagement.razor.cs.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/dynamic-distribution-list/delivery")]
public class DeliveryManagement : EditBase
{
    /// <summary>
    /// Picker flags shared by both account lists. Contacts, Mailboxes and DistributionLists are
    /// set, and the security group and public folder flags are cleared. The same instance is passed
    /// to both EOAccountList components.
    /// </summary>
    private readonly EOAccountOptions _options = new()
    {
        Contacts = true,
        Mailboxes = true,
        DistributionLists = true,
        SecurityGroups = false,
        DefaultSecurityGroups = false,
        PublicFolders = false
    };

    /// <summary>
    /// Loaded model. It stays null when no id query parameter is supplied, and the shared editor
    /// then renders only its spinner.
    /// </summary>
    private ExchangeOnlineDeliveryManagementUi? _model;
    /// <summary>
    /// Radio selection, kept apart from the model until PopulateModel maps it back to
    /// RequireSenderAuthenticationEnabled.
    /// </summary>
    private DeliveryManagementSenders _selectedType;
    /// <summary>
    /// Working copies edited by the pickers. Each stays null when the loaded model had no list, and
    /// each is turned into an array on submit.
    /// </summary>
    private List<EOAccount>? _acceptAccounts;
    private List<EOAccount>? _rejectAccounts;

    /// <inheritdoc />
    protected override async Task InitializeAsync()
    {
        // Manage Delivery
        if (Identity != null)
        {
            _model = await Controller.GetDeliveryManagement(OrgItemId, Identity);
            // True maps to Inside and false maps to All. PopulateModel applies the reverse
            // mapping, so an unchanged selection gives back the same flag.
            _selectedType = _model.RequireSenderAuthenticationEnabled
                ? DeliveryManagementSenders.Inside
                : DeliveryManagementSenders.All;

            if (_model.AcceptAccounts != null)
            {
                // ToList makes a new list, so picker edits leave the model array untouched until
                // PopulateModel replaces it.
                _acceptAccounts = _model.AcceptAccounts.ToList();
            }

            if (_model.RejectAccounts != null)
            {
                _rejectAccounts = _model.RejectAccounts.ToList();
            }
        }
    }

    /// <summary>
    /// Runs from the editor's submit handler before validation and before SubmitAsync, so both see
    /// the current selections. Any selection other than Inside gives false. A list that was never
    /// loaded is sent as an empty array rather than null; for example, AcceptAccounts was null on
    /// load and left untouched.
    /// </summary>
    private void PopulateModel()
    {
        _model!.RequireSenderAuthenticationEnabled = _selectedType == DeliveryManagementSenders.Inside;
        _model.AcceptAccounts = _acceptAccounts?.ToArray() ?? [];
        _model.RejectAccounts = _rejectAccounts?.ToArray() ?? [];
    }

    /// <summary>
    /// Passes the update call to BackgroundActions with three localized texts for start, success
    /// and error. An exception that escapes RunActionAsync is shown as a toast and is not passed on
    /// to the form.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            await BackgroundActions
                .RunActionAsync(
                    async () =>
                    {
                        // update
                        await Controller.UpdateDeliveryManagement(OrgItemId, _model!);
                    },
                    LocalizationHelper.Localize<DeliveryManagement>(this, "Init.Management"),
                    LocalizationHelper.Localize<DeliveryManagement>(this, "Success.Management"),
                    LocalizationHelper.Localize<DeliveryManagement>(this, "Error.Management"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Everything renders inside the shared editor, which supplies the tabs, form and buttons
        // and shows a spinner while _model is null. The two callbacks place this page's populate
        // and submit steps in the editor's submit order.
        builder.OpenComponent<EditDistributionList<ExchangeOnlineDeliveryManagementUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Identity", Identity);
        builder.AddComponentParameter(4, "CurrentTab", EditTabs.DeliveryManagement);
        builder.AddComponentParameter(5, "Model", _model);
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            // senders
            content.OpenComponent<CollapsedPanel>(9);
            content.AddAttribute(10, "Header", (RenderFragment)(header =>
                header.AddContent(11, LocalizationHelper.Localize<DeliveryManagement>(this, "Header.Senders"))));
            content.AddAttribute(12, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<EditorWithLabel>(13);
                body.AddComponentParameter(14, "Label", LocalizationHelper.Localize<DeliveryManagement>(this, "Label.Senders"));
                body.AddAttribute(15, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<RadioEnum<DeliveryManagementSenders>>(16);
                    editor.AddComponentParameter(17, "Inline", false);
                    // SelectedItem and its changed callback form a manual two-way binding on
                    // _selectedType.
                    editor.AddComponentParameter(18, "SelectedItem", _selectedType);
                    editor.AddComponentParameter(19, "SelectedItemChanged",
                        EventCallback.Factory.Create<DeliveryManagementSenders>(this, value => _selectedType = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();
            }));
            content.CloseComponent();

            // accepted accounts
            content.OpenComponent<CollapsedPanel>(21);
            content.AddAttribute(22, "Header", (RenderFragment)(header =>
                header.AddContent(23, LocalizationHelper.Localize<DeliveryManagement>(this, "Header.Accept"))));
            content.AddAttribute(24, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<EditorWithLabelFor<EOAccount[]>>(25);
                // For refers to the model array, which PopulateModel refreshes before validation.
                // The picker below edits the separate _acceptAccounts list.
                body.AddComponentParameter(26, "For", (Expression<Func<EOAccount[]>>)(() => _model!.AcceptAccounts));
                body.AddAttribute(27, "ChildContent", (RenderFragment)(list =>
                {
                    // While IsLoading is true, a spinner takes the picker's place. The early
                    // return keeps the picker and the spinner from rendering together.
                    if (!IsLoading)
                    {
                        list.OpenComponent<EOAccountList>(28);
                        list.AddComponentParameter(29, "Options", _options);
                        list.AddComponentParameter(30, "OrgItemId", OrgItemId);
                        list.AddComponentParameter(31, "Accounts", _acceptAccounts);
                        list.AddComponentParameter(32, "AccountsChanged",
                            EventCallback.Factory.Create<List<EOAccount>>(this, value => _acceptAccounts = value));
                        list.CloseComponent();
                        return;
                    }

                    list.OpenComponent<Spinner>(33);
                    list.CloseComponent();
                }));
                body.CloseComponent();
            }));
            content.CloseComponent();

            // rejected accounts
            content.OpenComponent<CollapsedPanel>(35);
            content.AddAttribute(36, "Header", (RenderFragment)(header =>
                header.AddContent(37, LocalizationHelper.Localize<DeliveryManagement>(this, "Header.Reject"))));
            content.AddAttribute(38, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<EditorWithLabelFor<EOAccount[]>>(39);
                // Same pattern as the accepted accounts panel, bound to RejectAccounts and
                // _rejectAccounts, with its own sequence numbers.
                body.AddComponentParameter(40, "For", (Expression<Func<EOAccount[]>>)(() => _model!.RejectAccounts));
                body.AddAttribute(41, "ChildContent", (RenderFragment)(list =>
                {
                    if (!IsLoading)
                    {
                        list.OpenComponent<EOAccountList>(42);
                        list.AddComponentParameter(43, "Options", _options);
                        list.AddComponentParameter(44, "OrgItemId", OrgItemId);
                        list.AddComponentParameter(45, "Accounts", _rejectAccounts);
                        list.AddComponentParameter(46, "AccountsChanged",
                            EventCallback.Factory.Create<List<EOAccount>>(this, value => _rejectAccounts = value));
                        list.CloseComponent();
                        return;
                    }

                    list.OpenComponent<Spinner>(47);
                    list.CloseComponent();
                }));
                body.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
