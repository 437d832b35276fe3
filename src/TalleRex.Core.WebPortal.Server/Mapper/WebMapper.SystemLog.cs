using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// The event viewer's mappings (ServerEventViewerController): the entry type the table filters on, and one
/// page of a server's log in the table's paged form.
/// </summary>
public static partial class WebMapper
{
	public static partial SystemLogEntryType ToSystemLogEntryType(this SystemLogEntryTypeUi source);

	/// <summary>
	/// Count is the number of entries in the whole (filtered) log, which the table's pager shows as its total.
	/// </summary>
	public static TablePagedDataUi<SystemLogEntryUi> ToSystemLogEntriesPagedUi(this SystemLogEntriesPaged? source)
	{
		return new TablePagedDataUi<SystemLogEntryUi>
		{
			Total = source?.Count ?? 0,
			Data = source?.Entries?.Select(entry => entry.ToSystemLogEntryUi()!).ToArray() ?? Array.Empty<SystemLogEntryUi>()
		};
	}
}
