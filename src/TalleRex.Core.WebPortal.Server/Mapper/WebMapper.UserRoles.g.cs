namespace TalleRex.Core.WebPortal.Server.Mapper;

using System.Collections.Generic;
using System.Linq;
using Riok.Mapperly.Abstractions;

public static partial class WebMapper
{

    public static TalleRex.EnterpriseServer.Base.ManageEngine.ManageEngineSdpConnectWiseMapping ToManageEngineSdpConnectWiseMapping(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpConnectWiseMappingUi source)
    {
        if (source == null)
            return null;
        var result = ToManageEngineSdpConnectWiseMappingCore(source);
        result.FromValue = Safe<string>(() => (source.MappingType == TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpMappingType.ConnectWiseToManageEngineSdp
                                    ? source.CwValue
                                    : source.ManageEngineValue));
        result.ToValue = Safe<string>(() => (source.MappingType == TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpMappingType.ConnectWiseToManageEngineSdp
                                    ? source.ManageEngineValue
                                    : source.CwValue));
        return result;
    }

    [MapProperty(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.LoginName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.LoginName))]
    [MapProperty(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.UserPrincipalName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.UserPrincipalName))]
    [MapProperty(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.Title), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.Title))]
    [MapProperty(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.Email), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.Email))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi ToSiteUserUi(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser source);

    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.LoginName), nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.LoginName))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.UserPrincipalName), nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.UserPrincipalName))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.Title), nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.Title))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi.Email), nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser.Email))]
    public static partial TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteUser ToSiteUser(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.SiteUserUi source);

    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.ItemId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification.UserVerificationRequestModel.OrgItemId))]
    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.AccountId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification.UserVerificationRequestModel.AccountId))]
    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Shared.UserRequestModel.DisplayName), Use = nameof(StringAsIs))]
    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.MobilePhone), nameof(TalleRex.Core.WebPortal.Dto.Shared.UserRequestModel.Mobile), Use = nameof(StringAsIs))]
    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Country), nameof(TalleRex.Core.WebPortal.Dto.Shared.UserRequestModel.CountryCode), Use = nameof(StringAsIs))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Address))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.City))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Company))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.DisplayNameSource))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Email))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.FirstName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Fax))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Initials))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.IPPhone))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.JobTitle))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.LastName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.ManagerAccountName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Pager))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.State))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.UserPrincipalName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.Zip))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.OrganizationUser.ExchangeGuid))]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification.UserVerificationRequestModel ToUserVerificationRequestModelCore(TalleRex.Providers.Base.HostedSolution.OrganizationUser source);

    public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification.UserVerificationRequestModel ToUserVerificationRequestModel(this TalleRex.Providers.Base.HostedSolution.OrganizationUser source)
    {
        if (source == null)
            return null;
        var result = ToUserVerificationRequestModelCore(source);
        result.Email = Safe<string>(() => TalleRex.Providers.Base.HostedSolution.OrganizationUserHelpers.GetEmailForNotifications(source));
        return result;
    }

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Id), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Id))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Name), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Name))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ServiceLevelId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ServiceLevelId), Use = nameof(IntOrDefault))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.IsVip), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.IsVip))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendPasswordRequestToEmail), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendPasswordRequestToEmail))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendPasswordRequestToMobile), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendPasswordRequestToMobile))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.PasswordNeverExpired), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.PasswordNeverExpired))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.UserMustChangePassword), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.UserMustChangePassword))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SavePassword), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SavePassword))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AutoRenewPassword), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AutoRenewPassword))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromInactivityReport), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromInactivityReport))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMailchimpSyncing), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMailchimpSyncing))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.NewAzureAdUser), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.NewAzureAdUser))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMfaCompliance), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMfaCompliance))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMailboxLogonBlocking), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMailboxLogonBlocking))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.MailboxType), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.MailboxType), Use = nameof(IntOrDefault))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DeclaimerId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DeclaimerId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.EmailSignatureId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.EmailSignatureId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ReplySignatureId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ReplySignatureId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.BlockLocalSignatures), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.BlockLocalSignatures))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DeviceProfileOverride), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DeviceProfileOverride))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SecurityGroups), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SecurityGroups))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Microsoft365Groups), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Microsoft365Groups))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DistributionLists), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DistributionLists))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.RdsCollectionIds), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.RdsCollectionIds))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SharedFolders), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SharedFolders))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SharedFoldersPermission), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SharedFoldersPermission))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SiteListPermissions), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SiteListPermissions))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.LicensesOffers), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.LicensesOffers))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.IntuneOrgApps), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.IntuneOrgApps))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.FullAccessUsers), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.FullAccessUsers))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendAsUsers), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendAsUsers))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendOnBehalfUsers), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendOnBehalfUsers))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AssignedUsersCount), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AssignedUsersCount))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateAppliedDate), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateAppliedDate))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.MatchesTemplate), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.MatchesTemplate))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AllowOrgSelfService), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AllowOrgSelfService))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.JobTitle))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Department))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.LocationId))]
    [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Conditions))]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi ToUserRoleDefinitionUiCore(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition source);

    public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi ToUserRoleDefinitionUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition source)
    {
        if (source == null)
            return null;
        var result = ToUserRoleDefinitionUiCore(source);
        var s = source;
        var t = result;
        t.Conditions = new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleCondition>();
        if (!string.IsNullOrEmpty(s.JobTitle))
            t.Conditions.Add(new TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleCondition { Type = TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.JobTitle, Value = s.JobTitle });
        if (!string.IsNullOrEmpty(s.Department))
            t.Conditions.Add(new TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleCondition { Type = TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.Department, Value = s.Department });
        if (s.LocationId.HasValue)
            t.Conditions.Add(new TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleCondition { Type = TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.Location, Value = s.LocationId.ToString() });
        return result;
    }

    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Id), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Id))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Name), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Name))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ServiceLevelId), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ServiceLevelId))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.IsVip), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.IsVip))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendPasswordRequestToEmail), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendPasswordRequestToEmail))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendPasswordRequestToMobile), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendPasswordRequestToMobile))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.PasswordNeverExpired), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.PasswordNeverExpired))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.UserMustChangePassword), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.UserMustChangePassword))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AutoRenewPassword), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AutoRenewPassword))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SavePassword), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SavePassword))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromInactivityReport), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromInactivityReport))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMailchimpSyncing), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMailchimpSyncing))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.NewAzureAdUser), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.NewAzureAdUser))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMfaCompliance), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMfaCompliance))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ExcludeFromMailboxLogonBlocking), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ExcludeFromMailboxLogonBlocking))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.MailboxType), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.MailboxType))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DeclaimerId), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DeclaimerId))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.EmailSignatureId), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.EmailSignatureId))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.ReplySignatureId), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.ReplySignatureId))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.BlockLocalSignatures), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.BlockLocalSignatures))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DeviceProfileOverride), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DeviceProfileOverride))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SecurityGroups), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SecurityGroups))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Microsoft365Groups), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Microsoft365Groups))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.DistributionLists), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.DistributionLists))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.RdsCollectionIds), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.RdsCollectionIds))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SharedFolders), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SharedFolders))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SharedFoldersPermission), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SharedFoldersPermission))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SiteListPermissions), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SiteListPermissions))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.LicensesOffers), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.LicensesOffers))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.IntuneOrgApps), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.IntuneOrgApps))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.FullAccessUsers), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.FullAccessUsers))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendAsUsers), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendAsUsers))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.SendOnBehalfUsers), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.SendOnBehalfUsers))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AssignedUsersCount), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AssignedUsersCount))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateId), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateId))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateName), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateName))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.TemplateAppliedDate), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.TemplateAppliedDate))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.MatchesTemplate), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.MatchesTemplate))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.AllowOrgSelfService), nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.AllowOrgSelfService))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.JobTitle))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.Department))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition.LocationId))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi.Conditions))]
    private static partial TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition ToUserRoleDefinitionCore(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi source);

    public static TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition ToUserRoleDefinition(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi source)
    {
        if (source == null)
            return null;
        var result = ToUserRoleDefinitionCore(source);
        var s = source;
        var t = result;
        var conds = s.Conditions ?? new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleCondition>();
        t.JobTitle = conds.FirstOrDefault(c => c.Type == TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.JobTitle)?.Value?.Trim();
        t.Department = conds.FirstOrDefault(c => c.Type == TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.Department)?.Value?.Trim();
        var locStr = conds.FirstOrDefault(c => c.Type == TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.Location)?.Value;
        t.LocationId = (int.TryParse(locStr, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var locId) ? (int?)locId : null);
        return result;
    }

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference.Id), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi.Id))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference.Name), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi.Name))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference.IsManualOnly), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi.IsManualOnly))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi ToUserRoleReferenceUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.RoleId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.RoleId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.RoleName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.RoleName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.Kind), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.Kind))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.Target), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.Target))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.DisplayName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning.Message), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi.Message))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi ToUserRoleDefinitionWarningUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission.Folder), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi.Folder))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission.Permission), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi.Permission))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi ToUserRoleFolderPermissionUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.Kind), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.Kind))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.Field), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.Field))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.Target), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.Target))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.DisplayName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.ExpectedValue), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.ExpectedValue))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.ActualValue), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.ActualValue))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.IsConflict), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.IsConflict))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.CanFix), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.CanFix))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.CannotFixReason), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.CannotFixReason))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.Description), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.Description))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.IsPending), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.IsPending))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.Key), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.Key), Use = nameof(StringAsIs))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue.RoleNames), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi.RoleNames))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi ToUserRoleIssueUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.AccountId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.AccountId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.DisplayName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.AssignedRoles), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.AssignedRoles))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.Issues), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.Issues))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.Warnings), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.Warnings))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.RoleWarnings), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.RoleWarnings))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.IssueCount), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.IssueCount))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.PendingCount), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.PendingCount))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.CheckedDate), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.CheckedDate))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult.IsReadOnlyTenant), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi.IsReadOnlyTenant))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComplianceResultUi ToUserRoleComplianceResultUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComplianceResult source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Kind), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Kind))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Field), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Field))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Target), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Target))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.DisplayName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Action), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Action))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Value), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Value))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Description), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Description))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.SelectedByDefault), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.SelectedByDefault))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.CanApply), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.CanApply))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Warning), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Warning))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.Key), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Key), Use = nameof(StringAsIs))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange.SelectedByDefault), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi.Selected))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangeUi ToUserRoleChangeUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue.RoleId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi.RoleId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue.RoleName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi.RoleName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue.Value), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi.Value))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi ToUserRoleConflictValueUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict.Kind), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi.Kind))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict.Field), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi.Field))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict.Key), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi.Key))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict.DisplayName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi.DisplayName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict.Values), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi.Values))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi ToUserRoleConflictUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.AccountId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.AccountId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.RoleId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.RoleId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.RoleName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.RoleName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.IsAssign), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.IsAssign))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.Changes), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.Changes))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.Kept), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.Kept))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.Conflicts), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.Conflicts))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.IsReadOnlyTenant), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.IsReadOnlyTenant))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview.ForgetOnly), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi.ForgetOnly))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleChangePreviewUi ToUserRoleChangePreviewUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChangePreview source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleApplyResult.Applied), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleApplyResultUi.Applied))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleApplyResult.Failed), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleApplyResultUi.Failed))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleApplyResult.Skipped), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleApplyResultUi.Skipped))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleApplyResult.Compliance), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleApplyResultUi.Compliance))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleApplyResultUi ToUserRoleApplyResultUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleApplyResult source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMergeResult.RoleIds), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMergeResultUi.RoleIds))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMergeResult.Merged), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMergeResultUi.Merged))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMergeResult.Conflicts), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMergeResultUi.Conflicts))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMergeResult.SharedFolderPermissions), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMergeResultUi.SharedFolderPermissions))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMergeResultUi ToUserRoleMergeResultUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMergeResult source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate.Role), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi.Role))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate.OwnerUserId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi.OwnerUserId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate.OwnerUsername), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi.OwnerUsername))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate.IsEditable), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi.IsEditable))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate.OrganizationsCount), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi.OrganizationsCount))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateUi ToUserRoleTemplateUi(this TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplate source);

    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.OrgItemId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.OrgItemId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.OrganizationName), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.OrganizationName))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.Outcome), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.Outcome))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.UserRoleId), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.UserRoleId))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.Messages), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.Messages))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.HasLocalChanges), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.HasLocalChanges))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult.Changes), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi.Changes))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi ToUserRoleTemplateOrgResultUi(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult source);
}
