namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// Value 1 is skipped and AlreadySent is pinned to 2.
    /// </summary>
    public enum SendRestoreCodeResultUi
	{
		Ok,
		AlreadySent = 2
	}
}
