/*
 * Shows a modal dialog that lists DNS records and lets the caller await the user's choice: true to
 * override, false to skip, or null to cancel. OpenDialog stores the records, reloads the table,
 * creates a TaskCompletionSource, opens the modal and then awaits that source's task. The three
 * button handlers close the modal and complete that task. The render tree is built by hand across
 * BuildRenderTree, BuildDialogContent and BuildColumns, and the table pulls its rows from
 * _duplicateRecords through a delegate. Both component references are captured during rendering,
 * so OpenDialog relies on the component having rendered before it is called.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components
{
    public class DuplicateRecordsActionDialog : ComponentBase
    {
        [Inject]
        private IconsService Icons { get; set; }

        /// <summary>
        /// Starts as an empty list so the table's Data delegate yields an empty array before the
        /// first OpenDialog call.
        /// </summary>
        private List<DnsRecordUi> _duplicateRecords = [];

        private ModalDialog _dialogRef;
        /// <summary>
        /// Stays null until the first OpenDialog call, which is why both handlers use the
        /// null-conditional operator.
        /// </summary>
        private TaskCompletionSource<bool?> _duplicateResolveTcs;

        private TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<DnsRecordUi> _tableRef;

        public async Task<bool?> OpenDialog(List<DnsRecordUi> duplicateRecords)
        {
            _duplicateRecords = duplicateRecords;
            // This must follow the assignment above, because the table reads the current list
            // through its Data delegate rather than receiving it directly.
            await _tableRef.Reload(true);

            // Each call creates a new source, so the buttons complete only the task of the most
            // recent call.
            _duplicateResolveTcs = new TaskCompletionSource<bool?>();
            _dialogRef?.OpenDialog();

            return await _duplicateResolveTcs.Task;
        }

        /// <summary>
        /// The Skip button passes false and the Override button passes true, and that value becomes
        /// the result of OpenDialog.
        /// </summary>
        private async Task ResolveDuplicates(bool overrideRecords)
        {
            // The modal is closed before the result is set, so the awaiting caller resumes only
            // after the close has finished.
            await _dialogRef.Close();
            // Only the first resolution of this source takes effect; later ones are ignored.
            _duplicateResolveTcs?.TrySetResult(overrideRecords);
        }

        private async Task CancelDuplicateDialog()
        {
            await _dialogRef.Close();
            // Null keeps a cancel separate from a skip, which uses false.
            _duplicateResolveTcs?.TrySetResult(null);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals because Blazor's diffing matches frames by
            // sequence within each builder.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dns-duplicates-dialog");

            builder.OpenComponent<ModalDialog>(2);
            builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize(this, "Title", null));
            builder.AddComponentParameter(4, "Centered", true);
            builder.AddComponentParameter(5, "ShowCloseButton", true);
            builder.AddComponentParameter(6, "ShowCancelButton", false);
            builder.AddComponentParameter(7, "Width", "800px");
            // The method group is cast to RenderFragment, so the modal renders BuildDialogContent
            // as its body.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildDialogContent);
            // The captured instance is what OpenDialog and the handlers use to open and close the
            // modal.
            builder.AddComponentReferenceCapture(9, value => _dialogRef = (ModalDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ddd-heading");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, LocalizationHelper.Localize(this, "Table.Title", null));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<DnsRecordUi>>(4);
            builder.AddComponentParameter(5, "ShowInPanel", false);
            builder.AddComponentParameter(6, "ShowColumnVisibility", false);
            builder.AddComponentParameter(7, "ShowPageSize", false);
            // The lambda reads the field each time it is invoked, so a reassigned list appears
            // after Reload, and ToArray hands the table a snapshot of it.
            builder.AddComponentParameter(8, "Data", new Func<Task<DnsRecordUi[]>>(() => Task.FromResult(_duplicateRecords.ToArray())));
            builder.AddComponentParameter(9, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(10, value => _tableRef = (SimpleTable<DnsRecordUi>)value);
            builder.CloseComponent();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "ddd-footer");

            builder.OpenComponent<Button>(13);
            builder.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
            // The first button cancels, the second skips and the third overrides.
            builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, CancelDuplicateDialog));
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize(this, "Button.Cancel", null))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(17);
            builder.AddComponentParameter(18, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(19, "IconClass", "brilalin-refresh");
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, () => ResolveDuplicates(false)));
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize(this, "Button.Skip", null))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(22);
            builder.AddComponentParameter(23, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(24, "IconClass", "brilalin-check");
            builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, () => ResolveDuplicates(true)));
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize(this, "Button.Override", null))));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<DnsRecordUi>>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Name", null));
            // The outer lambda takes the row record and returns the fragment that writes its cell,
            // whose builder restarts sequence numbers at 0.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment<DnsRecordUi>)(record => cell =>
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "class", "ddd-record-name");
                cell.AddContent(2, record.RecordName);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DnsRecordUi>>(3);
            builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize(this, "Type", null));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<DnsRecordUi>)(record => cell =>
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "class", "ddd-record-type");
                // RecordType is shown as the text of its ToString result.
                cell.AddContent(2, record.RecordType.ToString());
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
