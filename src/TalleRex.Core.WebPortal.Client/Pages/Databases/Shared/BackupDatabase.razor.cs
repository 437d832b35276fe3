/*
 * Renders a database backup form and sends the chosen settings to the database controller. On
 * initialization the component loads the database by DatabaseId, derives a default file name, asks
 * whether saving to a server folder is allowed for the current user, and decides whether the
 * engine is MS SQL. A spinner shows until the database is loaded. Form fields write straight into
 * private fields, and the Backup button passes them to BackupSqlDatabase, which may start a
 * browser download and then navigates back to the edit page chosen by resource group.
 */
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Globalization;
using System.IO;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

public class BackupDatabase : ComponentBase
{
    /// <summary>
    /// Null until loading finishes; while it is null the page shows only a spinner and the
    /// container gets an empty class.
    /// </summary>
    private SqlDatabaseUi? _database;

    /// <summary>
    /// The name shown in the editor and sent to the server. Its extension follows the zip flag and,
    /// for MS SQL, the backup format; after a backup it is replaced by the name the server
    /// returned.
    /// </summary>
    private string? _fileName;
    /// <summary>
    /// True for every resource group whose name does not start with MySql, compared
    /// case-insensitively, and also when no database was loaded.
    /// </summary>
    private bool _isMsSql;
    private bool _zipBackup = true;

    private BackupFormat _selectedBackupFormat;

    private BackupOptions _selectedBackupOption;
    /// <summary>
    /// Options the radio list cannot select. It stays null when the database has no resource group,
    /// and holds SaveToServerFolder when the controller denies that option.
    /// </summary>
    private BackupOptions[] _disabledBackupOptions;
    /// <summary>
    /// Starts as a single backslash and is passed both to the tree picker and to the backup call,
    /// even when the download option is chosen.
    /// </summary>
    private string _folderPath = "\\";

    /// <summary>
    /// Drives the save button's loading state; BackupSqlDatabase sets it and clears it in its
    /// finally block.
    /// </summary>
    private bool _isBackupButtonLoading;

    [Inject] private CommonJS CommonJS { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IDatabaseController DatabaseController { get; set; } = null!;

    [Parameter] public string ContainerClass { get; set; } = "container";
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int DatabaseId { get; set; }
    [Parameter] public bool ClearSubmitContainerStyle { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals, each unique, so Blazor's diffing can match frames
    /// between renders; conditional blocks keep their own numbers instead of shifting the ones
    /// after them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        builder.AddComponentParameter(1, "Title", GetTitle());
        builder.AddComponentParameter(2, "IconClass", Icons.Class(IconUi.Backup, IconSize.Large));
        builder.AddComponentParameter(3, "ContainerClass", _database is null ? string.Empty : ContainerClass);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            if (_database is null)
            {
                content.OpenComponent<Spinner>(5);
                content.AddComponentParameter(6, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<EditorWithLabel>(7);
            content.AddComponentParameter(8, "Label", LocalizationHelper.Localize<BackupDatabase>(this, "FileName"));
            content.AddAttribute(9, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(10);
                editor.AddComponentParameter(11, "Value", _fileName);
                editor.AddComponentParameter(12, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (string value) => { _fileName = value; }));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            // The format choice applies only to MS SQL, so MySQL databases never see it and keep
            // the default format.
            if (_isMsSql)
            {
                content.OpenComponent<EditorWithLabel>(13);
                content.AddComponentParameter(14, "Label", LocalizationHelper.Localize<BackupDatabase>(this, "BackupFormat"));
                content.AddAttribute(15, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<RadioEnum<BackupFormat>>(16);
                    editor.AddComponentParameter(17, "ItemClass", "my-1");
                    editor.AddComponentParameter(18, "Inline", false);
                    editor.AddComponentParameter(19, "SelectedItem", _selectedBackupFormat);
                    editor.AddComponentParameter(20, "SelectedItemChanged",
                        EventCallback.Factory.Create<BackupFormat>(this, (BackupFormat value) => { _selectedBackupFormat = value; }));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<FormGroup>(21);
            content.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<CheckBox>(23);
                group.AddComponentParameter(24, "Label", LocalizationHelper.Localize<BackupDatabase>(this, "ZipBackup"));
                // OnChanged rewrites the file name's extension, while CheckedChanged stores the
                // flag itself.
                group.AddComponentParameter(25, "OnChanged", EventCallback.Factory.Create<bool>(this, OnZipBackupChanged));
                group.AddComponentParameter(26, "Checked", _zipBackup);
                group.AddComponentParameter(27, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, (bool value) => { _zipBackup = value; }));
                group.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(28);
            content.AddComponentParameter(29, "Label", LocalizationHelper.Localize<BackupDatabase>(this, "BackupOptions"));
            content.AddAttribute(30, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<RadioEnum<BackupOptions>>(31);
                editor.AddComponentParameter(32, "ItemClass", "my-1");
                editor.AddComponentParameter(33, "Inline", true);
                editor.AddComponentParameter(34, "DisabledItems", _disabledBackupOptions);
                editor.AddComponentParameter(35, "SelectedItem", _selectedBackupOption);
                editor.AddComponentParameter(36, "SelectedItemChanged",
                    EventCallback.Factory.Create<BackupOptions>(this, (BackupOptions value) => { _selectedBackupOption = value; }));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            // The destination picker appears only for the server-folder option; otherwise
            // _folderPath keeps its last value.
            if (_selectedBackupOption == BackupOptions.SaveToServerFolder)
            {
                content.OpenComponent<EditorWithLabel>(37);
                content.AddComponentParameter(38, "Label", LocalizationHelper.Localize<BackupDatabase>(this, "BackupDestination"));
                content.AddAttribute(39, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TreeViewInput>(40);
                    editor.AddComponentParameter(41, "PackageId", PackageId);
                    editor.AddComponentParameter(42, "Path", _folderPath);
                    editor.AddComponentParameter(43, "PathChanged",
                        EventCallback.Factory.Create<string>(this, (string value) => { _folderPath = value; }));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<SubmitButtonsPanel>(44);
            content.AddComponentParameter(45, "SaveButtonText", LocalizationHelper.Localize<BackupDatabase>(this, "Backup"));
            content.AddComponentParameter(46, "OnSaveClick", EventCallback.Factory.Create(this, BackupSqlDatabase));
            content.AddComponentParameter(47, "IsSaveLoading", _isBackupButtonLoading);
            content.AddComponentParameter(48, "ShowCancelAndExitButton", true);
            content.AddComponentParameter(49, "ClearContainerStyle", ClearSubmitContainerStyle);
            content.AddComponentParameter(50, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Steps run in order because the file name needs the loaded database and the permission check
    /// needs its resource group. Any failure becomes a toast instead of propagating, and the steps
    /// after it do not run.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await GetSqlDatabase();
            GetFileName();
            await CheckPermissions();
        }

        catch (Exception ex)
        {
            await JS.ToastError(ex);
        }

        // Computed after the try block, so it is set even when loading fails. With no database the
        // null-conditional chain yields false and the negation makes it true. Because it is set
        // after GetFileName, that first call sees _isMsSql as false.
        _isMsSql = !(_database?.ResourceGroup.ToString()?.StartsWith("MySql",
            StringComparison.OrdinalIgnoreCase) ?? false);
        await base.OnInitializedAsync();
    }

    private async Task GetSqlDatabase()
    {
        _database = await DatabaseController.GetSqlDatabase(DatabaseId);
    }

    private void GetFileName()
    {
        // The database name is used only when no name is set yet; if both are null, concatenation
        // leaves just the extension, such as ".zip".
        _fileName ??= _database?.Name;
        // For a database named shop: zipped gives shop.zip; unzipped MS SQL gives shop.bak or
        // shop.bacpac by format; unzipped MySQL gives shop.sql.
        if (_zipBackup)
            _fileName += ".zip";
        else
        {
            _fileName = _isMsSql
                ? _selectedBackupFormat == BackupFormat.Bak
                    ? _fileName + ".bak"
                    : _fileName + ".bacpac"
                : _fileName + ".sql";
        }
    }

    private async Task CheckPermissions()
    {
        if (_database?.ResourceGroup is not null)
        {
            // A missing user id is sent as 0.
            int? userId = (await Menu.Defaults.Value).UserId;
            _disabledBackupOptions = await DatabaseController.IsSaveBackupToServerFolderEnabled(userId ?? 0,
                _database.ResourceGroup ?? ResourceGroupsUi.MsSqlServer)
                ? []
                : [BackupOptions.SaveToServerFolder];
        }
    }

    private async Task BackupSqlDatabase()
    {
        try
        {
            _isBackupButtonLoading = true;
            // Data is requested only for the Bacpac format; any other format passes false.
            bool includeData = _selectedBackupFormat == BackupFormat.Bacpac;
            string fileFullNameOnServer = await DatabaseController.BackupSqlDatabase(DatabaseId, _fileName ?? string.Empty, _zipBackup,
                _selectedBackupOption == BackupOptions.Download,
                _folderPath,
                includeData);
            // Backslashes become forward slashes so Path.GetFileName strips the folder whichever
            // separator the server used: C:\Backups\shop.zip becomes shop.zip.
            _fileName = Path.GetFileName(fileFullNameOnServer.Replace("\\", "/", StringComparison.OrdinalIgnoreCase));
            if (_selectedBackupOption == BackupOptions.Download)
            {
                // The full server path is escaped into a single route segment, so its separators
                // cannot split the URL.
                string? url =
                    $"api/Database/Database/DownloadBackup/{DatabaseId}/{Uri.EscapeDataString(fileFullNameOnServer)}";
                await CommonJS.SaveByLink(_fileName, url);
            }

            // Runs after both download and server-folder backups, so the form closes on success.
            await RedirectBack();
        }
        catch (JSException ex)
        {
            await JS.ToastError(ex.Message);
        }
        catch (Exception ex)
        {
            await JS.ToastError(ex);
        }
        finally
        {
            _isBackupButtonLoading = false;
        }
    }

    private void OnZipBackupChanged(bool isChecked)
    {
        // Strips one extension, so shop.zip becomes shop before the new ending is added.
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(_fileName);
        if (isChecked)
        {
            _fileName = fileNameWithoutExtension + ".zip";
        }
        else
        {
            _fileName = fileNameWithoutExtension;
            // GetFileName keeps the stripped name, since it is no longer null, and appends the
            // format or .sql extension. This relies on _zipBackup already being false; if it were
            // still true, .zip would be appended again.
            GetFileName();
        }
    }

    /// <summary>
    /// While loading, the name part is empty, leaving the localized word followed by a space.
    /// </summary>
    private string GetTitle() => LocalizationHelper.Localize<BackupDatabase>(this, "Backup") + " " + _database?.Name;

    private async Task RedirectBack()
    {
        Control? control = null;
        // Each of the four resource groups maps to its own add-edit page.
        switch (_database?.ResourceGroup)
        {
            case ResourceGroupsUi.MsSqlServer:
                control = Control.SpaceMsSqlServer_AddEdit;
                break;

            case ResourceGroupsUi.MsSqlServerLinux:
                control = Control.SpaceMsSqlServerLinux_AddEdit;
                break;

            case ResourceGroupsUi.MySQL:
                control = Control.SpaceMySQL_AddEdit;
                break;

            case ResourceGroupsUi.MySQLLinux:
                control = Control.SpaceMySQLLinux_AddEdit;
                break;

            // Any other or missing group shows an error, yet the navigation below still runs with
            // a null control.
            default:
                await JS.ToastError(LocalizationHelper.Localize<BackupDatabase>(this, "EmptyResourceGroupError"));
                break;
        }

        // The database id is formatted with the invariant culture, so the query string does not
        // vary by locale.
        Nav.NavigateTo(UrlInfo.BuildUrl(control,
            packageId: PackageId,
            queryParams: new QueryParams
            {
                { QueryParam.Databases_Id, DatabaseId.ToString(CultureInfo.InvariantCulture) }
            }));
    }
}
