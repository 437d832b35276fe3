/*
 * Holds a runbook's texts and reports whether the current text differs from the default once
 * carriage returns and outer whitespace are ignored.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;

public class TicketRunbookDto
{
	public string Name { get; set; } = string.Empty;

	public string Title { get; set; } = string.Empty;

	public string Text { get; set; } = string.Empty;

	public string DefaultText { get; set; } = string.Empty;

	public bool IsCustomized
	{
		get
		{
			// For example, Text "a\r\n" and DefaultText " a" both normalize to "a", so the runbook
			// does not count as customized.
			return Normalize(Text) != Normalize(DefaultText);
		}
	}

	public void ResetToDefault()
	{
		Text = DefaultText;
	}

	private static string Normalize(string text) => (text ?? string.Empty).Replace("\r", string.Empty).Trim();
}
