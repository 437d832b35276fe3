namespace TalleRex.Core.WebPortal.Dto.Web
{
	/// <summary>
	/// Request to add or edit a publishing account. Both enable flags are nullable, so an omitted
	/// flag stays null rather than false.
	/// </summary>
	public class WebPublishingAddEditSettings
	{
		/// <summary>
		/// The user initiating this request.
		/// Never a target; always the caller's context.
		/// </summary>
		public int UserId { get; set; }

		/// <summary>
		/// The system account username to be added.
		/// May include a domain (DOMAIN\username) or just username, depending on the context.
		/// </summary>
		public string AccountName { get; set; }

		/// <summary>
		/// Password for the new account.
		/// Null is allowed (e.g. AllowNoStoredPassword mode where no password is created).
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Confirmation of the password. Should match Password unless null is explicitly allowed.
		/// </summary>
		public string ConfirmPassword { get; set; }

		/// <summary>
		/// Indicates WebDeploy publishing is allowed.
		/// </summary>
		public bool? WebDeployPublishingEnabled { get; set; }

		/// <summary>
		/// Indicates WebDeploy remote management is allowed.
		/// </summary>
		public bool? WebRemoteManagementEnabled { get; set; }

		/// <summary>
		/// Defines which password flow applies to this account:
		/// Standard / Service / Existing.
		/// Optional: if null, use default service behavior.
		/// </summary>
		public WebPasswordTypesUi? WebPasswordType { get; set; }
	}
}
