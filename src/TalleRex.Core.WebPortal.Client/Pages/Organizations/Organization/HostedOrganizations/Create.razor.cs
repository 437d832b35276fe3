/*
 * Blazor page that creates a hosted organization inside a package, with the package taken from the
 * query string. On initialization it loads the one-org-per-space policy flag, the package's
 * domains and the service levels, turns them into dropdown items, and preselects the default
 * service level. The dropdown handlers write the selection into the model and notify the edit
 * context so validation refreshes. Submitting calls the create endpoint, shows a localized success
 * toast and navigates to the new organization's home using the returned id. Errors are shown as a
 * toast instead.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.HostedOrganizations
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/organizations/organization/hosted-organizations/create")]
    public partial class Create
    {
        #region Private Members

        /// <summary>
        /// Form model; it already exists before LoadAsync runs, so a default service level can be
        /// written into it.
        /// </summary>
        private OrganizationCreateUi Model = new OrganizationCreateUi();
        /// <summary>
        /// Each domain string serves as both the value and the display text of its item; the list
        /// stays empty until loading succeeds.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<string>> _domains = [];
        private IReadOnlyList<DropdownSelectorItem<int?>> _organizationServiceLevels = [];
        private Components.FormControls.EditForm.EditForm _form;
        private bool _isLoaded;
        private bool _loadFailed;
        private bool _isCreating;
        /// <summary>
        /// True only when the package returned at least one domain.
        /// </summary>
        private bool _creatingEnabled;
        private bool _oneOrgPolicyActive;

        #endregion

        #region Properties

        /// <summary>
        /// Filled from the "userId" query parameter and stays 0 when absent; it is only passed on
        /// into navigation URLs.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Filled from the "packageId" query parameter; it scopes every hosted-organization call
        /// and both navigation URLs.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        #endregion

        #region Dependency Injection

        [Inject]
        private IJSRuntime JS { get; set; } = null!;
        [Inject]
        private IconsService Icons { get; set; } = null!;
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; } = null!;
        [Inject]
        private IHostedOrganizationsController HostedOrgsProxy { get; set; } = null!;

        #endregion

        #region Events & Overrides

        protected override async Task OnInitializedAsync()
        {
            await LoadAsync();
            await base.OnInitializedAsync();
        }

        #endregion

        #region Methods

        private async Task LoadAsync()
        {
            // Flags are reset and a render is requested so the markup can show the loading state
            // before the awaited calls finish.
            _isLoaded = false;
            _loadFailed = false;
            StateHasChanged();

            // The calls run one after another; if any throws, _isLoaded stays false, _loadFailed
            // is set, and fields assigned before the failure keep their new values.
            try
            {
                _oneOrgPolicyActive = await HostedOrgsProxy.IsOneOrgPerSpacePolicyActive(PackageId);

                var domains = await HostedOrgsProxy.GetDomains(PackageId);
                _creatingEnabled = domains.Any();
                _domains = domains
                    .Select(x => new DropdownSelectorItem<string>(x, x))
                    .ToArray();

                var serviceLevels = await OrganizationServiceLevelsController.GetOrganizationServiceLevels();
                _organizationServiceLevels = serviceLevels
                    .Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name))
                    .ToArray();

                // Only fills the level when the model has none, using the first level flagged
                // IsDefault; if no level is flagged, it stays null.
                Model.OrganizationServiceLevelId ??= serviceLevels.FirstOrDefault(x => x.IsDefault)?.Id;

                _isLoaded = true;
            }
            catch (Exception)
            {
                _loadFailed = true;
            }
        }

        /// <summary>
        /// Returns null for null or "", otherwise the value unchanged.
        /// </summary>
        private static string? NullIfEmpty(string? value) =>
            string.IsNullOrEmpty(value) ? null : value;

        /// <summary>
        /// Adds the "invalid" class whenever the edit context holds validation messages for the
        /// given field, so the dropdown looks like an invalid input.
        /// </summary>
        private static string DropdownClass(EditContext editContext, System.Linq.Expressions.Expression<Func<object?>> field)
        {
            return editContext.GetValidationMessages(field).Any()
                ? "styled-as-input invalid"
                : "styled-as-input";
        }

        private void OnDomainChanged(EditContext editContext, string? value)
        {
            // A cleared selection is stored as an empty string, not null.
            Model.DomainName = value ?? string.Empty;
            // Notifying the field makes validation re-run for it, which updates its messages and
            // therefore DropdownClass.
            editContext.NotifyFieldChanged(editContext.Field(nameof(OrganizationCreateUi.DomainName)));
        }

        private void OnServiceLevelChanged(EditContext editContext, int? value)
        {
            Model.OrganizationServiceLevelId = value;
            editContext.NotifyFieldChanged(editContext.Field(nameof(OrganizationCreateUi.OrganizationServiceLevelId)));
        }

        private async Task OnValidSubmit()
        {
            _isCreating = true;

            try
            {
                // The returned id becomes orgItemId in the home URL below.
                var orgId = await HostedOrgsProxy.CreateOrganization(PackageId, Model);

                await Components.Helpers.JsHelper.ToastSuccess(
                    JS,
                    LocalizationHelper.LocalizeFormat<Create>(this, "Success_Added", Model.Name));

                NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_OrganizationHome,
                    userId: UserId,
                    packageId: PackageId,
                    orgItemId: orgId));
            }
            catch (Exception e)
            {
                // On failure the page stays open with the entered values intact.
                await Helpers.ErrorHelper.ToastError(JS, e);
            }
            finally
            {
                // Runs after both success and failure, so the creating state is always cleared.
                _isCreating = false;
            }
        }

        private void BackToList()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_Organizations,
                userId: UserId,
                packageId: PackageId));
        }

        #endregion
    }
}
