/*
 * Licensing settings page that loads the machine SID, trial status, current license, auto-renew
 * setting and billing URL from the system controller, then builds its UI by hand in render-tree
 * code. Each action (sync, upload, delete) ends by calling LoadData again. Sync, upload and delete
 * also publish LicenseUpdatedEvent on the component bus and refresh the menu, so other parts of
 * the client see the change. The auto-renew toggle is the only action that only writes a setting
 * and does not reload. Flags set during loading decide which panels, buttons and links appear.
 */
using TalleRex.Core.WebPortal.Client.Events;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Licensing;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Licensing;
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/licensing/index")]
public class Index : ComponentBase
{
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public ISystemController SystemController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public ComponentBus Bus { get; set; }
    
    /// <summary>
    /// True while LoadData runs; while set, BuildPageContent renders only a spinner and the page
    /// container also gets ShowSpinner.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Set by CheckIssuedLicense; it controls the "your license" panel and hides the get-license
    /// label and button.
    /// </summary>
    private bool _isAllowedToSyncLicense;
    private bool _isTrialLicenseUsed;
    private LicenseFileUi _license;
    private string _machineSID;
    private string _billingUrl;
    private bool _autoRenewLicense;
    private bool _isUpdatingLicense;
    private bool _isAutoRenewUpdating;
    /// <summary>
    /// Its ticks form the key of the LicenseQuotas component, so each reload that stamps a new time
    /// forces that component to be rebuilt.
    /// </summary>
    private DateTime _lastLicenseUpdate = DateTime.Now;


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadData();
    }

    /// <summary>
    /// The calls run one after another because the trial check and billing URL both need the SID
    /// fetched first. If any call throws, the fields after it keep their old values and a toast
    /// shows the error.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            _isLoading = true;
            _machineSID = await SystemController.GetMachineSid();
            _isTrialLicenseUsed = await SystemController.IsTrialLicenseUsed(_machineSID);
            _license = await SystemController.GetCurrentLicense(true, true);
            _autoRenewLicense = await SystemController.GetLicenseAutoRenewSetting();
            _billingUrl = await GetBillingUrl();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            // These steps run even after a failure, so the spinner is always cleared and the sync
            // flag is still re-evaluated before the page re-renders.
            _isLoading = false;
            _lastLicenseUpdate = DateTime.Now; // ← обновляем, чтобы ключ изменился
            await CheckIssuedLicense();
            StateHasChanged();
        }
    }

    /// <summary>
    /// The flag becomes true when a current license was loaded, or when there is none but
    /// GetExistedLicense returns a non-null result. Nothing here sets it back to false.
    /// </summary>
    private async Task CheckIssuedLicense()
    {
        if (_license == null)
        {
            var issuedLicense = await SystemController.GetExistedLicense();

            if (issuedLicense != null)
            {
                _isAllowedToSyncLicense = true;
            }
        }
        else
        {
            _isAllowedToSyncLicense = true;
        }
    }
    
    /// <summary>
    /// The await using keeps the global spinner until the method's end. That is after the finally
    /// block's reload, so the spinner covers the server update and the data refresh.
    /// </summary>
    private async Task SyncLicense()
    {
        _isUpdatingLicense = true;
        await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

        try
        {
            await SystemController.UpdateLicense();
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "LicenseSyncSuccess"));
            // Other components subscribed to this event and the menu are told about the new
            // license only after the server update succeeded.
            await Bus.Publish(new LicenseUpdatedEvent());
            Menu.UpdateMenuItems();
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, LocalizationHelper.Localize<Index>(this, "LicenseSyncError"));
        }
        finally
        {
            _isUpdatingLicense = false;
            // The reload runs whether the sync succeeded or failed, so the page always shows the
            // server's current state afterwards.
            await LoadData();
        }
    }

    /// <summary>
    /// The new value is stored before the server call, so the checkbox shows it while the request
    /// runs. The checkbox is disabled until the call ends.
    /// </summary>
    private async Task AutoRenewLicenseChanged(bool isAutoRenew)
    {
        _isAutoRenewUpdating = true;
        await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
        
        try
        {
            _autoRenewLicense = isAutoRenew;
            await SystemController.SetLicenseCommonSettings(_autoRenewLicense);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "LicenseSetAutoSyncSuccess"));
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(Js, error, LocalizationHelper.Localize<Index>(this, "LicenseSetAutoSyncError"));
        }
        finally
        {
            _isAutoRenewUpdating = false;
        }
    }

    private void GetLicense()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Licensing_GetLicense));
    }

    private void NavigateToPricingTable()
    {
        NavigationManager.NavigateTo("https://vendor.example/pricing/?SID=" + _machineSID);
    }

    /// <summary>
    /// When the SID is null or empty, no server call is made and null is returned, which hides the
    /// subscription link in BuildYourLicenseBody.
    /// </summary>
    private async Task<string> GetBillingUrl()
    {
        if (string.IsNullOrEmpty(_machineSID))
        {
            return null;
        }
        
        return await SystemController.GetBillingUrl(_machineSID);
    }
    
    /// <summary>
    /// The removed license passed in is not used. The page reloads first and then notifies the bus
    /// and menu, the same order as OnLicenseUploaded.
    /// </summary>
    private async  Task OnLicenseDeleted(LicenseFileUi license)
    {
        await LoadData();
        await Bus.Publish(new LicenseUpdatedEvent());
        Menu.UpdateMenuItems();
    }

    private async Task OnLicenseUploaded()
    {
        await LoadData();
        await Bus.Publish(new LicenseUpdatedEvent());
        Menu.UpdateMenuItems();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Licensing_Index);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a localized string as a fragment for component slots such as Header or ChildContent.
    /// It is added as plain text, so it is escaped.
    /// </summary>
    private RenderFragment Text(string key)
    {
        return builder => builder.AddContent(0, LocalizationHelper.Localize<Index>(this, key));
    }

    /// <summary>
    /// Unlike Text, the localized value is cast to MarkupString, so any HTML it holds is rendered
    /// as markup rather than shown as text.
    /// </summary>
    private RenderFragment Markup(string key)
    {
        return builder => builder.AddContent(0, (MarkupString)LocalizationHelper.Localize<Index>(this, key));
    }

    /// <summary>
    /// The early return while loading means none of the panels are built until the data is in.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "p");
        builder.AddContent(2, (MarkupString)LocalizationHelper.Localize<Index>(this, "LicenseIntroduce"));
        builder.CloseElement();

        builder.OpenComponent<CollapsedPanel>(3);
        // The get-license panel is always added but is visible only when no current license was
        // loaded.
        builder.AddComponentParameter(4, "Visible", _license == null);
        builder.AddAttribute(5, "Header", Text("GetLicense"));
        builder.AddAttribute(6, "Body", (RenderFragment)BuildGetLicenseBody);
        builder.CloseComponent();

        if (_isAllowedToSyncLicense)
        {
            builder.OpenComponent<CollapsedPanel>(7);
            builder.AddAttribute(8, "Header", Text("YourLicense"));
            builder.AddAttribute(9, "Body", (RenderFragment)BuildYourLicenseBody);
            builder.CloseComponent();
        }

        builder.OpenComponent<UploadLicense>(10);
        builder.AddComponentParameter(11, "OnLicenseUploaded", EventCallback.Factory.Create(this, OnLicenseUploaded));
        builder.CloseComponent();

        if (_license != null)
        {
            builder.OpenComponent<LicenseQuotas>(12);
            builder.AddComponentParameter(13, "License", _license);
            // Because the key changes on every LoadData, Blazor discards the old LicenseQuotas
            // instance and creates a new one instead of only updating its parameters.
            builder.SetKey($"license-{_lastLicenseUpdate.Ticks}");
            builder.CloseComponent();

            builder.OpenComponent<ClearLicense>(14);
            builder.AddComponentParameter(15, "License", _license);
            // ClearLicense reports through OnLicenseUpdated, which is wired to OnLicenseDeleted so
            // the page reloads after a removal.
            builder.AddComponentParameter(16, "OnLicenseUpdated", EventCallback.Factory.Create<LicenseFileUi>(this, OnLicenseDeleted));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Example: no license, trial unused, and GetExistedLicense found one. The sync flag is then
    /// true, so neither the label nor the get-license button appears, and only the SID field is
    /// shown here.
    /// </summary>
    private void BuildGetLicenseBody(RenderTreeBuilder builder)
    {
        if (_isTrialLicenseUsed)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "ChildContent", Markup("TrialLicenseIsUsed"));
            builder.CloseComponent();
        }
        else if (_license == null && !_isAllowedToSyncLicense)
        {
            builder.OpenComponent<FormGroup>(2);
            builder.AddAttribute(3, "ChildContent", Text("GetLicenseLabel"));
            builder.CloseComponent();
        }

        // The SID editor takes sequence numbers 4 to 6, which stays below the button's 10.
        BuildMachineSidEditor(builder, 4);

        if (_license == null && !_isTrialLicenseUsed && !_isAllowedToSyncLicense)
        {
            builder.OpenComponent<Button>(10);
            builder.AddComponentParameter(11, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(12, "IconClass", "fas fa-file-alt");
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, GetLicense));
            builder.AddAttribute(14, "ChildContent", Text("GetLicense"));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Example: with a "Free License" template and a billing URL, only the buy button and label
    /// appear. The return skips the subscription link.
    /// </summary>
    private void BuildYourLicenseBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(2, "IconClass", "fas fa-sync");
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, SyncLicense));
        builder.AddComponentParameter(4, "IsLoading", _isUpdatingLicense);
        builder.AddAttribute(5, "ChildContent", Text("SyncLicense"));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(6);
        builder.AddComponentParameter(7, "Class", "mt-3");
        builder.AddAttribute(8, "ChildContent", Text("UpdateLicenseLabel"));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(9);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<CheckBox>(0);
            group.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Index>(this, "AutoSyncLicense"));
            group.AddComponentParameter(2, "Checked", _autoRenewLicense);
            group.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, AutoRenewLicenseChanged));
            group.AddComponentParameter(4, "Disabled", _isAutoRenewUpdating);
            group.CloseComponent();
        }));
        builder.CloseComponent();

        BuildMachineSidEditor(builder, 11);

        // This is an exact, case-sensitive string match on the template name; the null-conditional
        // skips the branch when no license is loaded.
        if (_license?.LicenseTemplate == "Free License")
        {
            builder.OpenComponent<Button>(20);
            builder.AddComponentParameter(21, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(22, "IconClass", "fas fa-file-alt");
            builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, NavigateToPricingTable));
            builder.AddAttribute(24, "ChildContent", Text("BuyLicense"));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(25);
            builder.AddAttribute(26, "ChildContent", Text("BuyLicenseLabel"));
            builder.CloseComponent();
            return;
        }

        if (!string.IsNullOrEmpty(_billingUrl))
        {
            builder.OpenComponent<LinkButton>(30);
            builder.AddComponentParameter(31, "Url", _billingUrl);
            builder.AddComponentParameter(32, "Target", "_blank");
            builder.AddComponentParameter(33, "Class", "btn btn-primary");
            builder.AddComponentParameter(34, "IconClass", "fas fa-file-alt");
            builder.AddAttribute(35, "ChildContent", Text("ManageLicenseSubscription"));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(36);
            builder.AddComponentParameter(37, "Class", "mt-3");
            builder.AddAttribute(38, "ChildContent", Text("ManageLicenseSubscriptionLabel"));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The caller passes a base sequence, and this method uses that number and the next two. Each
    /// call site needs a distinct, fixed base so Blazor's diffing can match the frames between
    /// renders.
    /// </summary>
    private void BuildMachineSidEditor(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize<Index>(this, "YourMachineSID"));
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            // The field is read-only, so the ValueChanged callback that writes back to _machineSID
            // is only there to satisfy the two-way binding pattern of TextInput.
            editor.AddComponentParameter(1, "ReadOnly", true);
            editor.AddComponentParameter(2, "Value", _machineSID);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _machineSID = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
