/*
 * Backs the general tab of the security group editor. Initialization starts loading organization
 * locations and statistics in parallel and tries to set up the O365 settings. It then copies the
 * model's member accounts into a local selection and lets the account picker offer guest users for
 * O365 groups. The selection reaches the model only through PopulateModel, so that must run before
 * SubmitAsync for member changes to be saved. SubmitAsync sends the model through a background
 * action and reports success as a boolean.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Tabs;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Tabs
{
    public partial class General : EditSecurityGroupBase
    {
        [Inject] private IconsService Icons { get; set; }

        private List<ExchangeAccountUi> _selectedAccounts = new();

        /// <summary>
        /// Chooses which account kinds the member picker offers; InitializeAsync adds GuestUsers
        /// only for O365 groups.
        /// </summary>
        private readonly ExchangeAccountOptions _accountsOptions = new()
        {
            Users = true,
            SecurityGroups = true,
            Mailboxes = true,
            Equipments = true,
            Rooms = true,
            DistributionLists = true,
            SharedMailboxs = true
        };

        /// <summary>
        /// Key of the synthetic all-locations dropdown entry; LoadLocations drops real locations
        /// with this id so the key stays unique.
        /// </summary>
        private const int AllLocationsId = -1;

        private SecurityGroupAzureUi _azureUi;

        private OrganizationStatisticsUi _organizationStatistics;
        private bool _statisticsFailed;

        private DropdownSelectorItem<int>[] _locationItems;

        protected override async Task InitializeAsync()
        {
            // Parellel loading of additional data
            var locationsTask = LoadLocations();
            // The statistics task is not awaited here; LoadStatistics calls StateHasChanged itself
            // when it finishes.
            var statsTask = LoadStatistics();

            try
            {
                // Initialize O365 and MOS
                _azureUi = await Controller.InitializeO365(OrgItemId, PackageId);
            }
            catch (Exception)
            {
                // A failed O365 setup leaves the Azure data null so the rest of the tab still
                // loads.
                _azureUi = null;
            }

            // Select single selected accounts
            _selectedAccounts = Model?.MembersAccounts?.ToList() ?? new List<ExchangeAccountUi>();

            // Other Azure O365 config
            if (Model?.IsO365Group ?? false)
            {
                _accountsOptions.GuestUsers = true;
            }

            // Awaited so the location dropdown items exist before initialization completes.
            await locationsTask;
        }

        private async Task LoadLocations()
        {
            OrganizationLocationUi[] locations;

            try
            {
                locations = await SharedController.GetOrganizationLocationsFromDb(OrgItemId) ?? Array.Empty<OrganizationLocationUi>();
            }
            catch (Exception)
            {
                locations = Array.Empty<OrganizationLocationUi>();
            }

            // For example, locations 3 "B" and 1 with no name give the items -1 (localized
            // all-locations), 1 "1" and 3 "B".
            _locationItems = locations
                .Where(x => x.Id != AllLocationsId)
                .Select(x => new DropdownSelectorItem<int>(x.Id, x.LocationName ?? x.Id.ToString(CultureInfo.InvariantCulture)))
                .Append(new DropdownSelectorItem<int>(AllLocationsId, LocalizationHelper.Localize<General>(this, "AllLocations")))
                .OrderBy(x => x.Key)
                .ToArray();
        }

        private async Task LoadStatistics()
        {
            // Reset first so a reload shows neither stale figures nor an old failure.
            _statisticsFailed = false;
            _organizationStatistics = null;

            try
            {
                _organizationStatistics = await SharedController.GetOrganizationStatisticsByOrganization(OrgItemId);
            }
            catch (Exception)
            {
                _statisticsFailed = true;
            }

            StateHasChanged();
        }

        private async Task<bool> SubmitAsync()
        {
            if (Model == null)
                return false;

            try
            {
                // Any exception that escapes the background action makes the method return false.
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        await Controller.UpdateSecurityGroupGeneralSettings(OrgItemId, SecurityGroupId, Model);

                        if (!Model.IsO365Group)
                        {
                            // After a successful update of a group that is not O365, the not-found
                            // flag is cleared.
                            Model.O365GroupNotFound = false;
                        }
                    },
                    LocalizationHelper.Localize<General>(this, "Init.General"),
                    LocalizationHelper.Localize<General>(this, "Success.General"),
                    LocalizationHelper.Localize<General>(this, "Error.General"));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void PopulateModel()
        {
            if (Model != null)
            {
                // Copies the selection so later picker edits do not change the array held by the
                // model.
                Model.MembersAccounts = _selectedAccounts.ToArray();
            }
        }
    }
}
