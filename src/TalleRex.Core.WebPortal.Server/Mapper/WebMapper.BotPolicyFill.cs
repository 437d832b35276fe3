/*
 * Declares a Mapperly-generated mapping that copies matching BotPolicyUi properties onto an
 * existing UserSettings instance in place.
 */
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// These four source properties are skipped, so they never reach the target and Mapperly
        /// reports no unmapped-source diagnostic for them.
        /// </summary>
        [MapperIgnoreSource(nameof(BotPolicyUi.PolicyKey))]
        [MapperIgnoreSource(nameof(BotPolicyUi.Version))]
        [MapperIgnoreSource(nameof(BotPolicyUi.Locale))]
        [MapperIgnoreSource(nameof(BotPolicyUi.CallSchedule))]
        private static partial void FillUserSettingsTypeCore(BotPolicyUi source, UserSettings target);
    }
}
