/*
 * Lets the user fill five file slots and uploads the files into a chosen folder in 2 MB chunks.
 * OpenDialog must run first: it records the target path, resets the slots and fetches the user's
 * web policy, which decides whether extensions are filtered. Upload reports disallowed files in
 * one toast and sends the rest one by one through UploadFile. UploadFile creates each file,
 * appends its bytes and deletes the partial file on failure.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals
{
    public partial class UploadFileModal : BaseModal
    {
        private const int MAX_ALLOWED_SIZE_GB = 2;
        private const int UPLOAD_FILE_INPUT_LENGTH = 5;

        /// <summary>
        /// Holds one entry per upload input. ClearFiles refills it with UPLOAD_FILE_INPUT_LENGTH
        /// empty entries, and Upload ignores entries that have no stream or name.
        /// </summary>
        private List<FileData> _files { get; set; } = [];
       
        [Parameter]
        public int UserId { get; set; }

        [Inject]
        protected IWebPoliciesController WebPoliciesController { get; set; }

        private bool _isLoaded;
        private string _selectedPath;
        private WebPolicyUi _webPolicy;

        public async Task OpenDialog(FolderNode node)
        {
            if (node == null)
            {
                throw new Exception(LocalizationHelper.Localize<UploadFileModal>(this, "SelectedNodeIsEmpty"));
            }

            // _isLoaded stays false until the policy fetch below finishes. The dialog is opened
            // before the fetch, so it is already showing while the policy loads.
            _isLoaded = false;
            _selectedPath = node.Path;

            ClearFiles();
            
            await Ref.OpenDialog();
            await LoadWebPolicy();

            _isLoaded = true;
            StateHasChanged();
        }

        /// <summary>
        /// True only when a policy is loaded and its DisableIISRequestFiltering is false. With no
        /// policy, the nullable comparison yields false, so every extension is accepted.
        /// </summary>
        private bool FiltersExtensions => _webPolicy?.FileManagerSettings.DisableIISRequestFiltering == false;

        private string AllowedExtensions
        {
            get
            {
                string editableExtensions = _webPolicy?.FileManagerSettings.EditableExtensions;
                if (!FiltersExtensions || string.IsNullOrWhiteSpace(editableExtensions))
                {
                    return null;
                }

                // Builds the list shown to the user: "jpg;JPG, png" becomes "jpg, png". Duplicates
                // that differ only in case are dropped, and the remaining tokens are kept as
                // written.
                return string.Join(", ", editableExtensions.Split([',', ';', ' ', '\n', '\r'], StringSplitOptions.RemoveEmptyEntries)
                    .Distinct(StringComparer.OrdinalIgnoreCase));
            }
        }

        private bool IsAllowed(string fileName)
        {
            if (!FiltersExtensions)
            {
                return true;
            }

            string ext = Path.GetExtension(fileName);
            string editableExtensions = _webPolicy?.FileManagerSettings.EditableExtensions;
            // While filtering is on, a file with no extension is rejected, and so is every file
            // when the policy lists no extensions.
            if (string.IsNullOrEmpty(ext) || string.IsNullOrEmpty(editableExtensions))
            {
                return false;
            }

            string extName = ext.TrimStart('.');
            // Tokens may start with "*" or ".", so "photo.JPG" matches "*.jpg" or ".jpg", ignoring
            // case.
            return editableExtensions.Split([',', ';', ' ', '\n', '\r'], StringSplitOptions.RemoveEmptyEntries)
                .Any(x => string.Equals(x.TrimStart('*', '.'), extName, StringComparison.OrdinalIgnoreCase));
        }

        private async Task UploadFile(Stream fileStream, string fileName)
        {
            if (fileStream == null || fileName == null || _selectedPath == null)
            {
                return;
            }

            string path = ModalsHelper.GetFullRelativePath(_selectedPath, fileName);
            try
            {
                await FileManagerController.CreateFile(PackageId, path);
                int buffLength = 1024 * 1024 * 2;
                byte[] buffer = new byte[buffLength];
                do
                {
                    // ReadAtLeastAsync fills the whole buffer unless the stream ends, so a short
                    // read marks the last chunk. Shrinking the buffer sends only the bytes read
                    // and also ends the loop. When the size is an exact multiple of 2 MB, the
                    // upload ends with an empty chunk: 4 MB goes as 2 MB, 2 MB, then 0 bytes.
                    int readLength = await fileStream.ReadAtLeastAsync(buffer, buffLength, throwOnEndOfStream: false);
                    if (readLength < buffLength)
                    {
                        Array.Resize(ref buffer, readLength);
                    }

                    await FileManagerController.AppendFileBinaryChunk(PackageId, path, buffer);
                } while (buffer.Length >= buffLength);
                
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<UploadFileModal>(this, "FileUploadedSuccessfully"));
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
                try
                {
                    // Removes the file created above so a failed upload leaves no partial file
                    // behind.
                    await FileManagerController.Delete(PackageId, [path]);
                }
                catch (Exception)
                {
                    // The upload error has already been shown; the remaining files still go up.
                }
            }
        }

        private async Task Upload()
        {
            if (string.IsNullOrEmpty(_selectedPath))
            {
                return;
            }

            List<FileData> chosen = [.. _files.Where(x => x.FileStream != null && !string.IsNullOrEmpty(x.FileName))];

            List<string> rejected = [.. chosen.Where(x => !IsAllowed(x.FileName)).Select(x => x.FileName)];
            if (rejected.Count > 0)
            {
                // Rejected files are only reported; the allowed files in the same batch are still
                // uploaded.
                await JsHelper.ToastError(Js, LocalizationHelper.LocalizeFormat<UploadFileModal>(this, "FilesRejected",
                    string.Join(", ", rejected), AllowedExtensions ?? string.Empty));
            }

            List<FileData> accepted = [.. chosen.Where(x => IsAllowed(x.FileName))];
            if (accepted.Count == 0)
            {
                return;
            }

            await OnExecuteStarted.InvokeAsync();

            // Files go up one after another. UploadFile catches its own errors, so one failure
            // does not stop the rest.
            foreach (FileData file in accepted)
            {
                await UploadFile(file.FileStream, file.FileName);
            }
            
            await OnExecuted.InvokeAsync();
            // Clearing the path makes any later Upload call return early until OpenDialog sets it
            // again.
            _selectedPath = null;
        }

        private void ClearFiles()
        {
            _files.Clear();
            for (int i = 0; i < UPLOAD_FILE_INPUT_LENGTH; i++)
            {
                _files.Add(new FileData());
            }
        }

        private async Task LoadWebPolicy()
        {
            _webPolicy = await WebPoliciesController.GetWebPolicySettings(UserId);
        }
    }
}
