/*
 * Holds the journaling rule forms: editing a rule, adding or deleting its smart hosts by rule
 * name, and listing rules with their journal address.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule
{
    public class ExchangeOnlineJournalingRuleEditUi
    {
        public string Identity { get; set; }

        [LocRequired]
        public string Name { get; set; }
        public bool TlsAuthEnabled { get; set; }
        /// <summary>
        /// The TLS level starts as EncryptionOnly and SmartHosts starts as an empty array.
        /// </summary>
        public TlsAuthLevelUi TlsAuthLevel { get; set; } = TlsAuthLevelUi.EncryptionOnly;
        public string[] SmartHosts { get; set; } = System.Array.Empty<string>();
    }
    public class ExchangeOnlineJournalingRuleSmartHostCreateUI
    {
        [LocRequired]
        [ValidateDomain("(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\\.)+[a-zA-Z]{2,63}$)")]
        public string Name { get; set; }
        public string RuleName { get; set; }
    }

    public class ExchangeOnlineJournalingRuleSmartHostDeleteUI
    {
        public string RuleName { get; set; }
        public IReadOnlyCollection<string> SmartHosts { get; set; }
    }

    public class ExchangeOnlineJournalingRuleUI
    {
        public string Name { get; set; }
        public string JournalEmailAddress { get; set; }
    }
}
