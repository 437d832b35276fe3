/*
 * Holds the page component's state: a loading flag, the general settings model, and the option
 * lists for its dropdowns. Each list starts as an empty collection rather than null, so reading it
 * before it is filled gives no options instead of failing.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

public partial class Index : ComponentBase
{
    /// <summary>
    /// Starts true, so the first render sees the loading state until something sets it to false.
    /// </summary>
    private bool _isLoading = true;

    private OrganizationGeneralSettingsUi Model = new();

    private IReadOnlyList<DropdownSelectorItem<int?>> _daysOfWeek = [];
    private IReadOnlyList<DropdownSelectorItem<string>> _azureResources = [];
    /// <summary>
    /// Unlike the other option lists, this is a mutable List, so entries can be added or removed in
    /// place.
    /// </summary>
    private List<DropdownSelectorItem<int?>> _destinationOrganizations = [];
    private IReadOnlyList<DropdownSelectorItem<bool?>> _addManagerAsMember = [];
    private IReadOnlyList<DropdownSelectorItem<int?>> _organizationServiceLevels = [];
    private IReadOnlyList<DropdownSelectorItem<ADSyncDirection>> _adSyncDirections = [];
    /// <summary>
    /// Fixed set of three account types; readonly only fixes the array reference, so its elements
    /// could still be reassigned.
    /// </summary>
    private readonly ExchangeAccountType[] _managerAccountTypes = [ExchangeAccountType.Azure, ExchangeAccountType.Google, ExchangeAccountType.User];
    private IReadOnlyList<DropdownSelectorItem<int?>> _managers = [];
    private IReadOnlyList<DropdownSelectorGroup<int>> _locationGroups = [];
    private IReadOnlyList<DropdownSelectorItem<CustomFieldType>> _customerFields = [];
}
