/*
 * Edits a policy for installing TLS certificates on three kinds of service: "TalleRex Portal
 * Core", "TalleRex WebDAV" and "TalleRex CoreWebDAV". On start it loads the policy, looks up
 * server instances for each enabled service, and picks up any install already under way. From each
 * service panel the user can supply hostnames for instances that have none, save the policy and
 * start a background install on every instance. Each started install is polled into a per-service
 * result list until it ends or times out. Each service keeps its own instance list, result list
 * and busy flags, all read by the hand-built render tree. One cancellation source, cancelled in
 * Dispose, stops every poller.
 */
#nullable disable

using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

/// <summary>
/// Implements IDisposable so the shared cancellation source can stop the status pollers once the
/// component is torn down.
/// </summary>
public class PortalLetsEncryptPolicy : ControlBase<PortalLetsEncryptPolicyUi>, IDisposable
{
    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;

    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;
    [Inject] private IStringLocalizer<PortalLetsEncryptPolicy> ComponentLoc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Discovery replaces these lists outright rather than mutating them, so a render always sees
    /// either the old complete list or the new one.
    /// </summary>
    private List<PortalDiscoveryResultUi> _portalInstances = new();
    private List<PortalDiscoveryResultUi> _webDavInstances = new();
    private List<PortalDiscoveryResultUi> _coreWebDavInstances = new();
    /// <summary>
    /// Raw comma-separated hostname text typed by the user, keyed by ServiceId. It is only filled
    /// for instances whose discovery returned no hostnames. The one dictionary serves all three
    /// service panels.
    /// </summary>
    private Dictionary<int, string> _hostnameOverrides = new();
    /// <summary>
    /// Result entries are written in place by position. Each poller holds a reference to the list
    /// it was given, so replacing a list (on rediscovery or a new install) leaves that poller
    /// writing into the old list, which is no longer rendered.
    /// </summary>
    private List<InstallServerResult> _portalInstallResults = new();
    private List<InstallServerResult> _webDavInstallResults = new();
    private List<InstallServerResult> _coreWebDavInstallResults = new();
    /// <summary>
    /// These flags only drive rendering. The discovering flags show the "Discovering" message, and
    /// the installing flags set the install button's loading and disabled state.
    /// </summary>
    private bool _discoveringPortal;
    private bool _discoveringWebDav;
    private bool _discoveringCoreWebDav;
    private bool _installingPortal;
    private bool _installingWebDav;
    private bool _installingCoreWebDav;
    /// <summary>
    /// Shared by every PollInstallStatusAsync loop started from this component, so one Cancel stops
    /// them all.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    /// The steps run in a fixed order: load the model, then run discovery for the enabled services
    /// in parallel, then resume install status. Any exception from these steps ends the sequence
    /// with a single toast, and IsLoading is cleared in every case.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            // Loaded first because its enabled flags decide which discoveries and resumes run.
            Model = await PoliciesController.GetPortalLetsEncryptPolicy(UserId);
            await base.OnInitializedAsync();

            var discoveryTasks = new List<Task>();
            if (Model.PortalEnabled) discoveryTasks.Add(DiscoverPortal());
            if (Model.WebDavEnabled) discoveryTasks.Add(DiscoverWebDav());
            if (Model.CoreWebDavEnabled) discoveryTasks.Add(DiscoverCoreWebDav());
            if (discoveryTasks.Count > 0)
                await Task.WhenAll(discoveryTasks);

            // Resuming waits for all discoveries because it walks the instance lists they fill. A
            // discovery that failed leaves its list empty, so that service is skipped here.
            var resumeTasks = new List<Task>();
            if (Model.PortalEnabled && _portalInstances.Count > 0)
                resumeTasks.Add(ResumeInstallStatusAsync(_portalInstances, "TalleRex Portal Core", _portalInstallResults));
            if (Model.WebDavEnabled && _webDavInstances.Count > 0)
                resumeTasks.Add(ResumeInstallStatusAsync(_webDavInstances, "TalleRex WebDAV", _webDavInstallResults));
            if (Model.CoreWebDavEnabled && _coreWebDavInstances.Count > 0)
                resumeTasks.Add(ResumeInstallStatusAsync(_coreWebDavInstances, "TalleRex CoreWebDAV", _coreWebDavInstallResults));
            if (resumeTasks.Count > 0)
                await Task.WhenAll(resumeTasks);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Asks the server for the current install state of each instance in turn, so the panel can
    /// show installs that were started before this page was opened. Completed and failed states add
    /// a final entry. Started and in-progress states add a pending entry and hand it to a poller.
    /// An instance whose status query throws, or whose state matches no case, adds nothing. For
    /// example, with two instances where one query throws and the other reports Completed, the list
    /// holds a single success, and IsInstalled then treats the service as installed.
    /// </summary>
    private async Task ResumeInstallStatusAsync(
        List<PortalDiscoveryResultUi> instances,
        string siteName,
        List<InstallServerResult> results)
    {
        foreach (var instance in instances)
        {
            PortalLetsEncryptInstallStatusUi status;
            try
            {
                status = await PoliciesController.GetPortalLetsEncryptInstallStatus(instance.ServiceId, siteName);
            }
            catch
            {
                continue;
            }

            switch (status.State)
            {
                case PortalLetsEncryptInstallStateUi.Completed:
                    results.Add(new InstallServerResult(instance.ServerName, true, null));
                    StateHasChanged();
                    break;

                case PortalLetsEncryptInstallStateUi.Failed:
                    // The error text is chosen in order: the description if non-empty, then the
                    // error codes joined with "; " (codes ["A","B"] give "A; B"), then the
                    // localized generic failure text.
                    var errorMsg = !string.IsNullOrEmpty(status.ErrorDescription)
                        ? status.ErrorDescription
                        : status.ErrorCodes?.Count > 0
                            ? string.Join("; ", status.ErrorCodes)
                            : ComponentLoc["Install_Failed"].ToString();
                    results.Add(new InstallServerResult(instance.ServerName, false, errorMsg));
                    StateHasChanged();
                    break;

                case PortalLetsEncryptInstallStateUi.Started:
                case PortalLetsEncryptInstallStateUi.InProgress:
                    results.Add(new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_InProgress"].ToString()));
                    StateHasChanged();
                    // The index is taken right after the Add, so the poller overwrites exactly
                    // this pending entry.
                    var capturedIndex = results.Count - 1;
                    // Not awaited, so the loop goes on to the next instance while this one is
                    // polled in the background.
                    _ = PollInstallStatusAsync(instance, siteName, results, capturedIndex);
                    break;
            }
        }
    }

    protected override async Task HandleSubmit()
    {
        // The save call returns the stored model, which replaces the edited one.
        Model = await PoliciesController.SavePortalLetsEncryptPolicy(UserId, Model);
    }

    /// <summary>
    /// Discovery runs only when a service is switched on. Switching it off keeps the lists, and
    /// rendering simply hides them.
    /// </summary>
    private async Task OnPortalEnabledChanged()
    {
        if (Model.PortalEnabled)
            await DiscoverPortal();
    }

    private async Task OnWebDavEnabledChanged()
    {
        if (Model.WebDavEnabled)
            await DiscoverWebDav();
    }

    private async Task OnCoreWebDavEnabledChanged()
    {
        if (Model.CoreWebDavEnabled)
            await DiscoverCoreWebDav();
    }

    /// <summary>
    /// Instances and results are cleared and a render is forced before the request, so stale
    /// entries vanish while the lookup runs. If the lookup fails, the list stays empty and a toast
    /// is shown. The flag is reset in finally, so the message cannot stick. The other two discovery
    /// methods work the same way for their own site name.
    /// </summary>
    private async Task DiscoverPortal()
    {
        _discoveringPortal = true;
        _portalInstances = new List<PortalDiscoveryResultUi>();
        _portalInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            _portalInstances = await PoliciesController.DiscoverPortalInstances("TalleRex Portal Core");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, "Discovery failed", 5000);
        }
        finally
        {
            _discoveringPortal = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same flow as DiscoverPortal, using the WebDAV lists and flag.
    /// </summary>
    private async Task DiscoverWebDav()
    {
        _discoveringWebDav = true;
        _webDavInstances = new List<PortalDiscoveryResultUi>();
        _webDavInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            _webDavInstances = await PoliciesController.DiscoverPortalInstances("TalleRex WebDAV");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, "Discovery failed", 5000);
        }
        finally
        {
            _discoveringWebDav = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same flow as DiscoverPortal, using the CoreWebDAV lists and flag.
    /// </summary>
    private async Task DiscoverCoreWebDav()
    {
        _discoveringCoreWebDav = true;
        _coreWebDavInstances = new List<PortalDiscoveryResultUi>();
        _coreWebDavInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            _coreWebDavInstances = await PoliciesController.DiscoverPortalInstances("TalleRex CoreWebDAV");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, "Discovery failed", 5000);
        }
        finally
        {
            _discoveringCoreWebDav = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Splits the typed text on commas, trims each piece and drops empty ones. For example, " x ,
    /// ,y" gives ["x","y"]. A missing, empty or whitespace-only entry gives an empty array.
    /// </summary>
    private string[] ParseOverrideHostnames(int serviceId)
    {
        if (!_hostnameOverrides.TryGetValue(serviceId, out var raw) || string.IsNullOrWhiteSpace(raw))
            return Array.Empty<string>();

        return raw.Split(',')
            .Select(x => x.Trim())
            .Where(x => !string.IsNullOrEmpty(x))
            .ToArray();
    }

    /// <summary>
    /// Discovered hostnames always take precedence, and the typed override is used only when
    /// discovery found none. The first name becomes the primary hostname. The result is an empty
    /// string when neither source has a name.
    /// </summary>
    private string GetHostname(PortalDiscoveryResultUi instance)
    {
        if (instance.Hostnames.Length > 0) return instance.Hostnames[0];
        var overrideHostnames = ParseOverrideHostnames(instance.ServiceId);
        return overrideHostnames.FirstOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// Everything after the primary hostname becomes an extra certificate name, taken from the same
    /// source as GetHostname. For example, the override "x, y, z" gives primary "x" and extra names
    /// ["y","z"].
    /// </summary>
    private string[] GetSans(PortalDiscoveryResultUi instance)
    {
        if (instance.Hostnames.Length > 0) return instance.Hostnames.Skip(1).ToArray();
        return ParseOverrideHostnames(instance.ServiceId).Skip(1).ToArray();
    }

    /// <summary>
    /// True when every instance has a discovered or typed hostname. It is also true for an empty
    /// list, because All over no items returns true.
    /// </summary>
    private bool AllHostnamesSet(List<PortalDiscoveryResultUi> instances)
    {
        return instances.All(i => i.Hostnames.Length > 0 || ParseOverrideHostnames(i.ServiceId).Length > 0);
    }

    /// <summary>
    /// Requires at least one entry and every entry to be a success. A single pending (null) or
    /// failed entry makes this false.
    /// </summary>
    private static bool IsInstalled(List<InstallServerResult> results)
    {
        return results.Count > 0 && results.All(r => r.IsSuccess == true);
    }

    /// <summary>
    /// Clears the previous results, saves the policy, then starts one background install per
    /// instance in sequence, attaching a poller to each started one. The installing flag covers
    /// only the start calls. Pollers keep running after it is cleared.
    /// </summary>
    private async Task InstallPortalNow()
    {
        _installingPortal = true;
        _portalInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            // Saving first sends the current email and port to the server. A failed save is
            // swallowed, and the install uses the in-memory model values.
            Model = await PoliciesController.SavePortalLetsEncryptPolicy(UserId, Model);
        }
        catch
        {
            // Proceed with installation even if save fails
        }

        foreach (var instance in _portalInstances)
        {
            try
            {
                await PoliciesController.StartPortalLetsEncryptBackground(
                    instance.ServiceId,
                    "TalleRex Portal Core",
                    GetHostname(instance), GetSans(instance),
                    Model.Email ?? string.Empty,
                    Model.PortalHttpsPort);

                _portalInstallResults.Add(new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_InProgress"].ToString()));
                StateHasChanged();
                var capturedIndex = _portalInstallResults.Count - 1;
                _ = PollInstallStatusAsync(instance, "TalleRex Portal Core", _portalInstallResults, capturedIndex);
            }
            catch (Exception ex)
            {
                // A start call that throws records a failure with the exception message and gets
                // no poller.
                _portalInstallResults.Add(new InstallServerResult(instance.ServerName, false, ex.Message));
            }
        }

        _installingPortal = false;
        StateHasChanged();
    }

    /// <summary>
    /// Same flow as InstallPortalNow, for the WebDAV site name, instances and HTTPS port.
    /// </summary>
    private async Task InstallWebDavNow()
    {
        _installingWebDav = true;
        _webDavInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            Model = await PoliciesController.SavePortalLetsEncryptPolicy(UserId, Model);
        }
        catch
        {
            // Proceed with installation even if save fails
        }

        foreach (var instance in _webDavInstances)
        {
            try
            {
                await PoliciesController.StartPortalLetsEncryptBackground(
                    instance.ServiceId,
                    "TalleRex WebDAV",
                    GetHostname(instance), GetSans(instance),
                    Model.Email ?? string.Empty,
                    Model.WebDavHttpsPort);

                _webDavInstallResults.Add(new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_InProgress"].ToString()));
                StateHasChanged();
                var capturedIndex = _webDavInstallResults.Count - 1;
                _ = PollInstallStatusAsync(instance, "TalleRex WebDAV", _webDavInstallResults, capturedIndex);
            }
            catch (Exception ex)
            {
                _webDavInstallResults.Add(new InstallServerResult(instance.ServerName, false, ex.Message));
            }
        }

        _installingWebDav = false;
        StateHasChanged();
    }

    /// <summary>
    /// Same flow as InstallPortalNow, for the CoreWebDAV site name, instances and HTTPS port.
    /// </summary>
    private async Task InstallCoreWebDavNow()
    {
        _installingCoreWebDav = true;
        _coreWebDavInstallResults = new List<InstallServerResult>();
        StateHasChanged();

        try
        {
            Model = await PoliciesController.SavePortalLetsEncryptPolicy(UserId, Model);
        }
        catch
        {
            // Proceed with installation even if save fails
        }

        foreach (var instance in _coreWebDavInstances)
        {
            try
            {
                await PoliciesController.StartPortalLetsEncryptBackground(
                    instance.ServiceId,
                    "TalleRex CoreWebDAV",
                    GetHostname(instance), GetSans(instance),
                    Model.Email ?? string.Empty,
                    Model.CoreWebDavHttpsPort);

                _coreWebDavInstallResults.Add(new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_InProgress"].ToString()));
                StateHasChanged();
                var capturedIndex = _coreWebDavInstallResults.Count - 1;
                _ = PollInstallStatusAsync(instance, "TalleRex CoreWebDAV", _coreWebDavInstallResults, capturedIndex);
            }
            catch (Exception ex)
            {
                _coreWebDavInstallResults.Add(new InstallServerResult(instance.ServerName, false, ex.Message));
            }
        }

        _installingCoreWebDav = false;
        StateHasChanged();
    }

    /// <summary>
    /// Checks the install state every 3 seconds for at most 10 minutes, about 200 checks, and
    /// writes each outcome into results[resultIndex]. Completed or Failed writes a final entry and
    /// stops. Any other state rewrites the in-progress text. Cancelling _cts ends the loop
    /// silently, whether it is waiting or querying.
    /// </summary>
    private async Task PollInstallStatusAsync(
        PortalDiscoveryResultUi instance,
        string siteName,
        List<InstallServerResult> results,
        int resultIndex)
    {
        var deadline = DateTime.UtcNow.AddMinutes(10);

        while (!_cts.Token.IsCancellationRequested && DateTime.UtcNow < deadline)
        {
            try
            {
                // When _cts is cancelled, the delay throws OperationCanceledException, which ends
                // the poller at once.
                await Task.Delay(3000, _cts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            try
            {
                var status = await PoliciesController.GetPortalLetsEncryptInstallStatus(instance.ServiceId, siteName);

                if (status.State == PortalLetsEncryptInstallStateUi.Completed)
                {
                    // No detail is given, so rendering falls back to the localized success text.
                    results[resultIndex] = new InstallServerResult(instance.ServerName, true);
                    StateHasChanged();
                    return;
                }

                if (status.State == PortalLetsEncryptInstallStateUi.Failed)
                {
                    var errorMsg = !string.IsNullOrEmpty(status.ErrorDescription)
                        ? status.ErrorDescription
                        : status.ErrorCodes?.Count > 0
                            ? string.Join("; ", status.ErrorCodes)
                            : ComponentLoc["Install_Failed"].ToString();
                    results[resultIndex] = new InstallServerResult(instance.ServerName, false, errorMsg);
                    StateHasChanged();
                    return;
                }

                // Any state other than Completed or Failed counts as still running, and the loop
                // continues.
                results[resultIndex] = new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_InProgress"].ToString());
                StateHasChanged();
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (HttpRequestException)
            {
                // Service is restarting/applying cert — connection briefly dropped, retry
                results[resultIndex] = new InstallServerResult(instance.ServerName, null, ComponentLoc["Install_WaitingRestart"].ToString());
                // A dropped connection shows the waiting-for-restart text but keeps polling, so a
                // service that comes back can still report Completed.
                StateHasChanged();
            }
            catch
            {
                // Transient error, retry
            }
        }

        // The loop exits either on cancellation or on reaching the deadline. Only the deadline
        // case records a timeout failure.
        if (!_cts.Token.IsCancellationRequested)
        {
            results[resultIndex] = new InstallServerResult(instance.ServerName, false, ComponentLoc["Install_Timeout"].ToString());
            StateHasChanged();
        }
    }

    /// <summary>
    /// IsSuccess has three states: null means pending, true means succeeded, false means failed.
    /// Detail, when set, replaces the default success or failure text in the alert.
    /// </summary>
    private record InstallServerResult(string ServerName, bool? IsSuccess, string Detail = null);

    public void Dispose()
    {
        // Cancelling before disposing makes any poller waiting in Task.Delay return instead of
        // writing results to a component that is gone.
        _cts.Cancel();
        _cts.Dispose();
    }

    /// <summary>
    /// Wraps all panels in FormBase, which receives the model, loading state and user id, and calls
    /// HandleSubmit on a valid submit. The child content ignores the EditContext it is given.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<PortalLetsEncryptPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderPanels));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the email panel and one panel per service. Each service panel passes its own getters,
    /// setters, lists and flags, so RenderServiceBody is shared. The enabled setter both stores the
    /// value and starts discovery when it becomes true.
    /// </summary>
    private void RenderPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "Header", LocalizedText("Section_Email_Header"));
        builder.AddComponentParameter(2, "Body", (RenderFragment)RenderEmailBody);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(3);
        builder.AddComponentParameter(4, "Header", LocalizedText("Section_Portal_Header"));
        // Values such as Model.PortalEnabled and the busy flags are read when the fragment runs.
        // This happens on each render after StateHasChanged, so the body always reflects current
        // state.
        builder.AddComponentParameter(5, "Body", (RenderFragment)(body => RenderServiceBody(body,
            () => Model.PortalEnabled, Model.PortalEnabled,
            async value => { Model.PortalEnabled = value; await OnPortalEnabledChanged(); },
            _discoveringPortal, _portalInstances, _portalInstallResults,
            () => Model.PortalHttpsPort, Model.PortalHttpsPort, value => Model.PortalHttpsPort = value,
            () => Model.PortalAcknowledged, Model.PortalAcknowledged, value => Model.PortalAcknowledged = value,
            _installingPortal, InstallPortalNow)));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddComponentParameter(7, "Header", LocalizedText("Section_WebDav_Header"));
        builder.AddComponentParameter(8, "Body", (RenderFragment)(body => RenderServiceBody(body,
            () => Model.WebDavEnabled, Model.WebDavEnabled,
            async value => { Model.WebDavEnabled = value; await OnWebDavEnabledChanged(); },
            _discoveringWebDav, _webDavInstances, _webDavInstallResults,
            () => Model.WebDavHttpsPort, Model.WebDavHttpsPort, value => Model.WebDavHttpsPort = value,
            () => Model.WebDavAcknowledged, Model.WebDavAcknowledged, value => Model.WebDavAcknowledged = value,
            _installingWebDav, InstallWebDavNow)));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(9);
        builder.AddComponentParameter(10, "Header", LocalizedText("Section_CoreWebDav_Header"));
        builder.AddComponentParameter(11, "Body", (RenderFragment)(body => RenderServiceBody(body,
            () => Model.CoreWebDavEnabled, Model.CoreWebDavEnabled,
            async value => { Model.CoreWebDavEnabled = value; await OnCoreWebDavEnabledChanged(); },
            _discoveringCoreWebDav, _coreWebDavInstances, _coreWebDavInstallResults,
            () => Model.CoreWebDavHttpsPort, Model.CoreWebDavHttpsPort, value => Model.CoreWebDavHttpsPort = value,
            () => Model.CoreWebDavAcknowledged, Model.CoreWebDavAcknowledged, value => Model.CoreWebDavAcknowledged = value,
            _installingCoreWebDav, InstallCoreWebDavNow)));
        builder.CloseComponent();
    }

    private RenderFragment LocalizedText(string key)
    {
        // Resolves the key through LocalizationHelper at render time and writes it as plain text
        // content.
        return builder => builder.AddContent(0, LocalizationHelper.Localize(this, key, null));
    }

    /// <summary>
    /// Edits Model.Email. The ValueChanged callback writes straight into the model, and that value
    /// is later sent with every save and install start.
    /// </summary>
    private void RenderEmailBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.Email));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            editor.AddComponentParameter(1, "Value", Model.Email);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Email = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The panel body is shown in stages. The enable checkbox always appears. When the service is
    /// disabled, nothing else is shown. Otherwise the first matching state wins: the installed
    /// summary, then the discovering message, then nothing when no instances were found. Failing
    /// those, it shows the instance list with hostname inputs, the port editor, the warning and the
    /// acknowledgement box, and, once acknowledged, the install button and per-server result
    /// alerts.
    /// </summary>
    private void RenderServiceBody(
        RenderTreeBuilder builder,
        Expression<Func<bool>> enabledFor, bool enabled, Func<bool, Task> enabledChanged,
        bool discovering, List<PortalDiscoveryResultUi> instances, List<InstallServerResult> results,
        Expression<Func<int>> portFor, int port, Action<int> portChanged,
        Expression<Func<bool>> acknowledgedFor, bool acknowledged, Action<bool> acknowledgedChanged,
        bool installing, Func<Task> install)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-start mb-3");
        builder.OpenComponent<CheckBoxFor<bool>>(2);
        builder.AddComponentParameter(3, "For", enabledFor);
        builder.AddComponentParameter(4, "Value", enabled);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, enabledChanged));
        builder.CloseComponent();
        RenderInfoTooltip(builder, 6, ComponentLoc["Enable_Tooltip"].ToString(), "cursor:help;margin-left:8px;margin-top:2px;flex-shrink:0;");
        builder.CloseElement();

        if (!enabled)
            return;

        // The installed summary is checked before discovery state. Because discovery clears the
        // results, a new lookup hides the summary until status is resumed or reinstalled.
        if (IsInstalled(results))
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "alert alert-info mb-3");
            builder.OpenElement(22, "strong");
            builder.AddContent(23, ComponentLoc["Install_Active"].ToString());
            builder.CloseElement();
            builder.OpenElement(24, "ul");
            builder.AddAttribute(25, "class", "mb-0 mt-1");
            foreach (var instance in instances)
            {
                builder.OpenElement(26, "li");
                builder.OpenElement(27, "strong");
                builder.AddContent(28, instance.ServerName);
                builder.CloseElement();
                builder.AddContent(29, " — ");
                // Only discovered hostnames produce a link. An instance installed with typed
                // override hostnames is listed without one.
                if (instance.Hostnames.Length > 0)
                {
                    builder.OpenElement(30, "a");
                    builder.AddAttribute(31, "href", "https://" + instance.Hostnames[0]);
                    builder.AddAttribute(32, "target", "_blank");
                    builder.AddContent(33, "https://" + instance.Hostnames[0]);
                    builder.CloseElement();
                    if (instance.Hostnames.Length > 1)
                    {
                        builder.OpenElement(34, "span");
                        builder.AddAttribute(35, "class", "text-muted ms-1");
                        builder.AddContent(36, $"(SANs: {string.Join(", ", instance.Hostnames.Skip(1))})");
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        if (discovering)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "mb-3 text-muted");
            builder.AddContent(42, LocalizationHelper.Localize(this, "Discovering", null));
            builder.CloseElement();
            return;
        }

        if (instances.Count == 0)
            return;

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "alert alert-info mb-3");
        builder.OpenElement(52, "strong");
        builder.AddContent(53, LocalizationHelper.Localize(this, "Discovery_Found", null));
        builder.CloseElement();
        builder.OpenElement(54, "ul");
        builder.AddAttribute(55, "class", "mb-0 mt-1");
        foreach (var instance in instances)
        {
            // Copied to a local so the oninput lambda stores the override under this instance's
            // id.
            var serviceId = instance.ServiceId;
            builder.OpenElement(56, "li");
            builder.AddContent(57, instance.ServerName);
            builder.AddContent(58, " — ");
            if (instance.Hostnames.Length > 0)
            {
                builder.AddContent(59, string.Join(", ", instance.Hostnames));
            }
            else
            {
                builder.OpenElement(60, "div");
                builder.AddAttribute(61, "class", "d-flex align-items-center");
                builder.OpenElement(62, "input");
                builder.AddAttribute(63, "type", "text");
                builder.AddAttribute(64, "class", "form-control form-control-sm");
                builder.AddAttribute(65, "style", "width:320px;");
                builder.AddAttribute(66, "placeholder", ComponentLoc["Hostname_Placeholder"].ToString());
                // The input is filled from the dictionary on each render, and every keystroke
                // stores the raw text. Parsing happens later, when hostnames are needed, and the
                // rerender after the event updates the install button's disabled state.
                builder.AddAttribute(67, "value", _hostnameOverrides.TryGetValue(serviceId, out var hostnameOverride) ? hostnameOverride : string.Empty);
                builder.AddAttribute(68, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _hostnameOverrides[serviceId] = e.Value?.ToString() ?? string.Empty));
                builder.CloseElement();
                RenderInfoTooltip(builder, 69, ComponentLoc["Hostname_Tooltip"].ToString(), "cursor:help;margin-left:8px;flex-shrink:0;");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "col-1 px-0");
        builder.OpenComponent<EditorWithLabelFor<int>>(82);
        builder.AddComponentParameter(83, "For", portFor);
        builder.AddComponentParameter(84, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<NumberInput<int>>(0);
            editor.AddComponentParameter(1, "Value", port);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, portChanged));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "alert alert-warning mb-3");
        builder.AddContent(87, LocalizationHelper.Localize(this, "Warning_CertReplacement", null));
        builder.CloseElement();

        builder.OpenComponent<CheckBoxFor<bool>>(88);
        builder.AddComponentParameter(89, "For", acknowledgedFor);
        builder.AddComponentParameter(90, "Class", "mb-3");
        builder.AddComponentParameter(91, "Value", acknowledged);
        builder.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<bool>(this, acknowledgedChanged));
        builder.CloseComponent();

        // The install button and all result alerts stay hidden until the user ticks the
        // acknowledgement.
        if (!acknowledged)
            return;

        builder.OpenComponent<Button>(100);
        builder.AddComponentParameter(101, "Type", ButtonType.Button);
        builder.AddComponentParameter(102, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(103, "IsLoading", installing);
        // Disabled while starts are being issued, or while any instance lacks a hostname. For
        // example, with one instance that has discovered names and one whose override is blank,
        // the button is disabled.
        builder.AddComponentParameter(104, "Disabled", installing || !AllHostnamesSet(instances));
        builder.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create(this, install));
        builder.AddComponentParameter(106, "ChildContent", LocalizedText("Button_InstallNow"));
        builder.CloseComponent();

        foreach (var result in results)
        {
            // Maps the tri-state result to an alert colour: true gives success, false gives
            // danger, and null (pending) gives info.
            var alertClass = result.IsSuccess == true
                ? "alert-success"
                : result.IsSuccess == false ? "alert-danger" : "alert-info";

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", $"alert {alertClass} mt-2");
            if (!string.IsNullOrEmpty(result.ServerName))
            {
                builder.OpenElement(112, "strong");
                builder.AddContent(113, result.ServerName);
                builder.AddContent(114, ": ");
                builder.CloseElement();
            }
            // Detail takes precedence. Without it, true shows the success text, and false or null
            // shows the failure text.
            builder.AddContent(115, result.Detail
                ?? (result.IsSuccess == true ? ComponentLoc["Install_Success"] : ComponentLoc["Install_Failed"]).ToString());
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Uses sequence numbers sequence through sequence+4, so callers must keep those five free.
    /// Called with 6, it uses 6–10 before the next block starts at 20. Called with 69, it uses
    /// 69–73 before the port editor at 80.
    /// </summary>
    private static void RenderInfoTooltip(RenderTreeBuilder builder, int sequence, string title, string iconStyle)
    {
        builder.OpenComponent<Tooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", title);
        builder.AddComponentParameter(sequence + 2, "Placement", TooltipPlacement.Right);
        builder.AddComponentParameter(sequence + 3, "BubbleStyle", "text-align:left;max-width:550px;");
        builder.AddComponentParameter(sequence + 4, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(0, $"<i class=\"brilalin-info-circle text-info\" style=\"{iconStyle}\"></i>")));
        builder.CloseComponent();
    }
}
