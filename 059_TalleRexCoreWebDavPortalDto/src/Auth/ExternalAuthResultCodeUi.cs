namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// Value 3 is skipped and Error is pinned to 4.
    /// </summary>
    public enum ExternalAuthResultCodeUi
	{
		Success,
		NotAssociated,
		Redirect,
		Error = 4
	}
}
