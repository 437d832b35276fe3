/*
 * Forwards each IViewTabsController call to a "ViewTabs/<method name>" route through
 * ProxyBase.Post. Each call returns a typed list for one kind: AssetViewTab, PasswordViewTab,
 * LocationViewTabs, DeviceViewTabs or NoteViewTab. Every call has a short overload with no
 * cancellation token or timeout and a long one that passes both through unchanged. Four of the
 * five calls send packageId as the bare payload.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// GetLocationViewTabs is the only call with a second argument. It puts the nullable id and
/// packageId together in an anonymous object named after the parameters, so its payload has a
/// different shape from the bare packageId the other four send.
/// </summary>
public class ViewTabsProxy : ProxyBase<IViewTabsController>, IViewTabsController
{
    #region IViewTabsController Impl

    /// <summary>
    /// Holds no state of its own, and both injected dependencies go unchanged to the ProxyBase
    /// constructor.
    /// </summary>
    public ViewTabsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <inheritdoc />
    public async Task<List<AssetViewTab>> GetAssetViewTabs(int packageId) => await Post<List<AssetViewTab>>("ViewTabs/GetAssetViewTabs", packageId);

    /// <inheritdoc />
    public async Task<List<AssetViewTab>> GetAssetViewTabs(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<AssetViewTab>>("ViewTabs/GetAssetViewTabs", packageId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<List<PasswordViewTab>> GetPasswordViewTabs(int packageId) => await Post<List<PasswordViewTab>>("ViewTabs/GetPasswordViewTabs", packageId);

    /// <inheritdoc />
    public async Task<List<PasswordViewTab>> GetPasswordViewTabs(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<PasswordViewTab>>("ViewTabs/GetPasswordViewTabs", packageId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<List<LocationViewTabs>> GetLocationViewTabs(int? id, int packageId) => await Post<List<LocationViewTabs>>("ViewTabs/GetLocationViewTabs", new
    {
            id,
            packageId
    });

    /// <inheritdoc />
    public async Task<List<LocationViewTabs>> GetLocationViewTabs(int? id, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<LocationViewTabs>>("ViewTabs/GetLocationViewTabs", new
    {
            id,
            packageId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<List<DeviceViewTabs>> GetDeviceViewTabs(int packageId) => await Post<List<DeviceViewTabs>>("ViewTabs/GetDeviceViewTabs", packageId);

    /// <inheritdoc />
    public async Task<List<DeviceViewTabs>> GetDeviceViewTabs(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<DeviceViewTabs>>("ViewTabs/GetDeviceViewTabs", packageId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<List<NoteViewTab>> GetNoteViewTabs(int packageId) => await Post<List<NoteViewTab>>("ViewTabs/GetNoteViewTabs", packageId);

    /// <inheritdoc />
    public async Task<List<NoteViewTab>> GetNoteViewTabs(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<NoteViewTab>>("ViewTabs/GetNoteViewTabs", packageId, cancellationToken, timeout);

    #endregion IViewTabsController Impl
}
