/*
 * Loads a domain's SOA record, shows its fields as editors inside a collapsed panel, and lets
 * users with edit rights save it, save and leave, cancel, or repair the DNS zone. Initialization
 * first decides whether the action buttons are shown from UserAccessType, then fetches the record;
 * the fetched serial number becomes the lower bound passed to the serial input. Every editor
 * writes straight into the fetched _soaRecord object through its ValueChanged callback, and saving
 * sends that same object. Repair runs its refetch and the OnReloadRequested callback in a finally
 * block, so both also happen after a failed repair.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components
{
    public class SoaRecordsPanel : ComponentBase
    {
        #region Parameters
        /// <summary>
        /// Used only to build the home page URL that Cancel and Save and exit navigate to.
        /// </summary>
        [Parameter, EditorRequired]
        public int? UserId { get; set; }

        /// <summary>
        /// Used for the home page URL and dereferenced with .Value by the repair action; if it is
        /// null there, the resulting exception is caught and shown as an error toast.
        /// </summary>
        [Parameter, EditorRequired]
        public int? PackageId { get; set; }

        /// <summary>
        /// Must be set before initialization, because the fetch reads Domain.Id with a
        /// null-forgiving operator; Name is what the repair call sends.
        /// </summary>
        [Parameter, EditorRequired]
        public DomainUi? Domain { get; set; }

        /// <summary>
        /// Read once during initialization; a null value hides the action buttons.
        /// </summary>
        [Parameter, EditorRequired]
        public RoleAccessTypeUi? UserAccessType { get; set; }

        /// <summary>
        /// Invoked after a repair attempt so the parent DNS records panel
        /// can refresh the records it currently displays.
        /// </summary>
        [Parameter]
        public EventCallback OnReloadRequested { get; set; }
        #endregion

        #region Dependency Injection
        [Inject]
        protected IStringLocalizer<SoaRecordsPanel> Loc { get; set; }

        [Inject]
        protected IDomainDnsController DomainDnsController { get; set; }

        [Inject]
        protected IPackageController PackageController { get; set; }

        [Inject]
        protected IJSRuntime JS { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// The record being edited in place; null means the fetch failed or the controller returned
        /// no record, which selects the alert branch and disables both save buttons.
        /// </summary>
        private DnsSoaRecordUi? _soaRecord;
        /// <summary>
        /// True while a save or repair is running; it disables Cancel, Repair and both save buttons
        /// so no second action starts meanwhile.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Lets the alert tell a fetch that threw (danger style) apart from a fetch that returned
        /// null (warning style).
        /// </summary>
        private bool _loadFailed;
        private bool _saveButtonVisible;

        /// <summary>
        /// Starts true so the first render, which happens while the initial fetch is still awaited,
        /// shows the spinner instead of the "not available" alert.
        /// </summary>
        private bool _isFetching = true;
        /// <summary>
        /// Serial number as last fetched, passed as Min to the serial input; for example, if the
        /// fetch returns 1005 the input gets Min 1005. It is only raised by a later successful
        /// fetch, not by a save.
        /// </summary>
        private ulong _soaSerialNumberMin;
        /// <summary>
        /// Drives the spinner on the Repair button alone, while _isLoading disables all the
        /// buttons.
        /// </summary>
        private bool _isRepairDnsZoneLoading;
        #endregion

        #region Init component
        protected override async Task OnInitializedAsync()
        {
            // Visibility is set before the fetch and is not recomputed later, because
            // OnParametersSet is not overridden; a later change to UserAccessType does not alter
            // the buttons.
            CheckButtonsVisibility();
            await FetchSoaRecordsAsync();
        }
        #endregion

        #region Data loading
        private async Task FetchSoaRecordsAsync()
        {
            _isFetching = true;
            // Cleared at the start so a refetch after repair drops an earlier error state.
            _loadFailed = false;
            try
            {
                _soaRecord = await DomainDnsController.GetDnsSoaRecord(Domain!.Id);
                if (_soaRecord is not null)
                {
                    // A null result leaves the previous minimum as it was.
                    _soaSerialNumberMin = _soaRecord.SerialNumber;
                }
            }
            catch (Exception err)
            {
                // Clearing the record on failure keeps stale values from being shown or saved; the
                // save buttons are disabled while it is null.
                _soaRecord = null;
                _loadFailed = true;
                await ErrorHelper.ToastError(JS, err);
            }
            finally
            {
                _isFetching = false;
            }
        }
        #endregion

        #region Visibility checks 
        private void CheckButtonsVisibility()
        {
            if (UserAccessType is null)
            {
                _saveButtonVisible = false;
                return;
            }

            // HasFlag means any access value that includes the Edit bit shows the buttons,
            // whatever other bits are set.
            bool isAdmin = UserAccessType!.Value.HasFlag(RoleAccessTypeUi.Edit);
            _saveButtonVisible = isAdmin;
        }
        #endregion

        #region Actions

        /// <summary>
        /// SaveSoaRecordsAsync catches its own errors, so this navigates away only when the save
        /// worked.
        /// </summary>
        private async Task SaveSoaRecordsAndExitAsync()
        {
            if (await SaveSoaRecordsAsync())
            {
                GoToHomePage();
            }
        }

        private void GoToHomePage()
        {
            // UserId and PackageId are passed through as they are, nullable.
            var url = UrlInfo.BuildUrl(Control.Home_Index, UserId, PackageId);
            NavigationManager.NavigateTo(url);
        }

        private async Task RepairDnsZone()
        {
            try
            {
                _isLoading = true;
                _isRepairDnsZoneLoading = true;
                // When the name is null nothing is sent and no success toast appears, but the
                // finally block still refetches and raises the reload callback.
                if (Domain!.Name is not null)
                {
                    await DomainDnsController.RepairDnsZone(PackageId!.Value, Domain.Name, false);
                    await JsHelper.ToastSuccess(JS, Loc["RepairDnsSuccess"]);
                }
            }
            catch (Exception err)
            {
                await ErrorHelper.ToastError(JS, err);
            }
            finally
            {
                // The flags are cleared before the refetch; while the refetch runs, _isFetching
                // hides the whole button row anyway.
                _isLoading = false;
                _isRepairDnsZoneLoading = false;
                // The refetch replaces _soaRecord, so any unsaved edits in the editors are
                // discarded after a repair.
                await FetchSoaRecordsAsync();
                // The parent is notified only after this panel has reloaded its own record.
                await OnReloadRequested.InvokeAsync();
            }
        }

        /// <summary>
        /// Sends the whole edited record. A null record is ignored, and the save buttons are
        /// disabled in that state anyway. Returns whether the record was saved.
        /// </summary>
        private async Task<bool> SaveSoaRecordsAsync()
        {
            if (_soaRecord is null)
            {
                return false;
            }
            try
            {
                // Set inside the try so the finally always clears it, whether the controller call
                // returns or throws.
                _isLoading = true;
                await DomainDnsController.SetDnsSoaRecord(Domain!.Id, _soaRecord);
                await JsHelper.ToastSuccess(JS, Loc["SaveSoaRecordSuccess"]);
                return true;
            }
            catch (Exception err)
            {
                await ErrorHelper.ToastError(JS, err);
                return false;
            }
            finally
            {
                _isLoading = false;
            }
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are literal constants tied to source position so render diffing matches
        /// frames between renders. The body is a separate fragment, and its numbering continues
        /// from 7 to stay distinct from the header's.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            // The panel starts collapsed, so the fields are only visible after the user expands
            // it.
            builder.AddComponentParameter(1, "Collapsed", true);
            builder.AddComponentParameter(2, "ThinLayout", false);
            builder.AddComponentParameter(3, "BodyClass", "dr-section-body");
            builder.AddAttribute(4, "Header", (RenderFragment)(header => header.AddContent(5, Loc["PanelTitle"].Value)));
            builder.AddAttribute(6, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "dr-panel-body");

            // Exactly one of three states is rendered: spinner while fetching, editors when a
            // record exists, otherwise an alert.
            if (_isFetching)
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "role", "status");
                builder.AddAttribute(11, "aria-live", "polite");
                builder.OpenComponent<Spinner>(12);
                builder.AddComponentParameter(13, "CustomLabel", Loc["LoadingSoaRecord"].Value);
                builder.AddComponentParameter(14, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (_soaRecord is not null)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "dr-fields-grid");

                builder.OpenComponent<EditorWithLabel>(17);
                builder.AddComponentParameter(18, "Label", Loc["SerialNumberLabel"].Value);
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<NumberInput<ulong>>(20);
                    // The lower bound comes from the fetched serial, not from the value currently
                    // being edited.
                    content.AddComponentParameter(21, "Min", _soaSerialNumberMin);
                    content.AddComponentParameter(22, "Value", _soaRecord!.SerialNumber);
                    // The callback mutates the shared record directly; there is no copy to revert
                    // to, and Cancel simply navigates away.
                    content.AddComponentParameter(23, "ValueChanged",
                        EventCallback.Factory.Create<ulong>(this, value => _soaRecord!.SerialNumber = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(24, "\r\n                ");

                // Each helper call uses its base sequence through base + 5, so base numbers are
                // spaced 7 apart (25, 32, 39 and so on), with the gap number taken by the
                // whitespace markup; new editors must keep these ranges disjoint.
                AddTextEditor(builder, 25, "PrimaryNsServerLabel", _soaRecord.PrimaryNsServer,
                    value => _soaRecord!.PrimaryNsServer = value);
                builder.AddMarkupContent(31, "\r\n                ");

                AddTextEditor(builder, 32, "PrimaryPersonLabel", _soaRecord.PrimaryPerson,
                    value => _soaRecord!.PrimaryPerson = value);
                builder.AddMarkupContent(38, "\r\n                ");

                // Interval fields are passed to the input as a count of seconds.
                AddTimeIntervalEditor(builder, 39, "RefreshIntervalLabel", _soaRecord.RefreshInterval,
                    value => _soaRecord!.RefreshInterval = value);
                builder.AddMarkupContent(45, "\r\n                ");

                AddTimeIntervalEditor(builder, 46, "RetryIntervalLabel", _soaRecord.RetryInterval,
                    value => _soaRecord!.RetryInterval = value);
                builder.AddMarkupContent(52, "\r\n                ");

                AddTimeIntervalEditor(builder, 53, "ExpireLimitLabel", _soaRecord.ExpireLimit,
                    value => _soaRecord!.ExpireLimit = value);
                builder.AddMarkupContent(59, "\r\n                ");

                AddTimeIntervalEditor(builder, 60, "MinimumTtlLabel", _soaRecord.MinimumTimeToLive,
                    value => _soaRecord!.MinimumTimeToLive = value);
                builder.AddMarkupContent(66, "\r\n                ");

                AddTimeIntervalEditor(builder, 67, "TimeToLiveLabel", _soaRecord.TimeToLive,
                    value => _soaRecord!.TimeToLive = value);

                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<Alert>(73);
                // The same flag also selects the localized title and message keys below.
                builder.AddComponentParameter(74, "Style", _loadFailed ? AlertStyle.Danger : AlertStyle.Warning);
                builder.AddAttribute(75, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(76, "strong");
                    content.AddAttribute(77, "class", "d-block");
                    content.AddContent(78, Loc[_loadFailed ? "LoadFailedTitle" : "NotAvailableTitle"].Value);
                    content.CloseElement();
                    content.AddMarkupContent(79, "\r\n                ");
                    content.AddContent(80, Loc[_loadFailed ? "LoadFailedMessage" : "NotAvailableMessage"].Value);
                }));
                builder.CloseComponent();
            }

            // The row is hidden during any fetch. For edit users it still appears when the record
            // is null, so Cancel and Repair remain usable while both saves are disabled.
            if (_saveButtonVisible && !_isFetching)
            {
                builder.OpenElement(81, "div");
                builder.AddAttribute(82, "class", "dr-panel-actions");

                builder.OpenComponent<Button>(83);
                builder.AddComponentParameter(84, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(85, "Disabled", _isLoading);
                builder.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create(this, GoToHomePage));
                builder.AddAttribute(87, "ChildContent", (RenderFragment)(content => content.AddContent(88, Loc["CancelButton"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(89, "\r\n                ");

                builder.OpenComponent<Button>(90);
                builder.AddComponentParameter(91, "Style", ButtonStyle.Secondary);
                // Only the Repair button shows a loading state; the others are just disabled
                // through _isLoading.
                builder.AddComponentParameter(92, "IsLoading", _isRepairDnsZoneLoading);
                builder.AddComponentParameter(93, "Disabled", _isLoading);
                builder.AddComponentParameter(94, "IconClass", "brilalin-reset");
                builder.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create(this, RepairDnsZone));
                builder.AddAttribute(96, "ChildContent", (RenderFragment)(content => content.AddContent(97, Loc["RepairDnsZone"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(98, "\r\n                ");

                builder.OpenComponent<Button>(99);
                builder.AddComponentParameter(100, "Style", ButtonStyle.Primary);
                // The null check matches the guard in SaveSoaRecordsAsync, which returns false for
                // a null record.
                builder.AddComponentParameter(101, "Disabled", _isLoading || _soaRecord is null);
                builder.AddComponentParameter(102, "IconClass", "brilalin-check");
                builder.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create(this, SaveSoaRecordsAndExitAsync));
                builder.AddAttribute(104, "ChildContent", (RenderFragment)(content => content.AddContent(105, Loc["SaveAndExitButton"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(106, "\r\n                ");

                builder.OpenComponent<Button>(107);
                builder.AddComponentParameter(108, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(109, "Disabled", _isLoading || _soaRecord is null);
                builder.AddComponentParameter(110, "IconClass", "brilalin-check");
                // Plain Save stays on the page; its boolean result is not used here.
                builder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create(this, SaveSoaRecordsAsync));
                builder.AddAttribute(112, "ChildContent", (RenderFragment)(content => content.AddContent(113, Loc["SaveButton"].Value)));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The value is captured when the fragment is built, so the editor shows the field's value
        /// as of the last render, and setValue writes the edit back into the record.
        /// </summary>
        private void AddTextEditor(RenderTreeBuilder builder, int sequence, string labelKey, string value, Action<string> setValue)
        {
            builder.OpenComponent<EditorWithLabel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", Loc[labelKey].Value);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(sequence + 3);
                content.AddComponentParameter(sequence + 4, "Value", value);
                content.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Mirrors AddTextEditor with the same sequence layout, but binds a seconds value to a
        /// TimeIntervalInput instead of a text input.
        /// </summary>
        private void AddTimeIntervalEditor(RenderTreeBuilder builder, int sequence, string labelKey, ulong seconds, Action<ulong> setSeconds)
        {
            builder.OpenComponent<EditorWithLabel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", Loc[labelKey].Value);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TimeIntervalInput>(sequence + 3);
                content.AddComponentParameter(sequence + 4, "Seconds", seconds);
                content.AddComponentParameter(sequence + 5, "SecondsChanged", EventCallback.Factory.Create<ulong>(this, setSeconds));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        [Inject]
        private IconsService Icons { get; set; }
    }
}
