namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// Failed is 3 and Error is pinned to 4.
    /// </summary>
    public enum ExternalAuthResultCodeUi
	{
		Success,
		NotAssociated,
		Redirect,
		Failed,
		Error = 4
	}
}
