/*
 * Paired name and column string arrays, both starting empty, not null.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;

public class IntuneMultipleControlValues
{
	public string[] Names { get; set; } = [];
	public string[] Columns { get; set; } = [];
}
