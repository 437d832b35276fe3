/*
 * Blazor page that creates an asset, optionally prefilled from an existing asset, a QR code serial
 * or a device draft, then saves it and uploads attached files into a Teams channel folder.
 * OnInitializedAsync loads the document settings for UserId, copies the source asset when asked
 * to, then applies QR code and device prefill in that order. BuildRenderTree shows the AssetEditor
 * once loading ends. The editor calls OnSave, which adds the asset, remembers the tenant, uploads
 * the queued files and returns the edit URL. _model, UserId and _documentsToUpload are shared
 * between the editor callbacks and the save path.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Common;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/assets/create")]
public class Create : ComponentBase
{
    #region Inject

    [Inject] private TalleRexIndexedDb Database { get; set; } = default!;
    [Inject] private IUsersController UsersController { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IDocumentsController Documents { get; set; } = default!;
    [Inject] private IDocController Doc { get; set; } = default!;
    [Inject] private IDevicesController Devices { get; set; } = default!;
    [Inject] private IAssetManagerAssetsController DocAssets { get; set; } = default!;
    [Inject] private CryptoServiceWebWorker CryptoService { get; set; } = default!;

    #endregion

    #region Parameters

    /// <summary>
    /// Taken from the query string, but the QR flow may replace it with a stored or first tenant,
    /// and the tenant dropdown overwrites it. OnSave uses whatever value it holds at that point.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Always copied onto the model. It is loaded as the source asset only when CopyDataFromOrigin
    /// is also true.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "replaceId")]
    public int? ReplaceId { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "copyDataFromOrigin")]
    public bool CopyDataFromOrigin { get; set; }
    
    /// <summary>
    /// A non-empty value switches the page into QR code creation.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "qrCode")]
    public string? QrCodeSerialNumber { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "deviceId")]
    public int? DeviceId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "returnUrl")]
    public string? ReturnUrl { get; set; }

    #endregion

    #region Properties

    private AssetManagerAssetUi _model = new();
    private bool _isLoading;
    private DropdownSelectorItem<int>[] _customers = [];
    private bool _showSelectTenant;
    private bool _isQrCodeCreation;
    /// <summary>
    /// Set from DeviceId only after the device draft has loaded, so the editor gets no initial
    /// device if that call threw.
    /// </summary>
    private int? _deviceId;
    private bool _teamsChannelExists;
    private TeamChannelSettingsUi _teamChannelSettings = new();
    /// <summary>
    /// Replaced as a whole by each DocumentsToUploadChanged callback from the editor.
    /// </summary>
    private IReadOnlyList<UploadingFileInfo> _documentsToUpload = [];

    #endregion

    #region Layout

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Blazor diffs by these sequence numbers, so each call keeps a fixed, distinct number even
        // inside the nested fragments.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asset-create-page");

        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Class", "asset-create-panel");
        builder.AddComponentParameter(4, "BodyClass", "asset-create-body");
        builder.AddComponentParameter(5, "ContainerClass", "");
        builder.AddComponentParameter(6, "Control", Control.DocumentationAssetManager_AssetAdd);
        builder.AddComponentParameter(7, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(9, "AccessControl", Control.DocumentationAssetManager_AssetIndex);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "asset-create-content");

            // The editor is built only after initialization finishes, so it receives the model
            // with all prefill applied.
            if (!_isLoading)
            {
                // True only in the QR flow when at least one customer was returned.
                if (_showSelectTenant)
                {
                    content.OpenElement(13, "div");
                    content.AddAttribute(14, "class", "asset-create-tenant-field");

                    content.OpenComponent<EditorWithLabel>(15);
                    content.AddComponentParameter(16, "Class", "asset-create-tenant");
                    content.AddComponentParameter(17, "Label", LocalizationHelper.Localize<Create>(this, "SelectTenant"));
                    content.AddComponentParameter(18, "LabelClass", "form-label d-block");
                    content.AddAttribute(19, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<DropdownSelector<int>>(20);
                        editor.AddComponentParameter(21, "DefaultLabel", LocalizationHelper.Localize<Create>(this, "SelectTenant"));
                        editor.AddComponentParameter(22, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_customers);
                        editor.AddComponentParameter(23, "Class", "styled-as-input");
                        editor.AddComponentParameter(24, "SelectedValue", UserId);
                        // Writes straight into UserId. This changes the tenant used by OnSave and
                        // the UserId passed to AssetEditor.
                        editor.AddComponentParameter(25, "SelectedValueChanged",
                            EventCallback.Factory.Create<int>(this, (int value) => UserId = value));
                        editor.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.CloseElement();
                }

                content.OpenComponent<AssetEditor>(26);
                content.AddComponentParameter(27, "Model", _model);
                // A plain Func rather than an EventCallback. The editor receives the URL string
                // that OnSave returns.
                content.AddComponentParameter(28, "OnSave", (Func<Task<string>>)OnSave);
                content.AddComponentParameter(29, "UserId", UserId);
                content.AddComponentParameter(30, "IsCreation", true);
                content.AddComponentParameter(31, "InitialDeviceId", _deviceId);
                content.AddComponentParameter(32, "ExitUrl", ReturnUrl);
                content.AddComponentParameter(33, "TeamsChannelExists", _teamsChannelExists);
                content.AddComponentParameter(34, "DocumentsToUploadChanged",
                    EventCallback.Factory.Create<IReadOnlyList<UploadingFileInfo>>(this,
                        (IReadOnlyList<UploadingFileInfo> files) => _documentsToUpload = files));
                content.CloseComponent();
            }

            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    #endregion

    #region Methods

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            _isLoading = true;

            // A blank TeamId means no Teams channel is configured, so document upload is skipped
            // later.
            _teamChannelSettings = await Documents.GetDocumentsUserSettings(UserId);
            _teamsChannelExists = !String.IsNullOrWhiteSpace(_teamChannelSettings.TeamId);
            if (_teamsChannelExists)
            {
                // With a team set but no channel name or folder, the throw skips all prefill
                // below, and the catch shows it as a toast.
                if (String.IsNullOrWhiteSpace(_teamChannelSettings.ChannelDisplayName) ||
                    String.IsNullOrWhiteSpace(_teamChannelSettings.FolderId))
                {
                    throw new ArgumentNullException(null, LocalizationHelper.Localize<Create>(this, "UserSettingsAreCorrupted"));
                }
            }
            
            // Without both flags the fresh model is used, carrying only ReplaceId.
            if (ReplaceId.HasValue && CopyDataFromOrigin)
            {
                _model = await DocAssets.GetAsset(ReplaceId.Value);
            }

            // Set after the possible load, so it overrides any ReplaceId that came with the copied
            // asset.
            _model.ReplaceId = ReplaceId;

            // QR prefill runs first and device prefill second. The device draft then sets the
            // type, name and properties on top of the QR serial.
            await InitializeCreationByQrCode();
            
            await InitializeCreationByDevice();
        }
        catch (Exception ex)
        {
            // Errors are shown, not rethrown. The finally block still clears _isLoading, so the
            // editor renders with whatever state was reached.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task InitializeCreationByQrCode()
    {
        _isQrCodeCreation = !String.IsNullOrEmpty(QrCodeSerialNumber);
        if (!_isQrCodeCreation)
        {
            return;
        }

        _model.QrCodeSerialNumber = QrCodeSerialNumber;
        // QR-created assets start with no disposition status.
        _model.DispositionStatus = AssetDispositionStatusUi.None;

        UserTableRow[] customers = await UsersController.GetCustomersAll(null);
        // With no customers the selector stays hidden and UserId keeps its query value.
        if (!customers.Any())
        {
            return;
        }

        _customers = customers
            .Select(x => new DropdownSelectorItem<int>(x.UserId, x.UserName ?? String.Empty))
            .ToArray();

        _showSelectTenant = true;
        var lastTenant = await UsersController.GetLastSelectedTenant();
        // A stored value of 0 means no remembered tenant. For example, customers 17 and 42 with a
        // stored 0 give 17, and with a stored 42 give 42.
        UserId = lastTenant == 0 ? customers.First().UserId : lastTenant;
    }
    
    private async Task InitializeCreationByDevice()
    {
        if (!DeviceId.HasValue)
        {
            return;
        }
        
        var asset = await Devices.GetAssetDraftByDevice(DeviceId.Value);
        _model.AssetTypeId = asset.AssetTypeId;
        _model.Name = asset.Name;
        
        // Appends to the existing list, so properties from a copied asset stay alongside the
        // draft's properties.
        foreach (var property in asset.Properties)
        {
            _model.Properties.Add(property);
        }

        _deviceId = DeviceId;
    }

    private async Task<string> OnSave()
    {
        try
        {
            _isLoading = true;
            _model.UserId = UserId;
            // Reloaded because the tenant may have changed since initialization. UploadDocuments
            // reads FolderId from these settings.
            _teamChannelSettings = await Documents.GetDocumentsUserSettings(UserId);
            _teamsChannelExists = !String.IsNullOrWhiteSpace(_teamChannelSettings.TeamId);
            int assetId = await DocAssets.AddAsset(_model);
            // The id is stored on the model so later steps and the returned URL refer to the new
            // asset.
            _model.Id = assetId;

            // The tenant is remembered only when the selector was shown, which feeds
            // GetLastSelectedTenant next time.
            if (_showSelectTenant)
            {
                await UsersController.SaveLastSelectedTenant(UserId);
            }

            // Queued files are ignored when the tenant has no Teams channel.
            if (_teamsChannelExists && _documentsToUpload.Count > 0)
            {
                await UploadDocuments(assetId, _documentsToUpload);
            }
            
            // There is no catch here, so a failed add or upload reaches the editor as an
            // exception. Only the loading flag is reset.
            return UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral, UserId, queryParams: new() { {
                QueryParam.Id, $"{assetId}"
            }});
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task UploadDocuments(int assetId, IReadOnlyList<UploadingFileInfo> documentsToUpload)
    {
        var folderName = DocumentHelper.BuildAssetFolderName(assetId);
        // Gets or creates an "Assets" folder under the channel folder, then a per-asset folder
        // inside it. Each lookup falls back to creation when it returns null.
        var rootFolder = await Documents.GetFolder(UserId, _teamChannelSettings.FolderId, "Assets") ??
                         await Documents.CreateFolder(UserId, _teamChannelSettings.FolderId, "Assets");
        var folder = await Documents.GetFolder(UserId, rootFolder.DriveItemId, folderName) ??
                     await Documents.CreateFolder(UserId, rootFolder.DriveItemId, folderName);

        // The folder id goes in first so the folder is tagged too. The capacity is one more than
        // the file count.
        var docIds = new List<int>(documentsToUpload.Count + 1) { folder.Id };
        var docTag = new DocTag()
        {
            Id = assetId,
            Name = _model.Name,
            Type = DocTagType.Assets,
        };

        // Every file is marked Waiting before any upload starts, since the uploads then run one at
        // a time.
        foreach (UploadingFileInfo uploadingFile in documentsToUpload)
        {
            await uploadingFile.SetState(FileUploadState.Waiting);
        }

        foreach (var doc in documentsToUpload)
        {
            try
            {
                // File bodies are stored encrypted in IndexedDB under the file id. A missing entry
                // is reported and skipped, and its state stays Waiting.
                var uploadingFile = await Database.UploadingFiles.GetAsync<string, UploadingFile>(doc.Id);
                if (uploadingFile is null)
                {
                    await JsHelper.ToastError(Js, String.Format(LocalizationHelper.Localize<Create>(this, "FileNotFound"), doc.Name));
                    continue;
                }

                await doc.SetState(FileUploadState.Uploading);
                var fileBodyBytes = await CryptoService.DecryptAsync(uploadingFile.FileBodyEncrypted, doc.Password);
                // The Fail conflict mode makes an upload with an existing name throw, which the
                // catch below reports.
                var document = await Documents.UploadTeamsChannelDocument(UserId, folder.DriveItemId, doc.Name, fileBodyBytes, DriveItemConflictBehaviorUi.Fail);
                docIds.Add(document.Id);
                await doc.SetState(FileUploadState.Uploaded);
            }
            catch (Exception ex)
            {
                // A failure affects only this file. It is logged and toasted, the loop continues,
                // and the file's state is not set to Uploaded.
                var message = String.Format(LocalizationHelper.Localize<Create>(this, "DocumentUploadFailed"), doc.Name, ex.Message);
                await Console.Error.WriteLineAsync(message);
                await Console.Error.WriteLineAsync(ex.ToString());
                await JsHelper.ToastError(Js, message);
            }
        }

        // Tags the folder and each successfully uploaded document with the asset. If every upload
        // failed, only the folder is tagged.
        await Doc.AddTags(UserId, DocItemType.Asset, [.. docIds], [docTag]);
    }

    #endregion
}
