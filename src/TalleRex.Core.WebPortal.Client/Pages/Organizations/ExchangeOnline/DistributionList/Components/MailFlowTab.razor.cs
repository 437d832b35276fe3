/*
 * Shows and edits the mail-flow settings of one Exchange Online distribution list or mail-enabled
 * security group, chosen by query-string values. On initialization it loads the mail-flow model
 * and the group's display name through the distribution-lists controller, and any failure is shown
 * as an error toast. The render tree places a tab strip and an edit form inside a page container.
 * The form hosts an EOMailFlow editor and a submit-buttons panel, and both are captured by
 * reference. On a valid submit the editor's ApplyChange runs before the shared Model is sent back,
 * and save-and-exit then navigates to the URL built from AccessControl.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components
{

    /// <summary>
    /// Both routes resolve to this component, so the current URI path decides which controls
    /// PageControl and AccessControl return.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/distribution-lists/mail-flow")]
    [Route("/organizations/exchange-online/mail-enabled-security-groups/mail-flow")]
    public class MailFlowTab : ComponentBase
    {

        #region Injections

        [Inject]
        IExchangeOnlineAccountController AccountController { get; set; } = default!;

        [Inject]
        IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; } = default!;

        [Inject]
        IJSRuntime JS { get; set; } = default!;

        [Inject]
        IconsService Icon { get; set; } = default!;

        [Inject]
        NavigationManager NavigationManager { get; set; } = default!;
        #endregion Injections

        #region Query Params

        /// <summary>
        /// Absent query values leave 0 for the ids and null for Name, and a null Name is passed to
        /// the controller calls as an empty string.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "name")]
        public string? Name { get; set; }

        #endregion Query Params

        /// <summary>
        /// The form, the EOMailFlow editor (through ModelChanged) and the save call all share this
        /// model. The loaded model replaces it as a whole.
        /// </summary>
        EOMailFlowUi Model { get; set; } = new();
        /// <summary>
        /// Stays empty if loading fails, and then the heading is not rendered.
        /// </summary>
        private string DisplayName = string.Empty;

        /// <summary>
        /// Drives the page container's spinner during a save only, because the initial load never
        /// sets it.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// Filled by a reference capture during rendering, so it is null until the form has
        /// rendered.
        /// </summary>
        private SubmitButtonsPanel? _buttonsPanel;
        private EOMailFlow? _mailFlowRef;

        private Control PageControl
        {
            get
            {
                // Substring match on the URI path: any route containing "distribution-lists"
                // selects the distribution-list control, everything else falls to security groups.
                if (new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists"))
                    return Control.SpaceExchangeServer_EoDlistMailflow;

                return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsMailflow;
            }
        }
        /// <summary>
        /// Uses the same path test as PageControl but returns the list-level control, which is used
        /// for the access check and for the save-and-exit URL.
        /// </summary>
        private Control AccessControl
        {
            get
            {
                if (new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists"))
                    return Control.SpaceExchangeServer_EoDlists;

                return Control.SpaceExchangeServer_EoMailEnabledSecurityGroups;
            }
        }
        /// <summary>
        /// The two calls run in sequence. If the first throws, the second is skipped, so Model
        /// stays a new empty instance and DisplayName stays empty. If only the second throws, Model
        /// already holds the loaded data.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            try
            {
                var model = await ExchangeOnlineDistributionListsController.GetDistributionGroupMailFlow(OrgItemId, Name ?? string.Empty);
                Model = model;

                var dListAccount = await ExchangeOnlineDistributionListsController.GetDistributionGroup(OrgItemId, Name ?? string.Empty);
                DisplayName = dListAccount.DisplayName ?? string.Empty;
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// ApplyChange is awaited before SetDistributionGroupMailFlow, so the editor's pending
        /// edits can reach Model before it is sent.
        /// </summary>
        private async System.Threading.Tasks.Task SaveSubmit()
        {
            _isLoading = true;
            if (_mailFlowRef is not null)
            {
                await _mailFlowRef.ApplyChange();

                try
                {
                    await ExchangeOnlineDistributionListsController.SetDistributionGroupMailFlow(OrgItemId, Name ?? string.Empty, Model);
                    await JsHelper.ToastSuccess(JS);

                    // Tells which button submitted the form. A plain Save keeps the user on this
                    // page after the success toast.
                    if (_buttonsPanel!.IsSaveAndExitSubmit)
                    {
                        var url = UrlInfo.BuildUrl(AccessControl, packageId: PackageId, orgItemId: OrgItemId);
                        NavigationManager.NavigateTo(url);
                    }

                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
                finally
                {
                    _isLoading = false;
                }
            }

        }

        /// <summary>
        /// The sequence numbers are constants tied to each call site, so the renderer can match
        /// frames between renders even when the conditional heading is skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", PageControl);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(3, "ContainerClass", "");
            builder.AddComponentParameter(4, "AccessControl", AccessControl);
            // Gives the page container View as the access level for the list-level AccessControl.
            builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                // The heading appears only after a non-empty display name has loaded, so it is
                // absent during loading and after a failure.
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    content.OpenElement(7, "h1");
                    content.AddAttribute(8, "class", "mb-3");
                    content.OpenElement(9, "strong");
                    content.AddContent(10, DisplayName);
                    content.CloseElement();
                    content.CloseElement();
                }

                content.OpenComponent<DListTabs>(11);
                content.AddComponentParameter(12, "ActiveTab", DistributionListViewTab.MailFlow);
                content.AddComponentParameter(13, "OrgItemId", OrgItemId);
                content.AddComponentParameter(14, "PackageId", PackageId);
                content.AddComponentParameter(15, "Name", Name);
                content.CloseComponent();

                content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(17);
                content.AddComponentParameter(18, "Model", (object)Model);
                // The edit form invokes SaveSubmit only after validation of Model passes.
                content.AddComponentParameter(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveSubmit));
                content.AddAttribute(20, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<EOMailFlow>(21);
                    form.AddComponentParameter(22, "Name", Name);
                    form.AddComponentParameter(23, "OrgItemId", OrgItemId);
                    form.AddComponentParameter(24, "Model", Model);
                    // Writes the editor's model back into this page's Model, so the object saved
                    // is the one the editor last reported.
                    form.AddComponentParameter(25, "ModelChanged", EventCallback.Factory.Create<EOMailFlowUi>(this, value => Model = value));
                    // Refreshes _mailFlowRef whenever the editor instance is created, which
                    // SaveSubmit needs to call ApplyChange.
                    form.AddComponentReferenceCapture(26, reference => _mailFlowRef = (EOMailFlow)reference);
                    form.CloseComponent();

                    form.OpenComponent<SubmitButtonsPanel>(28);
                    form.AddComponentParameter(29, "ShowSaveButton", true);
                    form.AddComponentParameter(30, "ShowSaveAndExitButton", true);
                    // SaveSubmit reads IsSaveAndExitSubmit from this captured panel after a
                    // successful save.
                    form.AddComponentReferenceCapture(31, reference => _buttonsPanel = (SubmitButtonsPanel)reference);
                    form.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
