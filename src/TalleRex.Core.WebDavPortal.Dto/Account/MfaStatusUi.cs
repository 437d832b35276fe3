/*
 * Reports whether MFA is enabled and, optionally, which provider applies.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    public class MfaStatusUi
    {
        public bool Enabled { get; set; }
        public string? Provider { get; set; }
    }
}
