namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// Value 1 is skipped and TooSoon is pinned to 2.
    /// </summary>
    public enum SendRestoreCodeResultUi
	{
		Success,
		TooSoon = 2
	}
}
