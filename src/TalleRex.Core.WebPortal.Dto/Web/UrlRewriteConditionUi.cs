namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class UrlRewriteConditionUi
	{
		public string Input { get; set; }
		/// <summary>
		/// Nullable, so an omitted match type stays null instead of the enum's zero value.
		/// </summary>
		public UrlRewriteConditionMatchTypesUi? MatchType { get; set; } // "Matches the Pattern", "Does Not Match the Pattern"
		public string Pattern { get; set; }
		public bool IgnoreCase { get; set; }
	}
}
