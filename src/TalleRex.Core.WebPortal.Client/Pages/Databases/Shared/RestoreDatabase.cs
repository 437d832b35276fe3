/*
 * Restores an SQL database from a backup file, either uploaded from the browser or picked from the
 * package's files. OnInitializedAsync loads the database by DatabaseId; until it is loaded the
 * page shows a spinner. After that it shows the restore-option radio, the picker that fits the
 * chosen option, a MySQL or SQL Server note, and submit buttons. On Restore, an uploaded file is
 * sent to the controller in chunks and then restored from the returned path; a package file is
 * restored directly. Both paths then navigate to the add/edit page that fits the database's
 * resource group.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared
{
    public class RestoreDatabase : ComponentBase
    {


        /// <summary>
        /// Used only in the redirect URL and by the package file picker; loading and restoring go
        /// by DatabaseId alone.
        /// </summary>
        [Parameter]
        public int PackageId { get; set; }


        [Parameter]
        public int DatabaseId { get; set; }


        /// <summary>
        /// Applied to PageContainer only after the database has loaded; while loading, an empty
        /// class is passed instead.
        /// </summary>
        [Parameter]
        public string ContainerClass { get; set; } = "container";


        [Parameter]
        public bool ClearSubmitContainerStyle { get; set; }


        [Inject]
        private CommonJS CommonJS { get; set; } = default!;


        [Inject]
        private MenuSingleton Menu { get; set; } = default!;


        [Inject]
        private IconsService Icons { get; set; } = default!;


        [Inject]
        private NavigationManager Nav { get; set; } = default!;


        [Inject]
        private IJSRuntime JS { get; set; } = default!;


        [Inject]
        private IDatabaseController DatabaseController { get; set; } = default!;



        /// <summary>
        /// Chunk size in bytes for uploads: 5,000,000, so a 12,000,000-byte file goes up as chunks
        /// of 5,000,000, 5,000,000 and 2,000,000.
        /// </summary>
        private const int FileBufferLenght = 5000000;


        /// <summary>
        /// Null until GetSqlDatabase succeeds. Rendering, the title, the MySQL check and the
        /// redirect target all read it.
        /// </summary>
        private SqlDatabaseUi? _database;


        /// <summary>
        /// Set by FilesUpload through OnFilesSelected. MaxFiles is 1, and only the first entry is
        /// ever read.
        /// </summary>
        private IReadOnlyList<FileUpload> _selectedFiles = Array.Empty<FileUpload>();


        private RestoreOptions _selectedRestoreOption;


        /// <summary>
        /// Server path chosen in the package TreeViewInput; null or empty means no package file is
        /// chosen.
        /// </summary>
        private string? _filePath;


        /// <summary>
        /// Drives the save button's loading state while RestoreSqlDatabase runs; the finally block
        /// resets it.
        /// </summary>
        private bool _isRestoreButtonLoading;


        private FilesUpload? _filesUpload;


        /// <summary>
        /// Decides which note to show. Set once after loading and true when no MySQL resource group
        /// is detected, including when loading failed.
        /// </summary>
        private bool _isMsSql;


        /// <summary>
        /// The page shell is rendered here and its body is delegated to RenderPageContent as a
        /// ChildContent fragment, so the title and icon show even while loading.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainer>(0);
            builder.AddComponentParameter(1, "Title", GetTitle());
            builder.AddComponentParameter(2, "IconClass", Icons.Class(IconUi.Restore, IconSize.Large));
            builder.AddComponentParameter(3, "ContainerClass", _database is null ? string.Empty : ContainerClass);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }


        private void RenderPageContent(RenderTreeBuilder builder)
        {
            // If loading threw, _database stays null, so this spinner keeps showing and nothing
            // below is rendered.
            if (_database is null)
            {
                builder.OpenComponent<Spinner>(5);
                builder.AddComponentParameter(6, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }


            builder.OpenComponent<EditorWithLabel>(7);
            builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<RestoreDatabase>(this, "RestoreFrom"));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderRestoreOptions);
            builder.CloseComponent();


            // Either the upload control or the package file picker is rendered; the radio callback
            // switches between them on the next render.
            if (_selectedRestoreOption == RestoreOptions.FromUploadedFile)
            {
                builder.OpenComponent<FormGroup>(15);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)RenderFilesUpload);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<FormGroup>(22);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)RenderPackageFilePicker);
                builder.CloseComponent();
            }


            // The note is chosen from the _isMsSql flag set at initialisation, not from the
            // current resource group.
            string noteText = _isMsSql
                ? LocalizationHelper.Localize<RestoreDatabase>(this, "SqlServerNote")
                : LocalizationHelper.Localize<RestoreDatabase>(this, "MySqlNote");


            builder.OpenComponent<Note>(29);
            builder.AddComponentParameter(30, "Text", noteText);
            builder.CloseComponent();


            builder.OpenComponent<SubmitButtonsPanel>(31);
            builder.AddComponentParameter(32, "SaveButtonText", LocalizationHelper.Localize<RestoreDatabase>(this, "Restore"));
            // RestoreSqlDatabase handles both options; Cancel and Exit uses the same RedirectBack
            // that follows a successful restore.
            builder.AddComponentParameter(33, "OnSaveClick", EventCallback.Factory.Create(this, RestoreSqlDatabase));
            builder.AddComponentParameter(34, "IsSaveLoading", _isRestoreButtonLoading);
            builder.AddComponentParameter(35, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(36, "ClearContainerStyle", ClearSubmitContainerStyle);
            builder.AddComponentParameter(37, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
            builder.CloseComponent();
        }


        private void RenderRestoreOptions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadioEnum<RestoreOptions>>(10);
            builder.AddComponentParameter(11, "ItemClass", "my-1");
            builder.AddComponentParameter(12, "Inline", true);
            builder.AddComponentParameter(13, "SelectedItem", _selectedRestoreOption);
            // The lambda only stores the value; EventCallback then triggers a re-render, which
            // swaps the picker below.
            builder.AddComponentParameter(14, "SelectedItemChanged",
                EventCallback.Factory.Create<RestoreOptions>(this, value => _selectedRestoreOption = value));
            builder.CloseComponent();
        }


        private void RenderFilesUpload(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FilesUpload>(17);
            builder.AddComponentParameter(18, "MaxFiles", 1);
            // The 2 GB limit here matches the limit passed to OpenReadStream in
            // RestoreSqlDatabaseFromUploadedFiles, so a file accepted here can be read there.
            builder.AddComponentParameter(19, "MaxFileSize", BytesConverter.ConvertGbToBytes(2m));
            builder.AddComponentParameter(20, "OnFilesSelected",
                EventCallback.Factory.Create<IReadOnlyList<FileUpload>>(this, OnFilesSelected));
            builder.AddComponentReferenceCapture(21, reference => _filesUpload = (FilesUpload)reference);
            builder.CloseComponent();
        }


        private void RenderPackageFilePicker(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TreeViewInput>(24);
            builder.AddComponentParameter(25, "PackageId", PackageId);
            builder.AddComponentParameter(26, "IncludeFiles", true);
            builder.AddComponentParameter(27, "Path", _filePath);
            // Two-way binding: the picker's chosen path lands in _filePath, which
            // RestoreSqlDatabase then checks.
            builder.AddComponentParameter(28, "PathChanged",
                EventCallback.Factory.Create<string>(this, value => _filePath = value));
            builder.CloseComponent();
        }


        protected override async Task OnInitializedAsync()
        {
            // A failed load is shown as a toast instead of being thrown, so the component still
            // initialises.
            try
            {
                await GetSqlDatabase();
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(JS, exception);
            }


            // Compares the enum name case-insensitively with "MySql": MySQLLinux gives
            // "MySQLLinux", which matches, so _isMsSql is false; MsSqlServer doesn't match, so it
            // is true. A null database makes the comparison false, so _isMsSql becomes true.
            _isMsSql = !(_database?.ResourceGroup.ToString()?.StartsWith("MySql", StringComparison.OrdinalIgnoreCase) == true);


            await base.OnInitializedAsync();
        }


        private async Task GetSqlDatabase()
        {
            _database = await DatabaseController.GetSqlDatabase(DatabaseId);
        }


        private Task OnFilesSelected(IReadOnlyList<FileUpload> files)
        {
            _selectedFiles = files;


            return Task.CompletedTask;
        }


        private async Task RestoreSqlDatabase()
        {
            try
            {
                _isRestoreButtonLoading = true;


                // Each branch either returns early, for nothing to restore, or restores and
                // navigates away; any exception from either is shown as a toast.
                if (_selectedRestoreOption == RestoreOptions.FromUploadedFile)
                {
                    await RestoreSqlDatabaseFromUploadedFiles();
                }
                else
                {
                    // No package file chosen: returns quietly without calling the controller, and
                    // finally still clears the loading flag.
                    if (string.IsNullOrEmpty(_filePath))
                    {
                        return;
                    }


                    await DatabaseController.RestoreSqlDatabaseFromPackageFiles(DatabaseId, new[] { _filePath });


                    await RedirectBack();
                }
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(JS, exception);
            }
            finally
            {
                _isRestoreButtonLoading = false;
            }
        }


        /// <summary>
        /// Uploads the first selected file in 5,000,000-byte chunks. The first call has a null
        /// path, and the path it returns is passed with every later chunk so they append to the
        /// same server file. Restore is then started from that path. With no files selected it
        /// returns without doing anything.
        /// </summary>
        private async Task RestoreSqlDatabaseFromUploadedFiles()
        {
            if (_selectedFiles.Count == 0)
            {
                return;
            }


            string? path = null;
            FileUpload first = _selectedFiles[0];
            string fileName = first.FileData.Name;


            // The read stream's limit is the same 2 GB as the upload control's MaxFileSize.
            await using Stream stream = first.FileData.OpenReadStream(BytesConverter.ConvertGbToBytes(2m));
            int readBytes;


            do
            {
                // A fresh buffer for each chunk, so an array already passed to the controller
                // isn't overwritten by the next read.
                byte[] buffer = new byte[FileBufferLenght];
                // ReadAtLeastAsync fills the whole buffer unless the stream ends first, so a short
                // count means the last chunk has been read.
                readBytes = await stream.ReadAtLeastAsync(buffer, FileBufferLenght, throwOnEndOfStream: false);


                // Shrinks the last chunk to its real length so no trailing zero bytes are sent.
                // When the file size is an exact multiple of the buffer, a final empty chunk is
                // sent; for 10,000,000 bytes, the reads are 5,000,000, 5,000,000 and 0.
                if (readBytes < FileBufferLenght)
                {
                    Array.Resize(ref buffer, readBytes);
                }


                string chunkPath = await DatabaseController
                    .AppendSqlBackupBinaryChunk(DatabaseId, fileName, path, buffer);


                // Keeps only the path returned for the first chunk; the paths returned for later
                // chunks are ignored.
                path ??= chunkPath;
            }
            while (readBytes == FileBufferLenght);


            await DatabaseController.RestoreSqlDatabaseFromUploadedFiles(DatabaseId, new[] { path });


            await RedirectBack();
        }


        private string GetTitle()
        {
            // Before the database loads, the name is null and the title is just the localized word
            // followed by a space.
            return LocalizationHelper.Localize<RestoreDatabase>(this, "Restore") + " " + _database?.Name;
        }


        /// <summary>
        /// Maps the database's resource group to the matching add/edit page and navigates there
        /// with the package id and the database id, formatted in the invariant culture. A null
        /// database or any other group shows a localized toast and stays on the page.
        /// </summary>
        private async Task RedirectBack()
        {
            Control? control = null;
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
            }


            if (control is null)
            {
                await JsHelper.ToastError(
                    JS,
                    LocalizationHelper.Localize<RestoreDatabase>(this, "EmptyResourceGroupError"));
                return;
            }


            Nav.NavigateTo(
                UrlInfo.BuildUrl(
                    control,
                    packageId: PackageId,
                    queryParams: new()
                    {
                        [QueryParam.Databases_Id] = DatabaseId.ToString(CultureInfo.InvariantCulture)
                    }));
        }
    }
}
