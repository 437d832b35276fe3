/*
 * Provides a zip dialog and a dialog-free unzip for file-manager items, both passing item paths to
 * FileManagerController. OpenDialog stores the nodes and clears the name, and Zip then builds the
 * archive path and sends it with the node paths. Unzip takes its nodes directly and raises its own
 * start and finish callbacks around the call.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals
{
    public partial class ZipModal : BaseModal
    {
        [Parameter]
        public string ParentPath { get; set; }
        
        [Parameter]
        public EventCallback UnzipExecuteStarted { get; set; }

        [Parameter]
        public EventCallback UnzipExecuted { get; set; }

        private string _name;
        private IEnumerable<FolderNode> _nodes;

        public async Task OpenDialog(IEnumerable<FolderNode> nodes)
        {
            _name = null;
            _nodes = nodes;    
            await Ref.OpenDialog();
        }

        public async Task Unzip(IEnumerable<FolderNode> nodes)
        {
            if (!nodes.Any())
            {
                return;
            }

            await UnzipExecuteStarted.InvokeAsync();
            try
            {
                // Nodes without a path are left out of the request.
                string[] paths = [.. nodes.Where(x => !string.IsNullOrEmpty(x.Path)).Select(x => x.Path)];

                if (!nodes.Any())
                {
                    throw new ArgumentNullException(LocalizationHelper.Localize<ZipModal>(this, "EmptyPath"));
                }

                await FileManagerController.Unzip(PackageId, paths);
                await UnzipExecuted.InvokeAsync();
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<ZipModal>(this, "ItemUnzippedSuccessfully"));
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
                // UnzipExecuted is raised on both the success path and the error path, so
                // listeners always see the operation end.
                await UnzipExecuted.InvokeAsync();
            }
        }

        private async Task Zip()
        {
            if (string.IsNullOrEmpty(_name) || _nodes?.Any() != true)
            {
                return;
            }            

            await OnExecuteStarted.InvokeAsync();            
            // Appends FileManagerHelper.ARCHIVE_FORMAT unless the trimmed name already ends with
            // it in any letter case. So "backup" gains the suffix, while a name that already
            // carries it stays as it is.
            if (!_name.Trim().ToUpperInvariant().EndsWith(FileManagerHelper.ARCHIVE_FORMAT, StringComparison.InvariantCultureIgnoreCase))
            {
                _name += FileManagerHelper.ARCHIVE_FORMAT;
            }

            // ParentPath, when set, takes precedence over SelectedPath as the folder that receives
            // the archive.
            string zipName = ModalsHelper.GetFullRelativePath(ParentPath ?? SelectedPath, _name);
            string[] paths = _nodes?.Where(x => !string.IsNullOrEmpty(x.Path)).Select(x => x.Path).ToArray() 
                ?? throw new ArgumentNullException(LocalizationHelper.Localize<ZipModal>(this, "EmptyPath"));

            try
            {
                await FileManagerController.Zip(PackageId, [.. paths], zipName);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<ZipModal>(this, "ZipTaskIsRunning"));
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Dropping the nodes makes a repeated Zip call return early until OpenDialog
                // supplies new ones. OnExecuted runs whatever the outcome.
                _nodes = null;
                await OnExecuted.InvokeAsync();
            }
        }        
    }
}
