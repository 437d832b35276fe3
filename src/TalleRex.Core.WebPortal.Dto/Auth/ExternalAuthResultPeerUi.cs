/*
 * One peer account returned with an external sign-in result: its id, names, email and an optional
 * token.
 */
namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class ExternalAuthResultPeerUi
    {
        public int UserId { get; set; }

        public string? UserName { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? Email { get; set; }

        public string? Token { get; set; }
    }
}
