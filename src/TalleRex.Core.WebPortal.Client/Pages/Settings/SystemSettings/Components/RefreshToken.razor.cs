/*
 * On initialization, asks the parent for the refresh-token state through the GetRefreshTokenState
 * delegate and stores it. Any failure is shown as an error toast through JavaScript interop
 * instead of propagating. The remaining parameters are only declared here.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;

public partial class RefreshToken : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; }

    [Parameter]
    public RefreshTokenModel Model { get; set; } = null!;

    [Parameter]
    public EventCallback<RefreshTokenModel> ModelChanged { get; set; }

    [Parameter]
    public EventCallback OnUpdateRefreshToken { get; set; }

    [Parameter, EditorRequired]
    public string ReplayUrl { get; set; } = null!;

    [Parameter]
    public bool RefreshTokenRequired { get; set; } = true;
    
    /// <summary>
    /// EditorRequired only warns at build time; a missing delegate throws when invoked, which the
    /// catch below turns into a toast.
    /// </summary>
    [Parameter, EditorRequired]
    public Func<Task<RefreshTokenState>> GetRefreshTokenState { get; set; } = null!;
    
    /// <summary>
    /// Stays Processing until the delegate returns, and keeps that value if the delegate throws.
    /// </summary>
    private RefreshTokenState _refreshTokenState = RefreshTokenState.Processing;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await InitializeInternal();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    private async Task InitializeInternal()
    {
        _refreshTokenState = await GetRefreshTokenState();
    }
}
