/*
 * Backs a modal dialog that shows one archived audit log entry's execution rows, filtered by three
 * severity toggles that all start on. The same filter feeds both outputs: the copy text, with one
 * line per shown row prefixed by its elapsed time from the entry's start, and the saved file,
 * which serializes a copy of the entry holding only the shown rows. OpenDialog does nothing while
 * Modal is null.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive
{
	public class AuditLogArchiveModalDialogBase : ComponentBase
	{
		protected ModalDialog Modal;
		
		[Inject]
		public CommonJS CommonJs { get; set; }
		
		[Inject] 
		public IStringLocalizer<TaskActivityLocalization> LocTaskActivity { get; set; }

		[Parameter]
		public AuditLogArchiveRow AuditLogRow { get; set; }
		
		[Parameter]
		public bool IsLoading { get; set; }
		
		public async System.Threading.Tasks.Task OpenDialog()
		{
			if (Modal is not null)
			{
				await Modal.OpenDialog();
			}
		}

		protected string GetTextToCopy
		{
			get
			{
				// A null entry or an empty row array gives an empty string, and so does a row
				// array whose rows are all filtered out.
				if (AuditLogRow is null || AuditLogRow.ExecutionLogRows.Length is 0)
				{
					return string.Empty;
				}

				var stringBuilder = new System.Text.StringBuilder();
					
				foreach (var row in AuditLogRow.ExecutionLogRows.Where(r => this.IsShowSeverity(r.Severity)))
				{
					stringBuilder.AppendLine($"{AuditLogArchiveDataPresentationHelper.GetDurationText(AuditLogRow.StartDate, row.Date)} {AuditLogArchiveDataPresentationHelper.GetAuditLogRowInformationAndStackTrace(LocTaskActivity, row)}");
				}
				
				return stringBuilder.ToString();
			}
		}

		protected async System.Threading.Tasks.Task SaveAsFile()
		{
			if (AuditLogRow is null)
			{
				return;
			}

			// The with expression builds a copy, so the bound parameter keeps its full row array
			// while only the copy gets the filtered rows.
			var auditLogRow = AuditLogRow with
			{
				ExecutionLogRows =  AuditLogRow.ExecutionLogRows.Where(r => this.IsShowSeverity(r.Severity)).ToArray()
			};

			await CommonJs.SaveAs("auditLog.txt", AuditLogArchiveDataPresentationHelper.GetAuditLogRowExtUnsafeRelaxedJsonEscaping(auditLogRow));
		}

		protected bool IsShowSeverity(AuditLogSeverityUi severity)
		{
			// Any severity other than the three toggled ones is always shown.
			return severity switch
			{
				AuditLogSeverityUi.Information => IsInformation,
				AuditLogSeverityUi.Warning => IsWarning,
				AuditLogSeverityUi.Error => IsError,
				_ => true,
			};
		}
		
		protected bool IsInformation { get; set; } = true;
		protected bool IsWarning { get; set; } = true;
		protected bool IsError { get; set; } = true;
		
		protected bool IsTableEmpty { get; set; } = true;
	}
}
