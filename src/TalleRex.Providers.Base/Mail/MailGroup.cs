using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Mail
{
    /// <summary>A mail group (its Name is the group's address) and the addresses of its members.</summary>
    public class MailGroup : ServiceProviderItem
    {
        public string[] Members { get; set; } = [];
    }
}
