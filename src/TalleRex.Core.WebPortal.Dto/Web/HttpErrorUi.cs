/*
 * Describes one custom HTTP error: code and subcode as strings, handler type and content, plus the
 * default errors mode and existing-response setting.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class HttpErrorUi
	{
		public HttpErrorsModeUi DefaultHttpErrorsMode { get; set; }
		public HttpErrorsExistingResponseUi DefaultHttpErrorsExistingResponse { get; set; }
		public string ErrorCode { get; set; }
		public string ErrorSubcode { get; set; }
		public string HandlerType { get; set; }
		public string ErrorContent { get; set; }
	}
}
