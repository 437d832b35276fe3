using CloudNimble.BlazorEssentials.IndexedDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.Common;
using TalleRex.Core.WebPortal.Components.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.FilesUpload
{
    public partial class SmartFilesUpload : ComponentBase, IAsyncDisposable
    {
        #region Parameters

        /// <summary>
        /// Gets or sets a value indicating whether the component is in a loading state.
        /// </summary>
        /// <remarks>When <see langword="true"/>, the component may render a spinner or otherwise indicate that data is
        /// being loaded or processed. Changing this property typically triggers a re-render to reflect the current
        /// loading state.</remarks>
        [Parameter]
        public bool IsLoading { get; set; } = false;

        /// <summary>
        /// Gets or sets the maximum number of files allowed for upload.
        /// </summary>
        /// <remarks>The maximum number of files that can be uploaded in a single operation. Must be a non-negative integer.</remarks>
        [Parameter]
        public int MaxFiles { get; set; } = 20;

        /// <summary>
        /// Gets or sets the maximum allowed file size, in bytes, for uploaded files.
        /// </summary>
        [Parameter]
        public long MaxFileSize { get; set; } = 10485760;
        /// <summary>
        /// Invoked after a batch is added, after a removal, and when stored entries go missing. The
        /// list always holds only entries in the Reviewing state.
        /// </summary>
        [Parameter]
        public EventCallback<IReadOnlyList<UploadingFileInfo>> OnFilesChanged { get; set; }

        /// <summary>
        /// Gets or sets the access type required to view and submit documents.
        /// </summary>
        [Parameter]
        public AuthAccessType? Access { get; set; }

        [Inject]
        private TalleRexIndexedDb Database { get; set; } = null!;

        [Inject]
        private IStringLocalizer<FilesUpload> Loc { get; set; } = null!;

        [Inject]
        private CryptoServiceWebWorker CryptoService { get; set; } = null!;

        [Inject]
        private CommonJS CommonJs { get; set; } = null!;

        [CascadingParameter]
        public IAuthorizeControl? AuthorizeControl { get; set; }

        /// <summary>
        /// Holds every entry shown in the queue, including Error rows whose Id is empty and that
        /// have nothing in the database.
        /// </summary>
        private List<UploadingFileInfo> Files { get; } = new();

        #endregion Parameters

        public SmartFilesUpload()
        {
            // Lazy so that authorization is checked on first use, after cascading parameters and
            // Access are set, not while the constructor runs. With no AuthorizeControl or no
            // Access, access is granted.
            _authorizedFunc = new Lazy<Task<bool>>(() =>
            {
                if (AuthorizeControl != null && Access.HasValue)
                {
                    return AuthorizeControl.HasAccess(Access.Value);
                }
                return Task.FromResult(true);
            });
        }

        #region Fields

        private InputFile? _inputFile;
        private string _zoneClass = "";
        private string _errorMessage = "";

        private readonly Lazy<Task<bool>> _authorizedFunc;
        private bool _addingFileToQueue = false;
        private bool _isAuthorized = true;

        #endregion Fields

        #region Lifecycle Events

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            await CryptoService.InitializeAsync();
            _isAuthorized = await _authorizedFunc.Value;

            // Without an UploadDate index, stale cleanup is skipped and nothing else is done.
            if (Database.UploadingFiles.Indexes.FirstOrDefault((i => i.Name == nameof(UploadingFile.UploadDate))) is not { } uploadDateIndex)
            {
                return;
            }

            // Entries with an UploadDate of one day ago or earlier are removed, so encrypted
            // bodies from abandoned sessions do not pile up. DateTime.Now is local time, matching
            // how UploadDate is written.
            var minimalUploadDate = DateTime.Now.AddDays(-1);
            var filesToDelete = await uploadDateIndex.GetAllKeysAsync<DateTime, string>(new KeyRange<DateTime>
            {
                Upper = minimalUploadDate
            });

            if (filesToDelete != null && filesToDelete.Count > 0)
            {
                await Database.UploadingFiles.BatchDeleteAsync(filesToDelete.ToArray());
            }
        }

        public async Task OpenFilePicker()
        {
            // Needs the component to have rendered, because _inputFile is only set through @ref
            // once the markup is shown.
            await CommonJs.Click(_inputFile!.Element!);
        }

        public async Task ClearErrorFiles()
        {
            // Copied with ToArray because DeleteUploadingFile removes from Files while the loop
            // runs.
            var errorFiles = Files.Where((f => f.State == FileUploadState.Error)).ToArray();

            foreach (var errorFile in errorFiles)
            {
                await DeleteUploadingFile(errorFile);
            }

            if (errorFiles.Length != 0)
            {
                await InvokeAsync(StateHasChanged);
                // The short delay yields so the browser can paint before work carries on.
                await Task.Delay(10);
            }
        }

        #endregion Lifecycle Events

        #region Methods

        private void HandleDragOver(DragEventArgs e)
        {
            if (IsLoading)
            {
                return;
            }

            _zoneClass = "file-drop-zone-dragging";
        }

        private void HandleDragLeave(DragEventArgs e)
        {
            _zoneClass = "";
        }

        /// <summary>
        /// Processes the set of files selected by the user and prepares them for upload, updating the upload queue and
        /// notifying listeners of changes.
        /// </summary>
        /// <remarks>This method validates each selected file, ensuring it does not exceed size limits,
        /// duplicate existing files, or violate other constraints. Valid files are encrypted and added to the upload
        /// queue. If the total number of files exceeds the allowed maximum, an error message is set and no files are
        /// added. The method updates the UI while processing and raises the OnFilesChanged event once the selected
        /// files have been processed. File processing errors are recorded on the corresponding file entry.</remarks>
        /// <param name="e">An InputFileChangeEventArgs instance containing information about the selected files from an input element.</param>
        /// <returns>A Task representing the asynchronous operation.</returns>
        private async Task AddFilesToQueue(InputFileChangeEventArgs e)
        {
            // Guards against a second selection while a batch is still being processed.
            if (IsLoading)
            {
                return;
            }

            try
            {
                IsLoading = true;
                _zoneClass = "";
                _errorMessage = null!;
                _addingFileToQueue = true;

                // Error rows are dropped first so they do not count against MaxFiles or block a
                // retry under the same name.
                await ClearErrorFiles();

                await InvokeAsync(StateHasChanged);
                await Task.Delay(10);

                var reviewFilesCount = Files.Count((f => f.State == FileUploadState.Reviewing));
                // Only Reviewing entries count toward the limit. If the queue is already full, the
                // whole selection is rejected.
                if (reviewFilesCount >= MaxFiles)
                {
                    _errorMessage = e.FileCount == 1
                        ? string.Format(Loc["TheMaximumNumberOfFilesExceededSingle"], MaxFiles)
                        : string.Format(Loc["TheMaximumNumberOfFilesExceededMulti"], MaxFiles, e.FileCount);
                    return;
                }

                // Selections that would go over the limit are rejected entirely, never trimmed.
                // For example, with MaxFiles 20, 18 reviewing and 3 picked, nothing is added and
                // the message says 2 are allowed.
                if (e.FileCount + reviewFilesCount is var totalFiles && totalFiles > MaxFiles)
                {
                    var allowedFiles = MaxFiles - reviewFilesCount;
                    _errorMessage = allowedFiles == 1
                        ? string.Format(Loc["YouCanAddOneFile"], e.FileCount)
                        : string.Format(Loc["YouCanAddNumberFiles"], allowedFiles, e.FileCount);
                    return;
                }

                // The MaxFiles cap cannot be hit here, because the checks above keep FileCount at
                // or below MaxFiles.
                var files = e.GetMultipleFiles(MaxFiles);
                foreach (var file in files)
                {
                    // A size of zero covers empty files and dropped folders. Either way, the row
                    // is kept with an empty Id so it shows as an error.
                    if (file.Size == 0 || file.Size > MaxFileSize)
                    {
                        Files.Add(new UploadingFileInfo(
                            id: string.Empty,
                            name: file.Name,
                            size: file.Size,
                            state: FileUploadState.Error)
                        {
                            ErrorMessage = file.Size == 0
                            ? string.Format(Loc["FolderOrFileWithNoContent"], file.Name)
                            : string.Format(Loc["FileExceedsMaximumSize"], file.Name, FilePresentationHelper.FormatFileSize(MaxFileSize))
                        });

                        continue;
                    }

                    // Names are compared without regard to case, against every row still in the
                    // queue.
                    if (Files.Any((f => string.Equals(f.Name, file.Name, StringComparison.OrdinalIgnoreCase))))
                    {
                        Files.Add(new UploadingFileInfo(
                            id: string.Empty,
                            name: file.Name,
                            size: file.Size,
                            state: FileUploadState.Error)
                        {
                            ErrorMessage = string.Format(Loc["DuplicatedFileName"], file.Name)
                        });

                        continue;
                    }

                    // Each file gets its own random key. The key is kept only in memory on the
                    // entry, so stored bodies cannot be decrypted after a reload.
                    var password = Guid.NewGuid().ToString("N");
                    var (id, errorMessage) = await SaveFileToBrowserDb(file, password);

                    if (id is null)
                    {
                        Files.Add(new UploadingFileInfo(
                            id: string.Empty,
                            name: file.Name,
                            size: file.Size,
                            state: FileUploadState.Error)
                        {
                            ErrorMessage = errorMessage ?? Loc["UnknownError"]
                        });
                    }
                    else
                    {
                        var uploadingFile = new UploadingFileInfo(
                            id: id,
                            name: file.Name,
                            size: file.Size,
                            state: FileUploadState.Reviewing)
                        {
                            Password = password,
                            OnStateChanged = EventCallback.Factory.Create(this, OnFileStateChanged)
                        };
                        Files.Add(uploadingFile);
                    }

                    // Re-renders after each file so progress shows while large files are
                    // encrypted.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(10);
                }
                await OnFilesChanged.InvokeAsync(Files.Where(f => f.State == FileUploadState.Reviewing).ToList().AsReadOnly());
            }
            finally
            {
                // Cleared in finally, so the component unlocks even after an early return or an
                // exception.
                IsLoading = false;
                _addingFileToQueue = false;
            }
        }

        /// <summary>
        /// Lets a state change made on an entry from outside re-render the table.
        /// </summary>
        private async Task OnFileStateChanged()
        {
            await InvokeAsync(StateHasChanged);
            await Task.Delay(10);
        }

        /// <summary>
        /// Saves the specified file to the browser's local database with encryption, generating a unique identifier for
        /// retrieval.
        /// </summary>
        /// <remarks>The file is encrypted using the provided password before being saved. If the save
        /// operation fails, no exception is thrown; instead, the returned tuple includes an error message. The generated
        /// identifier can be used to retrieve and decrypt the file later.</remarks>
        /// <param name="file">The file to be saved to the browser database. Must not be null and must support reading via OpenReadStream.</param>
        /// <param name="password">The password to use for encrypting the file data before saving. Must not be null or empty.</param>
        /// <returns>A tuple containing the unique identifier of the saved file if successful; otherwise, null and an error
        /// message describing the failure if the save operation did not complete.</returns>
        private async Task<(string? id, string? errorMessage)> SaveFileToBrowserDb(IBrowserFile file, string password)
        {
            string? id;

            try
            {
                // The id is chosen before reading so the stored record and its key match. AddAsync
                // returns the key that is actually stored.
                id = await GenerateUniqueFileId();

                // The same MaxFileSize limit is passed to the stream, so an oversize read fails
                // here rather than reading past it.
                await using var readStream = file.OpenReadStream(MaxFileSize);
                var encryptedFileBody = await CryptoService.EncryptStreamAsync(readStream, password);

                var uploadingFile = new UploadingFile
                {
                    Id = id,
                    UploadDate = DateTime.Now,
                    FileBodyEncrypted = encryptedFileBody
                };

                id = await Database.UploadingFiles.AddAsync(uploadingFile);

                return (id, null);
            }
            catch (Exception ex)
            {
                // On failure, the full exception text becomes the row's error message and is also
                // shown in a toast.
                id = ex.ToString();
                Console.WriteLine(id);
                await JsHelper.ToastError(CommonJs, id);
                return (null, id);
            }
        }

        private async Task<string> GenerateUniqueFileId()
        {
            string id;
            do
            {
                // Loops until it gets a key with no existing record. A collision only costs
                // another try.
                id = Guid.NewGuid().ToComparableString();

                var otherFileWithSameId = await Database.UploadingFiles.GetKeyAsync<string, string?>(id);
                if (otherFileWithSameId is null)
                {
                    break;
                }
            } while (true);
            return id;
        }

        private async Task DownloadFile(UploadingFileInfo file)
        {
            if (string.IsNullOrEmpty(file.Id))
            {
                return;
            }

            try
            {
                // The record may have been removed by the stale cleanup or by another tab, so a
                // missing record is reported by name.
                if (await Database.UploadingFiles.GetAsync<string, UploadingFile>(file.Id) is not { } uploadingFile)
                {
                    await JsHelper.ToastError(CommonJs, string.Format(Loc["FileNotFound"], file.Name));
                    return;
                }

                var decrypted = await CryptoService.DecryptAsync(uploadingFile.FileBodyEncrypted, file.Password);
                await CommonJs.SaveAs(file.Name, decrypted);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                await JsHelper.ToastError(CommonJs, ex.ToString());
            }
        }

        private async Task DeleteUploadingFile(UploadingFileInfo file)
        {
            if (!string.IsNullOrEmpty(file.Id))
            {
                // Error rows have an empty Id and exist only in memory.
                await Database.UploadingFiles.DeleteAsync(file.Id);
            }

            Files.Remove(file);
            await OnFilesChanged.InvokeAsync(Files.Where(f => f.State == FileUploadState.Reviewing).ToList().AsReadOnly());
        }

        public async Task<bool> AreDocumentsAvailable(IReadOnlyList<UploadingFileInfo> documentsToUpload)
        {
            var hasAllDocsInDb = true;

            var indexDbKeys = await Database.UploadingFiles.GetAllKeysAsync<string>();
            foreach (var file in documentsToUpload)
            {
                // Entries marked Error here drop out of the Reviewing list that is sent through
                // OnFilesChanged below.
                var isInDatabase = indexDbKeys.Any(id => string.Equals(id, file.Id, StringComparison.CurrentCultureIgnoreCase));

                if (!isInDatabase)
                {
                    hasAllDocsInDb = false;
                    file.State = FileUploadState.Error;
                    file.ErrorMessage = string.Format(Loc["FileNotFound"], file.Name);
                }
            }

            if (!hasAllDocsInDb)
            {
                await OnFilesChanged.InvokeAsync(Files.Where(f => f.State == FileUploadState.Reviewing).ToList().AsReadOnly());

                await InvokeAsync(StateHasChanged);
                await Task.Delay(10);
            }

            return hasAllDocsInDb;
        }

        #endregion Methods

        #region IAsyncDisposable Implementation

        /// <summary>
        /// Releases the resources used by the current instance and performs cleanup of associated database records.
        /// </summary>
        /// <remarks>This method should be called when the instance is no longer needed to ensure proper
        /// release of resources. It performs asynchronous cleanup by deleting records for files that have associated
        /// identifiers. After this method completes, the instance should not be used.</remarks>
        public async ValueTask DisposeAsync()
        {
            try
            {
                // While a batch is in progress, records are left in place. The callbacks are
                // detached so later state changes do not call back into the disposed component.
                // Those records are later removed by the one-day cleanup.
                if (IsLoading)
                {
                    foreach (var file in Files)
                    {
                        file.OnStateChanged = default;
                    }

                    await Console.Error.WriteLineAsync($"{nameof(SmartFilesUpload)}: IndexedDB cleanup has been skipped because the component is in a loading state.");
                }
                else
                {
                    var ids = Files.Where(f => !string.IsNullOrEmpty(f.Id)).Select(f => f.Id).ToArray();
                    if (ids?.Length > 0)
                    {
                        await Database.UploadingFiles.BatchDeleteAsync(ids);
                    }
                }
            }
            catch (Exception ex)
            {
                await Console.Error.WriteLineAsync(ex.ToString());
            }
            GC.SuppressFinalize(this);
        }

        #endregion IAsyncDisposable Implementation
    }
}
