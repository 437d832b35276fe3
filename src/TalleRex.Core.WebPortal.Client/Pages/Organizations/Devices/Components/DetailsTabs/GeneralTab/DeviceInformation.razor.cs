/*
 * Code-behind for the general tab of a device details page, which turns the DeviceInfo parameter
 * into localized text, chip classes and icons on demand. On initialization it resolves the current
 * user id from the shared menu defaults and loads the device's location name once. Every parameter
 * update rebuilds a one-point location array for the location viewer. The chip helpers recompute
 * their results on each call and cache nothing. The WMI repository rebuild action asks for
 * confirmation through JS interop, calls the devices controller, and then shows a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public partial class DeviceInformation : ComponentBase
{
    [Inject]
    public IDevicesController DevicesController { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Parameter]
    public DeviceInfoUi DeviceInfo { get; set; }

    [Parameter]
    public AuthUser? User { get; set; }

    /// <summary>
    /// Both permission flags are false when User is null, and each checks only for Read access on
    /// its permission.
    /// </summary>
    private bool CanRecheckCloudUpdateStatus =>
        this.User is not null &&
        AuthHelper.HasPermission(this.User, PeerPerm.SpaceExchangeServerDevices, RoleAccessTypeUi.Read);

    private bool CanRebuildWmiRepository =>
        this.User is not null &&
        AuthHelper.HasPermission(this.User, PeerPerm.DevicesRebuildWmiRepository, RoleAccessTypeUi.Read);

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Rebuilt on every parameter update, so it always holds exactly one point, even when
    /// DeviceInfo is null.
    /// </summary>
    private LocationPoint[] _locationPoints;

    private string _locationName;
    /// <summary>
    /// Menu defaults win over the User parameter, and the field stays null when neither supplies an
    /// id.
    /// </summary>
    private int? _userId;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var getDefaults = await Menu.Defaults.Value;
        this._userId = getDefaults.UserId ?? this.User?.UserId;

        // The location name is fetched only here, so later DeviceInfo changes do not refresh it.
        _locationName = await GetLocationName();
    }

    /// <summary>
    /// Any band other than the three named ones, including undefined values, gets the critical
    /// class.
    /// </summary>
    private static string ScoreBandClass(DexBandUi band) => band switch
    {
        DexBandUi.Healthy => "dex-score-badge--healthy",
        DexBandUi.Caution => "dex-score-badge--caution",
        DexBandUi.Degraded => "dex-score-badge--degraded",
        _ => "dex-score-badge--critical",
    };

    private ModalDialog _unsignedDriversModal;

    private async Task RebuildWmiRepositoryAsync()
    {
        // The || short-circuits, so a null DeviceInfo returns at once without showing the
        // confirmation prompt, and a declined prompt also returns before any request is sent.
        if (DeviceInfo == null || !await JsHelper.Confirm(
                Js,
                LocalizationHelper.Localize<DeviceInformation>(this, "RebuildWmiRepositoryConfirm")))
        {
            return;
        }

        try
        {
            await DevicesController.RebuildWmiRepository(DeviceInfo.Id);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<DeviceInformation>(this, "RebuildWmiRepositorySent"));
        }
        catch (Exception ex)
        {
            // A failure from the controller call or from the success toast is shown as an error
            // toast and is not rethrown.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Null or None gives the AllGood text. Otherwise every set flag except None is localized and
    /// joined with commas, in the order Enum.GetValues returns the members. For example, with
    /// reasons 1 and 4 set, the result is "text1, text4". A combined member whose bits are all set
    /// is listed as well, because HasFlag matches it.
    /// </summary>
    private string BuildReasonsTooltip(DexReasonUi? reasons)
    {
        if (reasons is null or DexReasonUi.None)
        {
            return LocalizationHelper.Localize<DeviceInformation>(this, "AllGood");
        }

        var parts = Enum.GetValues<DexReasonUi>()
            .Where(r => r != DexReasonUi.None && reasons.Value.HasFlag(r))
            .Select(r => LocalizationHelper.Localize(r));

        return string.Join(", ", parts);
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        _locationPoints =
        [
            new LocationPoint
            {
                // With a null DeviceInfo, both Location and Title are null, but the point is still
                // created.
                Location = DeviceInfo?.Location,
                Items =
                [
                    new LocationPointItem
                    {
                        Title = DeviceInfo?.Name,
                    }
                ]
            }
        ];
    }

    private string GetAppVersionUi(string appName)
    {
        var version = GetAppVersion(appName);

        // A null or empty version, including the null returned when Applications is missing, shows
        // the NotInstalled text.
        if (string.IsNullOrEmpty(version))
        {
            return LocalizationHelper.Localize<DeviceInformation>(this, "NotInstalled");
        }

        return version;
    }

    private string GetAppVersion(string appName, string notContains = null)
    {
        // notContains is passed through to AppHelper unchanged, and GetAppVersionUi always leaves
        // it null.
        return DeviceInfo?.Applications is not null ?
            AppHelper.GetAppVersion(DeviceInfo.Applications, appName, notContains) :
            null;
    }

    private string GetSoftwareInstallationStatus()
    {
        // Success is matched as the whole value. The other flags are tested bit by bit and joined, so
        // with no matching bits the text is empty.
        if (DeviceInfo?.SoftwareInstallationStatus == (int)SoftwareInstallationStatusFlagUi.Success)
        {
            return LocalizationHelper.Localize(SoftwareInstallationStatusFlagUi.Success);
        }

        // A flag counts only when all of its bits are set in the integer. For example, a status of
        // 6 with flags 2 and 4 defined lists both names.
        return string.Join(
            ", ",
            Enum.GetValues(typeof(SoftwareInstallationStatusFlagUi))
                .Cast<SoftwareInstallationStatusFlagUi>()
                .Where(o => o != SoftwareInstallationStatusFlagUi.Success)
                .Where(o => DeviceInfo is not null && (DeviceInfo.SoftwareInstallationStatus & (int)o) == (int)o)
                .Select(o => LocalizationHelper.Localize(o))
            );
    }

    /// <summary>
    /// isOk takes precedence over isUnknown, and only a failed and not-unknown status gets the
    /// danger chip.
    /// </summary>
    private static (string Chip, string Icon) GetStatusChip(bool isOk, bool isUnknown = false) =>
        isOk
            ? ("success", "brilalin-rounded-mark")
            : isUnknown
                ? ("neutral", "brilalin-info-circle")
                : ("danger", "brilalin-circle-cross");

    private (string Chip, string Icon, string Text) GetAntivirusStatusChip()
    {
        var status = DeviceInfo?.Info?.SystemInfo?.Antivirus?.Status;

        if (string.IsNullOrEmpty(status))
        {
            return ("neutral", "brilalin-info-circle", LocalizationHelper.Localize<DeviceInformation>(this, "NoInfo"));
        }

        // Only "Ok", compared case-insensitively, is green. Any other non-empty status is red and
        // shown verbatim as the chip text.
        var (chip, icon) = GetStatusChip(
            string.Equals(status, "Ok", StringComparison.OrdinalIgnoreCase),
            isUnknown: false);

        return (chip, icon, status);
    }

    private (string Chip, string Icon, string Text) GetFirewallStatusChip()
    {
        var firewall = DeviceInfo?.FirewallInfo;

        // Because && binds tighter than ||, NoInfo is returned when a present user lacks Read on
        // firewall access, or when firewall data is null. A null User skips the permission check.
        if (this.User != null && !AuthHelper.GetPermission(this.User, PeerPerm.DevicesFirewallAccess).HasFlag(RoleAccessTypeUi.Read) || firewall == null)
        {
            return ("neutral", "brilalin-info-circle", LocalizationHelper.Localize<DeviceInformation>(this, "NoInfo"));
        }

        bool ok;

        // When the domain state is reported, all three profiles must be enabled. Otherwise only
        // the home/work and public profiles decide the result.
        if (firewall.IsDomainNetworksEnabledReported.HasValue)
        {
            ok = firewall.IsDomainNetworksEnabledReported.Value
                 && firewall.IsHomeOrWorkNetworksEnabledReported
                 && firewall.IsPublicNetworksEnabledReported;
        }
        else
        {
            ok = firewall is
            {
                IsHomeOrWorkNetworksEnabledReported: true,
                IsPublicNetworksEnabledReported: true
            };
        }

        var (chip, icon) = GetStatusChip(ok);
        return (chip, icon, LocalizationHelper.Localize<DeviceInformation>(this, ok ? "Ok" : "Disabled"));
    }

    private (string Chip, string Icon, string Text) GetWsusStatusChip()
    {
        // DeviceInfo is dereferenced directly here, so it must be non-null. Any status other than
        // Yes or No gives the warning chip.
        var connected = DeviceInfo.WsusServerStatus == WsusServerStatus.Yes;
        var notConnected = DeviceInfo.WsusServerStatus == WsusServerStatus.No;

        var chip = connected ? "success" : notConnected ? "danger" : "warning";
        var icon = connected ? "brilalin-rounded-mark" : notConnected ? "brilalin-circle-cross" : "brilalin-info-circle";

        return (chip, icon, LocalizationHelper.Localize(DeviceInfo.WsusServerStatus));
    }

    private int GetUpdatesTotalCount()
    {
        // A null updates object counts as 0, and each null list adds 0. Failed updates are
        // included in the total.
        var u = DeviceInfo?.Info?.SystemInfo?.Updates;
        return u is null
            ? 0
            : (u.CriticalUpdates?.Count ?? 0)
            + (u.DefinitionUpdates?.Count ?? 0)
            + (u.Drivers?.Count ?? 0)
            + (u.FeaturePacks?.Count ?? 0)
            + (u.SecurityUpdates?.Count ?? 0)
            + (u.ServicePacks?.Count ?? 0)
            + (u.Tools?.Count ?? 0)
            + (u.UpdateRollups?.Count ?? 0)
            + (u.Updates?.Count ?? 0)
            + (u.FailedUpdates?.Count ?? 0);
    }

    private (string Chip, string Icon, string Text) GetUpdatesStatusChip()
    {
        var status = DeviceInfo.UpdatesStatus;
        // Ok is green, Outdated, RuleApplicable and EndOfServicing are red, and every other
        // status, including undefined values, is a warning.
        var (chip, icon) = status switch
        {
            DeviceStatusUi.Ok => ("success", "brilalin-rounded-mark"),
            DeviceStatusUi.Outdated or DeviceStatusUi.RuleApplicable or DeviceStatusUi.EndOfServicing => ("danger", "brilalin-circle-cross"),
            _ => ("warning", "brilalin-info-circle")
        };

        var text = LocalizationHelper.Localize(status);

        // The SLA breach reason is appended for Outdated and RuleApplicable but not for
        // EndOfServicing, even though all three share the red chip.
        if (status is DeviceStatusUi.Outdated or DeviceStatusUi.RuleApplicable)
        {
            text = AppendSlaReason(text, DeviceInfo.SlaBreachReason);
        }

        return (chip, icon, text);
    }

    /// <summary>
    /// Only three flags are checked, in a fixed order, and other bits are ignored. For example,
    /// DaysNoSuccess plus PushBlocked yields "base — reason1 + reason3", while a value with none of
    /// the three flags set returns baseText unchanged.
    /// </summary>
    private string AppendSlaReason(string baseText, SlaBreachReasonUi reason)
    {
        if (reason == SlaBreachReasonUi.None)
        {
            return baseText;
        }

        var reasons = new List<string>();
        if (reason.HasFlag(SlaBreachReasonUi.DaysNoSuccess))
        {
            reasons.Add(LocalizationHelper.Localize(SlaBreachReasonUi.DaysNoSuccess));
        }

        if (reason.HasFlag(SlaBreachReasonUi.OutdatedOver24h))
        {
            reasons.Add(LocalizationHelper.Localize(SlaBreachReasonUi.OutdatedOver24h));
        }

        if (reason.HasFlag(SlaBreachReasonUi.PushBlocked))
        {
            reasons.Add(LocalizationHelper.Localize(SlaBreachReasonUi.PushBlocked));
        }

        if (reasons.Count == 0)
        {
            return baseText;
        }

        return $"{baseText} — {string.Join(" + ", reasons)}";
    }

    private (string Chip, string Icon, string Text) GetSoftwareStatusChip()
    {
        // Green only when the status is exactly Success, matching the single-value case of the text.
        var (chip, icon) = GetStatusChip(DeviceInfo?.SoftwareInstallationStatus == (int)SoftwareInstallationStatusFlagUi.Success);
        return (chip, icon, GetSoftwareInstallationStatus());
    }

    #region GetLocationName

    private async Task<string> GetLocationName()
    {
        if (DeviceInfo?.OrganizationLocationId != null)
        {
            // The OrgItemId parameter must already be set for this lookup, because it is sent
            // together with the location id. A device without a location id gets the Default text.
            return await DevicesController.GetLocationName(OrgItemId, DeviceInfo.OrganizationLocationId.Value);
        }

        return LocalizationHelper.Localize<DeviceInformation>(this, "Default");
    }
    #endregion

    #region GetConnectionType

    /// <summary>
    /// Wired beats Wifi, and both must have an adapter that is up. Any virtual adapter counts
    /// regardless of its state. For example, a disconnected wired adapter plus a connected Wi-Fi
    /// adapter gives Wifi, and only disconnected physical adapters give null.
    /// </summary>
    private NetworkAdapterConnectionTypeEnumUi? GetConnectionType()
    {
        var adapters = DeviceInfo?.Info?.SystemInfo?.Network?.Adapters;
        if (adapters is null || adapters.Count == 0)
        {
            return null;
        }

        if (adapters.Any(a => a.ConnectionType == NetworkAdapterConnectionTypeEnumUi.Wired && IsAdapterUp(a)))
        {
            return NetworkAdapterConnectionTypeEnumUi.Wired;
        }

        if (adapters.Any(a => a.ConnectionType == NetworkAdapterConnectionTypeEnumUi.Wifi && IsAdapterUp(a)))
        {
            return NetworkAdapterConnectionTypeEnumUi.Wifi;
        }

        if (adapters.Any(a => a.ConnectionType == NetworkAdapterConnectionTypeEnumUi.Virtual))
        {
            return NetworkAdapterConnectionTypeEnumUi.Virtual;
        }

        return null;
    }

    /// <summary>
    /// Both comparisons are case-insensitive, and a null MediaConnectState matches neither, so the
    /// adapter is treated as down.
    /// </summary>
    private static bool IsAdapterUp(NetworkAdapterUi a) =>
        string.Equals(a.MediaConnectState, "Connected", StringComparison.OrdinalIgnoreCase)
        || string.Equals(a.MediaConnectState, "Up", StringComparison.OrdinalIgnoreCase);

    private string GetConnectionTypeText()
    {
        var connectionType = this.GetConnectionType();

        // The default arm covers null, meaning no adapters or no qualifying adapter, as well as
        // any other connection type.
        return connectionType switch
        {
            NetworkAdapterConnectionTypeEnumUi.Wired => LocalizationHelper.Localize<DeviceInformation>(this, "ConnectionTypeWired"),
            NetworkAdapterConnectionTypeEnumUi.Wifi => LocalizationHelper.Localize<DeviceInformation>(this, "ConnectionTypeWifi"),
            NetworkAdapterConnectionTypeEnumUi.Virtual => LocalizationHelper.Localize<DeviceInformation>(this, "ConnectionTypeVirtual"),
            _ => LocalizationHelper.Localize<DeviceInformation>(this, "NoInfo"),
        };
    }

    #endregion

}
