using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    /// <summary>
    /// Shared base for mailbox tab pages: loads data once on init and reloads it after each action
    /// run through DoAction.
    /// </summary>
    public class EditMailboxBase : ComponentBase
    {
        #region Services
        [Inject] public IInnerJS<EditMailboxBase> Js { get; set; } = null!;
        [Inject] public IExchangeServerMailboxController MailboxController { get; set; } = null!;
        [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;
        #endregion

        #region Parameters
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int MailboxId { get; set; }
        #endregion

        #region Fields
        protected bool IsLoading { get; set; }
        #endregion

        protected EditMailboxBase()
        {
        }

        #region Component Lifecycle
        protected override async Task OnInitializedAsync()
        {
            // IsLoading is cleared even when loading fails, because the exception is caught and
            // shown as a toast instead of propagating.
            IsLoading = true;
            try
            {
                await InitializeAsync();
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
            IsLoading = false;
        }
        #endregion

        #region Methods
        protected virtual async Task InitializeAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Runs an action in the background with progress messages, then reloads data and
        /// re-renders. Any failure, including in the reload, ends up as a toast rather than an
        /// unhandled error.
        /// </summary>
        protected async Task DoAction(Func<Task> ruleAction, string initMessage, string successMessage)
        {
            try
            {
                // A null spinner is tolerated; the action still runs without one.
                var spinner = await Components.Helpers.JsHelper.ShowSpinner(Js);

                try
                {
                    // Execute main async action.
                    await BackgroundActions.RunActionAsync(ruleAction, initMessage, successMessage);

                    // Re-init data.
                    await InitializeAsync();

                    // Refresh content.
                    StateHasChanged();
                }
                finally
                {
                    // Disposing in finally hides the spinner even if the action or reload throws.
                    if (spinner is not null)
                        await spinner.DisposeAsync();
                }
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }
        #endregion
    }

    /// <summary>
    /// Mailbox general-settings tab; read access to the mailboxes control is enough to see it.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailboxes/general")]
    [Authorize]
    public class General : EditMailboxBase
    {
        /// <summary>
        /// Nothing to load here; GeneralSettings fetches its own data from AccountId.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Build page URL
        /// </summary>
        /// <returns>page URL</returns>
        private string GetRedirectPage()
        {
            // After saving, the user returns to the mailbox list of the same package and
            // organization.
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, packageId: PackageId, orgItemId: OrgItemId);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Mailboxes);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            // Content is only rendered once the Authorize component grants access; perm is not
            // used here.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EditMailboxTabs>(4);
                content.AddComponentParameter(5, "CurrentTab", EditTabs.General);
                // Cast to nullable to match the parameter type EditMailboxTabs expects.
                content.AddComponentParameter(6, "MailboxId", (int?)MailboxId);
                content.AddComponentParameter(7, "PackageId", PackageId);
                content.AddComponentParameter(8, "OrgItemId", OrgItemId);
                content.CloseComponent();
                // Whitespace kept from the markup between the two components; it has no effect on
                // behaviour.
                content.AddMarkupContent(9, "\r\n    ");
                content.OpenComponent<GeneralSettings>(10);
                content.AddComponentParameter(11, "OrgItemId", OrgItemId);
                content.AddComponentParameter(12, "PackageId", PackageId);
                // The "accountId" query value is passed on as AccountId; here it is called
                // MailboxId.
                content.AddComponentParameter(13, "AccountId", MailboxId);
                content.AddComponentParameter(14, "UserId", UserId);
                content.AddComponentParameter(15, "RedirectUrlAfterSave", GetRedirectPage());
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
