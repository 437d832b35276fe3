/*
 * Reports whether an external session is authenticated and gives its id.
 */
namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class ExternalMicrosoftSession
    {
        public bool IsAuthenticated { get; set; }

        public string? SessionId { get; set; }
    }
}
