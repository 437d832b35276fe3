/*
 * Holds bulk action results supplied by a parent component and shows them in a modal dialog when
 * the parent calls OpenDialog.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class ActionResultDialog
    {
        [Inject]
        private IStringLocalizer<ActionResultDialog> L { get; set; }

        /// <summary>
        /// OpenDialog forwards to this dialog, so the dialog must be set before OpenDialog is
        /// called.
        /// </summary>
        private ModalDialog _actionResultModalDialog;

        [Parameter]
        public BulkResult[] ActionBulkResult { get; set; }

        public void OpenDialog()
        {
            _actionResultModalDialog.OpenDialog();
        }
    }
}
