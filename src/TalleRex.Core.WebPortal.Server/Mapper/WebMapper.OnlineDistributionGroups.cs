/*
 * Converts Exchange Online distribution-group, remote AD user, mail-flow and password-policy
 * objects between the provider-side types and the web portal DTOs, in both directions.
 * Riok.Mapperly generates the bodies of these partial methods at build time, matching members by
 * name. The attributes list the members left out of that matching. Because the parameters and
 * results are nullable, a null source maps to null. The aliases keep the same-named provider and
 * web types apart.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;
using Riok.Mapperly.Abstractions;
using WebEOAccount = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount;
using ProvidersEODistributionGroup = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup;
using ProvidersEODistributionGroupMemberOfUpdate = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupMemberOfUpdate;
using WebEODistributionGroupMemberOfUpdate = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupMemberOfUpdate;
using ProvidersEOCreateDistributionGroup = TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineCreateDistributionGroup;
using WebEOCreateDistributionGroup = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EOCreateDistributionGroup;
using ProvidersRemoteAdUser = TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd.RemoteAdUser;
using WebRemoteAdUser = TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd.RemoteAdUserUi;
using ProvidersRemoteAdUserEditModel = TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd.RemoteAdUserEditModel;
using WebRemoteAdUserEditModel = TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd.RemoteAdUserEditModelUi;
using ProvidersEOMailFlowContact = TalleRex.Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContactMailFlow;
using WebEOMailFlow = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EOMailFlowUi;
using ProvidersOrganizationPasswordSettings = TalleRex.Providers.Base.HostedSolution.OrganizationPasswordSettings;
using WebOrganizationPasswordSettings = TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy.OrganizationPasswordSettingsUi;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// These seven provider members have no counterpart on the account DTO, so they are excluded as
    /// sources and never reach the portal.
    /// </summary>
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.DisplayCommandString))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.UserManagedBy))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.UniversalSecurityGroup))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.UniversalDistributionGroup))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.GlobalAddressList))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.RowGuid))]
    [MapperIgnoreSource(nameof(ProvidersEODistributionGroup.UseMapiRichTextFormat))]
    public static partial WebEOAccount? ToEOAccount(ProvidersEODistributionGroup? source);

    /// <summary>
    /// This is an extension method on the DTO. It skips four DTO members as sources. Provider
    /// members with no matching DTO member, such as the row GUID or the display command string, are
    /// not assigned by this mapping.
    /// </summary>
    [MapperIgnoreSource(nameof(WebEOAccount.UniversalSecurityGroup))]
    [MapperIgnoreSource(nameof(WebEOAccount.UniversalDistributionGroup))]
    [MapperIgnoreSource(nameof(WebEOAccount.GlobalAddressList))]
    [MapperIgnoreSource(nameof(WebEOAccount.UserManagedBy))]
    public static partial ProvidersEODistributionGroup? ToExchangeOnlineDistributionGroup(this WebEOAccount? source);

    /// <summary>
    /// Both directions of the member-of update map every member by name, with no exclusions.
    /// </summary>
    public static partial WebEODistributionGroupMemberOfUpdate? ToEODistributionGroupMemberOfUpdate(ProvidersEODistributionGroupMemberOfUpdate? source);

    public static partial ProvidersEODistributionGroupMemberOfUpdate? ToExchangeOnlineDistributionGroupMemberOfUpdate(WebEODistributionGroupMemberOfUpdate? source);

    /// <summary>
    /// ManagedBy is converted through StringListCopy rather than by direct assignment. The
    /// resulting list is built by that method, not taken as the DTO's list instance.
    /// </summary>
    [MapProperty(nameof(WebEOCreateDistributionGroup.ManagedBy), nameof(ProvidersEOCreateDistributionGroup.ManagedBy), Use = nameof(StringListCopy))]
    public static partial ProvidersEOCreateDistributionGroup? ToExchangeOnlineCreateDistributionGroup(WebEOCreateDistributionGroup? source);

    /// <summary>
    /// The reverse direction has no MapProperty, so ManagedBy here is handled by Mapperly's default
    /// collection mapping.
    /// </summary>
    public static partial WebEOCreateDistributionGroup? ToEOCreateDistributionGroup(ProvidersEOCreateDistributionGroup? source);

    /// <summary>
    /// LocalDN and Email stay on the provider side, so the UI model never exposes them.
    /// </summary>
    [MapperIgnoreSource(nameof(ProvidersRemoteAdUser.LocalDN))]
    [MapperIgnoreSource(nameof(ProvidersRemoteAdUser.Email))]
    public static partial WebRemoteAdUser? ToRemoteAdUserUi(ProvidersRemoteAdUser? source);

    /// <summary>
    /// ChangeEmail is dropped when going to the UI model. The reverse mapping below leaves it as a
    /// target, so a round trip through the UI never assigns ChangeEmail.
    /// </summary>
    [MapperIgnoreSource(nameof(ProvidersRemoteAdUserEditModel.ChangeEmail))]
    public static partial WebRemoteAdUserEditModel? ToRemoteAdUserEditModelUi(ProvidersRemoteAdUserEditModel? source);

    /// <summary>
    /// Because ChangeEmail is ignored as a target, the edit model returned here keeps whatever
    /// value its construction gives that property.
    /// </summary>
    [MapperIgnoreTarget(nameof(ProvidersRemoteAdUserEditModel.ChangeEmail))]
    public static partial ProvidersRemoteAdUserEditModel? ToRemoteAdUserEditModel(WebRemoteAdUserEditModel? source);

    /// <summary>
    /// AllAcceptAccountsAllowed is excluded in both directions, so the UI DTO neither shows it nor
    /// changes it.
    /// </summary>
    [MapperIgnoreSource(nameof(ProvidersEOMailFlowContact.AllAcceptAccountsAllowed))]
    public static partial WebEOMailFlow? ToEOMailFlowUi(ProvidersEOMailFlowContact? source);

    /// <summary>
    /// The contact returned here leaves AllAcceptAccountsAllowed unassigned; any value it needs
    /// must be set after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(ProvidersEOMailFlowContact.AllAcceptAccountsAllowed))]
    public static partial ProvidersEOMailFlowContact? ToExchangeOnlineContactMailFlow(WebEOMailFlow? source);

    /// <summary>
    /// UserPasswordHistory, Properties and CodeResetFlag are kept out of the UI settings.
    /// </summary>
    [MapperIgnoreSource(nameof(ProvidersOrganizationPasswordSettings.UserPasswordHistory))]
    [MapperIgnoreSource(nameof(ProvidersOrganizationPasswordSettings.Properties))]
    [MapperIgnoreSource(nameof(ProvidersOrganizationPasswordSettings.CodeResetFlag))]
    public static partial WebOrganizationPasswordSettings? ToOrganizationPasswordSettingsUi(ProvidersOrganizationPasswordSettings? source);

    /// <summary>
    /// The same three members are skipped as targets. Settings built from the UI therefore carry
    /// none of them unless the caller fills them in afterwards.
    /// </summary>
    [MapperIgnoreTarget(nameof(ProvidersOrganizationPasswordSettings.UserPasswordHistory))]
    [MapperIgnoreTarget(nameof(ProvidersOrganizationPasswordSettings.Properties))]
    [MapperIgnoreTarget(nameof(ProvidersOrganizationPasswordSettings.CodeResetFlag))]
    public static partial ProvidersOrganizationPasswordSettings? ToOrganizationPasswordSettings(WebOrganizationPasswordSettings? source);
}
