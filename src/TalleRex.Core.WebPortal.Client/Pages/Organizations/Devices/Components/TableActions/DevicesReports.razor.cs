/*
 * Adds a device reports menu to an organization's devices page. A dropdown lists every report type
 * except Unknown. Choosing a type either opens an options dialog or starts a download straight
 * away. The dialog lets the user exclude device storage, group by location and filter to one
 * location; its OK button builds the Devices report from those settings. Each download shows a
 * spinner while it runs, names the file after the organization and the current UTC date, and saves
 * it through CommonJS. Errors are caught and shown as toasts, and a report that comes back empty
 * shows a warning instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions
{
    public class DevicesReports : ComponentBase
    {
        [Inject] public IJSRuntime Js { get; set; }
        [Inject] public CommonJS CommonJs { get; set; }
        [Inject] public IDevicesController DevicesController { get; set; }
        [Inject] public IOrganizationSharedController OrganizationSharedController { get; set; }
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public int PackageId { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the dialog is rendered;
        /// OnDeviceReportItemChanged opens it through this field.
        /// </summary>
        private ModalDialog _downloadReportSetupDialog;
        /// <summary>
        /// Built once per component instance. The item type is nullable so the menu can start with
        /// no selection and show its DefaultLabel.
        /// </summary>
        private readonly List<DropdownSelectorItem<DeviceReportType?>> _reportItems = Enum.GetValues<DeviceReportType>()
            .Where(x => x != DeviceReportType.Unknown)
            .Select(x => new DropdownSelectorItem<DeviceReportType?>(x, x.Localize()))
            .ToList();
        private bool _downloadReportExcludeDeviceStorage = true;
        /// <summary>
        /// -1 stands for all locations. LoadLocations keeps only positive ids, so the sentinel can
        /// never clash with a real location.
        /// </summary>
        private int _downloadReportSelectedLocation = -1;
        private bool _groupByLocation;
        private List<DropdownSelectorItem<int>> _locationItems = new();

        protected override async Task OnInitializedAsync()
        {
            // Locations load before the first render completes, so the dialog's location dropdown
            // has its items on first display.
            await LoadLocations();
            await base.OnInitializedAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The menu works as a list of actions rather than a form value: selecting an item runs
            // OnReportItemSelected.
            builder.OpenComponent<DropdownSelector<DeviceReportType?>>(0);
            builder.AddComponentParameter(1, "Items", (IReadOnlyList<DropdownSelectorItem<DeviceReportType?>>)_reportItems);
            // Null is passed as the selected value on every render; the component does not store
            // which report was picked.
            builder.AddComponentParameter(2, "SelectedValue", default(DeviceReportType?));
            builder.AddComponentParameter(3, "OnItemSelected", EventCallback.Factory.Create<DeviceReportType?>(this, OnReportItemSelected));
            builder.AddComponentParameter(4, "Class", "dropdown-selector-accent");
            builder.AddComponentParameter(5, "HideCheckmarks", true);
            builder.AddComponentParameter(6, "DefaultLabel", LocalizationHelper.Localize<DevicesReports>(this, "DownloadReport"));
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "dr-dialog");
            builder.OpenComponent<ModalDialog>(9);
            builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize<DevicesReports>(this, "DownloadReport"));
            builder.AddComponentParameter(11, "Width", "500px");
            builder.AddComponentParameter(12, "Centered", true);
            builder.AddComponentParameter(13, "OkButtonCaption", LocalizationHelper.Localize<DevicesReports>(this, "Download"));
            builder.AddComponentParameter(14, "OnOkButtonClick", EventCallback.Factory.Create(this, ModalDownloadClick));
            builder.AddComponentParameter(15, "ShowCloseButton", true);
            // The dialog body comes from BuildDialogContent as a separate fragment, so its
            // sequence numbers restart at 0 without clashing with this builder's.
            builder.AddAttribute(16, "ChildContent", new RenderFragment(BuildDialogContent));
            builder.AddComponentReferenceCapture(17, value => _downloadReportSetupDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "form");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "form-label");
            builder.AddContent(5, LocalizationHelper.Localize<DevicesReports>(this, "ExcludeDeviceStorage"));
            builder.CloseElement();
            builder.OpenComponent<CheckBox>(6);
            builder.AddComponentParameter(7, "Label", LocalizationHelper.Localize<DevicesReports>(this, "Yes"));
            builder.AddComponentParameter(8, "Checked", _downloadReportExcludeDeviceStorage);
            // The checkboxes write straight into the fields that ModalDownloadClick reads, so the
            // report uses whatever is checked at the moment OK is clicked.
            builder.AddComponentParameter(9, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _downloadReportExcludeDeviceStorage = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "form-group");
            builder.OpenElement(12, "label");
            builder.AddAttribute(13, "class", "form-label");
            builder.AddContent(14, LocalizationHelper.Localize<DevicesReports>(this, "GroupByLocation"));
            builder.CloseElement();
            builder.OpenComponent<CheckBox>(15);
            builder.AddComponentParameter(16, "Label", LocalizationHelper.Localize<DevicesReports>(this, "Yes"));
            builder.AddComponentParameter(17, "Checked", _groupByLocation);
            builder.AddComponentParameter(18, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _groupByLocation = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "form-group");
            builder.OpenElement(21, "label");
            builder.AddAttribute(22, "class", "form-label");
            builder.AddContent(23, LocalizationHelper.Localize<DevicesReports>(this, "DeviceLocation"));
            builder.CloseElement();
            builder.OpenComponent<DropdownSelector<int>>(24);
            builder.AddComponentParameter(25, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_locationItems);
            builder.AddComponentParameter(26, "SelectedValue", _downloadReportSelectedLocation);
            // The lambda turns the dropdown's int into the int? that OnLocationSelected expects.
            builder.AddComponentParameter(27, "OnItemSelected", EventCallback.Factory.Create<int>(this, v => OnLocationSelected(v)));
            builder.AddComponentParameter(28, "Class", "styled-as-input");
            builder.AddComponentParameter(29, "DefaultLabel", LocalizationHelper.Localize<DevicesReports>(this, "AllLocations"));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Rebuilds the location list from scratch. The first entry is always the all-locations
        /// sentinel, followed by the organization's locations.
        /// </summary>
        private async Task LoadLocations()
        {
            var locations = await OrganizationSharedController.GetOrganizationLocationsFromDb(OrgItemId);

            // A new list is assigned rather than the old one cleared, so the next render passes
            // the dropdown a fresh list reference.
            _locationItems = new List<DropdownSelectorItem<int>>
            {
                new(-1, LocalizationHelper.Localize<DevicesReports>(this, "AllLocations"))
            };

            // When the lookup returns null, the list holds only the all-locations entry.
            if (locations != null)
            {
                // Ids of zero or below are dropped. Null names become empty labels, which sort
                // ahead of every named location. For example, locations named "B", null and "A"
                // appear as "", "A", "B" after All.
                _locationItems.AddRange(locations
                    .Where(l => l.Id > 0)
                    .Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? ""))
                    .OrderBy(l => l.Label));
            }
        }

        private Task OnLocationSelected(int? value)
        {
            // A null value falls back to -1, which means all locations.
            _downloadReportSelectedLocation = value ?? -1;
            return Task.CompletedTask;
        }

        private async Task OnReportItemSelected(DeviceReportType? deviceReportType)
        {
            await OnDeviceReportItemChanged(deviceReportType);
        }

        private async Task OnDeviceReportItemChanged(DeviceReportType? deviceReportType)
        {
            if (deviceReportType == null)
                return;

            // Only the Devices report goes through the options dialog; the other listed types
            // download at once. A type with no case here does nothing.
            switch (deviceReportType)
            {
                case DeviceReportType.DevicesReport:
                    await _downloadReportSetupDialog.OpenDialog();
                    break;
                case DeviceReportType.MissingUpdatesReport:
                    await MissingUpdatesReport();
                    break;
                case DeviceReportType.DeviceUnknownLocationsReport:
                    await DownloadUnknownLocationsReport();
                    break;
                case DeviceReportType.DevicesLocalUsersReport:
                    await DownloadDevicesLocalUsersReport();
                    break;
                case DeviceReportType.DevicesHardwareHashReport:
                    await ExportHardwareHash();
                    break;
            }
        }

        private async Task ModalDownloadClick()
        {
            try
            {
                // await using disposes the spinner when the try block exits, including when an
                // exception is thrown, so the spinner is gone before the error toast appears.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                var orgItem = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
                // The name uses the organization's OrganizationId, not OrgItemId, plus the UTC
                // calendar day. For OrganizationId 42 this gives DevicesReport_42_ followed by the
                // yyyy-MM-dd date and .xlsx.
                var fileName = $"DevicesReport_{orgItem.OrganizationId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";

                // Passes the current dialog settings, where location -1 selects all locations;
                // "Reports" and the file name go to the controller together with the ids.
                var file = await DevicesController.GenerateDevicesReportFile(OrgItemId, PackageId, "Reports", fileName, _downloadReportExcludeDeviceStorage, _downloadReportSelectedLocation, _groupByLocation);
                await DownloadReport(fileName, file);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        private async Task ExportHardwareHash()
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);

                var orgItem = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
                // This export is saved as .csv, while the other reports are .xlsx.
                var fileName = $"HardwareHash_{orgItem.OrganizationId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.csv";

                var file = await DevicesController.ExportHardwareHash(OrgItemId);

                // Unlike the other reports, this one skips DownloadReport, so a success toast
                // shows and the file is saved without the null check for missing data.
                await JsHelper.ToastSuccess(Js);
                await CommonJs.SaveAs(fileName, file);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        private async Task MissingUpdatesReport()
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                // GetOrgByItemId is used here only to get the OrganizationId for the file name.
                var orgItem = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
                var fileName = $"MissingUpdatesReport_{orgItem.OrganizationId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";

                var file = await DevicesController.GenerateMissingUpdatesReportFile(OrgItemId, PackageId, "Reports", fileName);
                await DownloadReport(fileName, file);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        private async Task DownloadUnknownLocationsReport()
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);

                var orgItem = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
                var fileName = $"DeviceUnknownLocationsReport_{orgItem.OrganizationId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";

                var file = await DevicesController.GenerateUnknownLocationsDevicesReportFile(OrgItemId, PackageId, "Reports", fileName);
                await DownloadReport(fileName, file);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        private async Task DownloadDevicesLocalUsersReport()
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // The file name uses OrgItemId directly, with no organization lookup.
                var fileName = $"DevicesLocalUsersReport_{OrgItemId}_{DateTime.UtcNow.Date:yyyy-MM-dd}.xlsx";
                var file = await DevicesController.GenerateDevicesLocalUsersReportExcel(OrgItemId);

                await DownloadReport(fileName, file);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        /// <summary>
        /// Shared end step for the xlsx reports. Null data means nothing was generated, so a
        /// localized warning is shown and no file is saved.
        /// </summary>
        private async Task DownloadReport(string fileName, byte[]? data, bool cleanFolder = true)
        {
            if (data == null)
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<DevicesReports>(this, "ReportNotAvailable"));
                return;
            }

            // The file is saved before the success toast, so a failed save stops the method before
            // that toast; any exception propagates to the calling method's catch.
            await CommonJs.SaveAs(fileName, data);
            await JsHelper.ToastSuccess(Js);
        }
    }
}
