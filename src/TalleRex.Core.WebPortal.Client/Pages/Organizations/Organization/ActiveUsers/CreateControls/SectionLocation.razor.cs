/*
 * Offers the organization's locations in a dropdown and keeps the creation model's location in
 * sync with the page. A pick from the user saves the id to the model, fetches that location's
 * details, passes them to the page and raises OnChanged. When the page reports a chosen
 * organization user, ApplyOrganizationUser adopts that user's location and manager requirement.
 * The subscription made at start is removed in Dispose.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public partial class SectionLocation : ComponentBase, IDisposable
    {
        /// <summary>
        /// Dropdown items keyed by location id; stays empty when nothing is returned.
        /// </summary>
        private DropdownSelectorItem<int>[] _locationItems = Array.Empty<DropdownSelectorItem<int>>();

        [Inject] protected ILocationsController Controller { get; set; }
        [Inject] protected IOrganizationSharedController OrganizationSharedController { get; set; }
        [Inject] protected IJSRuntime Js { get; set; }

        [Parameter] public OrgUserCreationModel Model { get; set; }
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public EventCallback OnChanged { get; set; }
        [Parameter] public bool Disabled { get; set; }

        [CascadingParameter(Name = "Page")] protected TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.Create Page { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (Page is not null)
            {
                // Subscribes only when the page cascades itself; Dispose applies the same check.
                Page.OnOrganizationUserChanged += ApplyOrganizationUser;
            }

            await LoadLocations();

            await base.OnInitializedAsync();
        }

        public async Task OnLocationChanged(int selectedLocationId)
        {
            // Re-picking the current location returns early, which skips the spinner, the fetch
            // and the notifications.
            if (selectedLocationId == Model.Location)
            {
                return;
            }

            // The spinner stays visible until the method exits, including an early exit caused by
            // an exception.
            await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);

            // The model is updated before the fetch, so it already holds the new id if the fetch
            // fails.
            Model.Location = selectedLocationId;

            OrganizationLocationUi location = await Controller.GetOrganizationLocation(OrgItemId, selectedLocationId);

            await Page.NotifyLocationChanged(location, true);

            if (OnChanged.HasDelegate)
            {
                await OnChanged.InvokeAsync();
            }
        }

        private async Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
        {
            // A user without a location leaves the model and the dropdown unchanged.
            if (user.OrganizationLocationId.HasValue)
            {
                OrganizationLocationUi location = await Controller.GetOrganizationLocation(OrgItemId, user.OrganizationLocationId.Value);
                // The manager requirement is the inverse of the location's exclusion flag.
                Model.CreationOptions.RequireManager = !location.ExcludeFromManagerRequirement;
                Model.Location = user.OrganizationLocationId.Value;

                // Only a user with AccountId 0 that did not come from remote AD passes its
                // location on to the page, with false as the second argument instead of true.
                if (user.AccountId == 0 && !fromRemoteAd)
                {
                    await Page.NotifyLocationChanged(location, false);
                }

                // Needed because this handler runs from a page event rather than from this
                // component's own UI.
                StateHasChanged();
            }
        }

        public void Dispose()
        {
            if (Page is not null)
            {
                Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
            }
        }

        /// <summary>
        /// A null result becomes an empty item list, and a location with no name is shown under the
        /// localized default label.
        /// </summary>
        private async Task LoadLocations() =>
            _locationItems = (await OrganizationSharedController.GetOrganizationLocationsFromDb(OrgItemId))?.Select(x =>
                new DropdownSelectorItem<int>(x.Id, x.LocationName ?? LocalizationHelper.Localize<SectionLocation>(this, "Label.Default"))).ToArray()
                ?? Array.Empty<DropdownSelectorItem<int>>();
    }
}
