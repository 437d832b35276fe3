/*
 * Holds what the file manager modals share: the package and selected path they act on, start and
 * completion callbacks, the JS runtime, the file manager controller and the ModalDialog reference
 * that a derived modal opens.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals
{
    public class BaseModal : ComponentBase
    {
        [Parameter] public int PackageId { get; set; }
        [Parameter] public string SelectedPath { get; set; } = null!;
        [Parameter] public EventCallback OnExecuteStarted { get; set; }
        [Parameter] public EventCallback OnExecuted { get; set; }
        [Inject] protected IJSRuntime Js { get; set; } = null!;
        [Inject] protected IFileManagerController FileManagerController { get; set; } = null!;
        public ModalDialog Ref { get; set; } = null!;
    }
}
