namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// The user of the current session as the server sees it; anonymous when IsAuthenticated is false.
    /// </summary>
    public class AuthorizedUser
    {
        public bool IsAuthenticated { get; set; }
        public string? UserName { get; set; }
        public string? Email { get; set; }
        public string? AccountId { get; set; }
    }
}
