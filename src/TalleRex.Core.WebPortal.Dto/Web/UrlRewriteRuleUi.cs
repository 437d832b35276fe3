/*
 * Describes one URL rewrite rule: a pattern with its match type and case option, conditions joined
 * by a grouping type, server variables to set, and an action with its URL, redirect type and
 * status details.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class UrlRewriteRuleUi
	{
		public string Name { get; set; }

		public bool NegateThePattern { get; set; }
		public UrlRewritePatternTypesUi? MatchThePatternType { get; set; } // "Using", "Matches the Pattern", "Does Not Match the Pattern"
		public string Pattern { get; set; }
		public bool IgnoreCase { get; set; }

		public UrlRewriteConditionGroupingTypesUi? ConditionGroupingType { get; set; } // "MatchAny", "MatchAll"
		/// <summary>
		/// Conditions and ServerVariables are arrays that start null, not empty, so readers must
		/// check before enumerating.
		/// </summary>
		public UrlRewriteConditionUi[] Conditions { get; set; }

		public bool TrackAllCaptures { get; set; }

		public UrlRewriteServerVariableUi[] ServerVariables { get; set; }

		/// <summary>
		/// ActionType and RedirectType are nullable, so either can stay unset.
		/// </summary>
		public UrlRewriteActionTypesUi? ActionType { get; set; }
		public string ActionUrl { get; set; }
		public bool AppendQueryString { get; set; }
		public bool LogRewrittenUrl { get; set; }
		public bool StopProcessing { get; set; }
		public UrlRewriteRedirectTypesUi? RedirectType { get; set; }
		/// <summary>
		/// StatusCode and SubStatusCode are plain ints, so an unset status reads as 0.
		/// </summary>
		public int StatusCode { get; set; }
		public int SubStatusCode { get; set; }
		public string StatusReason { get; set; }
		public string StatusDescription { get; set; }
	}
}
