/*
 * Tracks one file's id, name, size and state, plus settable password and error text; state changes
 * made through SetState notify an attached callback.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.FilesUpload
{
    public class UploadingFileInfo(
        string id,
        string name,
        long size,
        FileUploadState state)
    {
        public string Id { get; } = id;
        public string Name { get; } = name;
        public long Size { get; } = size;
        public FileUploadState State { get; set; } = state;
        public string Password { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public EventCallback OnStateChanged { get; set; }

        /// <summary>
        /// Fires OnStateChanged only on a real change and only when a delegate is attached;
        /// assigning State directly notifies nobody.
        /// </summary>
        public async Task SetState(FileUploadState state)
        {
            if (State != state)
            {
                State = state;
                if (OnStateChanged.HasDelegate)
                {
                    await OnStateChanged.InvokeAsync(this);
                }
            }
        }
    }
}
