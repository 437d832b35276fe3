/*
 * Renders a single searchable dropdown of hosted organizations and maps the choice to and from the
 * ORGANIZATION_ID task parameter. SetParametersAsync runs in a fixed order: the base class takes
 * the parameter array, the organization list is loaded, and only then is the stored id read and
 * the component re-rendered. The list starts with a localized entry whose value is an empty
 * string, followed by the organizations sorted by name. GetParameters writes the selected id back
 * as an invariant-culture string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    /// <summary>
    /// Configures a scheduled task that rolls up device telemetry for a specific hosted organization
    /// (or all hosted organizations when none is selected).
    /// </summary>
    public class DeviceTelemetryRollup : ScheduleTaskBase
    {
        #region Injections

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Parameter key used both when reading the stored organization id and when writing it back
        /// in GetParameters.
        /// </summary>
        private const string OrganizationId = "ORGANIZATION_ID";
        /// <summary>
        /// Localization key, not display text, for the first dropdown entry.
        /// </summary>
        private const string AllOrganizationsDropdownText = "AllOrganizationsDropdownText";

        /// <summary>
        /// Selected organization id; SetParametersAsync sets it to null when the stored id is zero
        /// or less.
        /// </summary>
        private int? _organizationId;
        /// <summary>
        /// Dropdown source filled by BindDropdownsItems; it keeps its previous value, which is null
        /// on first load, if loading fails.
        /// </summary>
        private Select2Item[] _organizations;

        #endregion

        #region Properties

        public override string TaskId
        {
            get { return "SCHEDULE_TASK_DEVICE_TELEMETRY_ROLLUP"; }
        }

        public override bool AllowSetParrametersForNewSchedule
        {
            get { return true; }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Sequence numbers 0 to 10 identify each frame for Blazor's diffing, so they must stay
        /// constant per call site; reordering frames needs renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<DeviceTelemetryRollup>(this, "OrganizationId"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<int?>>(3);
                content.AddComponentParameter(4, "Class", "styled-as-input");
                // The conversion runs on every render, from whatever _organizations holds at that
                // moment.
                content.AddComponentParameter(5, "Items", _organizations.ToDropdownSelectorItems<int?>());
                content.AddComponentParameter(6, "DefaultLabel", LocalizationHelper.Localize<DeviceTelemetryRollup>(this, "PlaceHolder.Organizations"));
                content.AddComponentParameter(7, "AllowClear", false);
                content.AddComponentParameter(8, "ShowSearch", true);
                content.AddComponentParameter(9, "SelectedValue", _organizationId);
                // The callback only stores the value; because it is created with this component as
                // receiver, Blazor re-renders the component after it runs.
                content.AddComponentParameter(10, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => { _organizationId = value; }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The list is loaded before the selection is applied, so the re-render below shows the
        /// stored organization among loaded items.
        /// </summary>
        public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
        {
            await base.SetParametersAsync(parameters);
            await BindDropdownsItems();

            // For example, a stored id of 42 stays 42, while 0 or a negative value becomes null.
            int id = SetIntegerParameter(OrganizationId);
            _organizationId = id > 0 ? id : null;

            // Forces a render with the freshly loaded list and selection.
            StateHasChanged();
        }

        /// <summary>
        /// Returns one parameter; a null selection yields a null value string through the
        /// null-conditional call.
        /// </summary>
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            return new[]
            {
                GetParameter(_organizationId?.ToString(CultureInfo.InvariantCulture), OrganizationId)
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the package id from the menu defaults, fetches the hosted organizations for it,
        /// sorts them by name, and builds the dropdown items with the localized entry first.
        /// </summary>
        private async Task BindDropdownsItems()
        {
            try
            {
                // A missing PackageId is passed on as 0.
                int packageId = (await Menu.Defaults.Value).PackageId ?? 0;
                var organizations = (await AzureDashboardController.GetAllHostedOrganizations(packageId, true))
                    .OrderBy(o => o.Name);

                // The first item has an empty Value, distinct from every numeric organization id.
                var organizationItems = new List<Select2Item>
                {
                    new Select2Item
                    {
                        Text = LocalizationHelper.Localize<DeviceTelemetryRollup>(this, AllOrganizationsDropdownText),
                        Value = string.Empty
                    }
                };
                // Values are invariant-culture strings so they match the format GetParameters
                // writes.
                organizationItems.AddRange(organizations.Select(item => new Select2Item
                {
                    Text = item.Name,
                    Value = item.OrgItemId.ToString(CultureInfo.InvariantCulture)
                }));
                _organizations = organizationItems.ToArray();
            }
            catch (Exception ex)
            {
                // Any failure is shown as a toast and not rethrown, so SetParametersAsync still
                // goes on to read the stored id.
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        #endregion
    }
}
