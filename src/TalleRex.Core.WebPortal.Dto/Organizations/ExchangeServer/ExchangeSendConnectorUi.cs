/*
 * Describes a send connector for global settings: address spaces, smart hosts with their auth
 * mechanism, TLS, credentials, size limit and port. A small smart host name model sits beside it.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server send connector model (global settings)
    /// </summary>
    public class ExchangeSendConnectorUi
    {
        public string DisplayName { get; set; }
        public bool Enabled { get; set; }
        public long MaxMessageSize { get; set; }
        public string[] AddressSpaces { get; set; }
        public string[] SmartHosts { get; set; }
        /// <summary>
        /// Nullable, so a connector may carry no auth mechanism at all.
        /// </summary>
        public AuthMechanismsUi? SmartHostAuthMechanism { get; set; }
        public bool RequireTLS { get; set; }
        public string Username { get; set; }
        [Common.WriteOnlySecret]
        public string Password { get; set; }
        public long Port { get; set; }
    }

    public class JournalingRuleSmartHost
    {
        public string Name { get; set; }
    }
}
