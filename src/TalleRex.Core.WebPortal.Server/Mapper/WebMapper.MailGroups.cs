/*
 * Maps mail groups and mailbox rules between web-portal UI models and provider types, and adds
 * helpers that turn strings into nullable bool and int values. ToMailGroup runs the core mapping
 * first and then sets the group's Name.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Mail;
using System;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        private static partial MailGroup ToMailGroupCore(MailGroupUi source);
        public static MailGroup ToMailGroup(MailGroupUi source)
        {
            // A null source returns null before the core mapping runs.
            if (source is null)
            {
                return null;
            }

            MailGroup dto = ToMailGroupCore(source);
            // Name is set after the core mapping, joining principal name and domain: Name "sales"
            // with Domain "corp" gives "sales@corp".
            dto.Name = Safe(() => source.PrincipalName.Name + "@" + source.PrincipalName.Domain);
            return dto;
        }

        private static bool? GetNullableBoolFromString(string value)
        {
            // Input other than "true" or "false" (in any case), including null, gives null, not
            // false.
            if (Boolean.TryParse(value, out bool b))
            {
                return b;
            }

            return null;
        }

        private static int? GetNullableIntegerFromString(string value)
        {
            // Invariant culture and integer style: "-12" gives -12, while "1,000" or values past
            // Int32 range give null.
            if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int b))
            {
                return b;
            }

            return null;
        }

        public static partial ExchangeMailboxRule ToExchangeMailboxRule(this ExchangeMailboxRuleUi source);
        public static partial ExchangeMailboxRuleUi ToExchangeMailboxRuleUi(this ExchangeMailboxRule source);
        public static partial ExchangeOnlineMailboxRule ToExchangeOnlineMailboxRule(this ExchangeMailboxRuleUi source);
    }
}
