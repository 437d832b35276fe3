/*
 * Converts between TalleRex enterprise-server models (servers, hosting plans, add-ons, packages,
 * quota groups and quota values) and the web portal's UI and edit DTOs. Each partial method only
 * declares a conversion; Mapperly supplies the body, copying members whose names match on both
 * sides. The attributes tune that matching: MapperIgnoreSource drops a member of the input,
 * MapperIgnoreTarget leaves a member of the output unassigned, and MapNestedProperties lets a
 * tuple element's members be read as if they sat on the tuple itself. Most conversions come in
 * opposite-direction pairs with identical exclusion lists, so members excluded one way are also
 * excluded on the way back. The methods share no state and can be called in any order.
 */
#nullable enable
namespace TalleRex.Core.WebPortal.Server.Mapper;

using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using Riok.Mapperly.Abstractions;
using TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A class implementing mappings between TalleRex.EnterpriseServer.Base and TalleRex.Core.WebPortal.Dto.
/// </summary>

public static partial class WebMapper
{
    /// <summary>
    /// Builds a HostingAddonInfoUi from a HostingAddonInfo, skipping nine source members such as
    /// the domain and server names, setup date, quota summaries and availability. Because both the
    /// parameter and the result are nullable, a null input gives a null result instead of an
    /// exception. nameof(Transportable.IsNull) only yields the string "IsNull", which is then
    /// matched against the input type's own member of that name; the same holds for every IsNull
    /// exclusion below.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingAddonInfo.DomainName))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.SetupDate))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.ServerName))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.HideAddons))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.QuotasUsedSummaryInfo))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.QuotasUsedSummary))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.DefaultPackage))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    [MapperIgnoreSource(nameof(HostingAddonInfo.Availability))]
    public static partial HostingAddonInfoUi? ToHostingAddonInfoUi(HostingAddonInfo? source);

    /// <summary>
    /// Add-on customer to UI conversion; IsNull is the only excluded member, so every other member
    /// whose name matches HostingAddOnCustomerUi is copied across.
    /// </summary>
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial HostingAddOnCustomerUi? ToHostingAddOnCustomerUi(HostingAddOnCustomer? source);

    /// <summary>
    /// Plan customer to UI conversion, built the same way as the add-on customer one above: only
    /// IsNull is left out, and a null customer yields null.
    /// </summary>
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial HostingPlanCustomerUi? ToHostingPlanCustomerUi(HostingPlanCustomer? source);

    /// <summary>
    /// First of four ToPackageDetailsUi overloads, chosen by the static type of the argument.
    /// Passing a bare null literal is ambiguous between this one and the PackagePlanSummary
    /// overload, so callers must give a typed value. The server's service credentials, old URL,
    /// parent-domain settings, version, status and the operating-system members named through
    /// OperatingSystemInfo (again matched only by their string names) stay out of PackageDetailsUi.
    /// </summary>
    [MapperIgnoreSource(nameof(ServerInfo.PingIPAddress))]
    [MapperIgnoreSource(nameof(ServerInfo.ServiceUsername))]
    [MapperIgnoreSource(nameof(ServerInfo.ServicePassword))]
    [MapperIgnoreSource(nameof(ServerInfo.IsStandAlone))]
    [MapperIgnoreSource(nameof(ServerInfo.ServerUrlOld))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomainController))]
    [MapperIgnoreSource(nameof(ServerInfo.ADUsernameDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.HyperVGroupNames))]
    [MapperIgnoreSource(nameof(ServerInfo.Version))]
    [MapperIgnoreSource(nameof(ServerInfo.Status))]
    [MapperIgnoreSource(nameof(ServerInfo.ExchangePublicFolderRootNamingContext))]
    [MapperIgnoreSource(nameof(ServerInfo.Availability))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.CsdVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.IsWindows))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.ProcessorArchitecture))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSInfo))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial PackageDetailsUi? ToPackageDetailsUi(ServerInfo? source);

    /// <summary>
    /// No exclusions are declared, so every PackagePlanSummary member whose name matches a
    /// PackageDetailsUi member is copied. A null summary gives a null result.
    /// </summary>
    public static partial PackageDetailsUi? ToPackageDetailsUi(PackagePlanSummary? source);

    /// <summary>
    /// Combines a package and its hosting plan into one PackageDetailsUi. MapNestedProperties on
    /// Item1 and Item2 lets target members be filled from either element's members, so a target
    /// member can be found on PackageInfo or on HostingPlanInfo. Nested exclusions are written as
    /// paths like "Item2.ServerName": one PackageInfo member and fourteen plan members, such as
    /// UserId, ServerId and ParentPlanId, are not read. The tuple names PackageInfo and
    /// HostingPlanInfo do not change these paths, which always use Item1 and Item2. A tuple is a
    /// value type, so this overload never receives null and returns a non-null result.
    /// </summary>
    [MapNestedProperties(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item1))]
    [MapNestedProperties(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item1) + "." + nameof(PackageInfo.PackagesBandwidthUpdated))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.UserId))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.ServerId))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.InheritableByReseller))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.ParentPlanId))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, HostingPlanInfo>.Item2) + "." + nameof(HostingPlanInfo.PlanDescription))]
    public static partial PackageDetailsUi ToPackageDetailsUi((PackageInfo PackageInfo, HostingPlanInfo HostingPlanInfo) source);

    /// <summary>
    /// Same combination as the previous overload, but the second element is a PackagePlanSummary,
    /// still named HostingPlanInfo in the tuple. Its IsAddon, PlanCount, DefaultTopPackage,
    /// ParentPlanId and PlanDescription are excluded, and so is PackagesBandwidthUpdated from the
    /// package.
    /// </summary>
    [MapNestedProperties(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item1))]
    [MapNestedProperties(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item1) + "." + nameof(PackageInfo.PackagesBandwidthUpdated))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2) + "." + nameof(PackagePlanSummary.IsAddon))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2) + "." + nameof(PackagePlanSummary.PlanCount))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2) + "." + nameof(PackagePlanSummary.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2) + "." + nameof(PackagePlanSummary.ParentPlanId))]
    [MapperIgnoreSource(nameof(ValueTuple<PackageInfo, PackagePlanSummary>.Item2) + "." + nameof(PackagePlanSummary.PlanDescription))]
    public static partial PackageDetailsUi ToPackageDetailsUi((PackageInfo PackageInfo, PackagePlanSummary HostingPlanInfo) source);

    /// <summary>
    /// Produces a compact server summary. Apart from the exclusions shared with the package-details
    /// conversion, it also leaves out the Active Directory settings and credentials, ServerUrl,
    /// PrimaryGroupId, Comments, Password, VirtualServer, InstantDomainAlias and ADEnabled.
    /// ServerShortInfoUi therefore receives only the ServerInfo members that are not listed and
    /// whose names it also declares.
    /// </summary>
    [MapperIgnoreSource(nameof(ServerInfo.ADRootDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.ADDomainControllers))]
    [MapperIgnoreSource(nameof(ServerInfo.ADPrimaryDomainController))]
    [MapperIgnoreSource(nameof(ServerInfo.ADSslEnabled))]
    [MapperIgnoreSource(nameof(ServerInfo.ADAuthenticationType))]
    [MapperIgnoreSource(nameof(ServerInfo.ADUsername))]
    [MapperIgnoreSource(nameof(ServerInfo.ADPassword))]
    [MapperIgnoreSource(nameof(ServerInfo.ServerUrl))]
    [MapperIgnoreSource(nameof(ServerInfo.PrimaryGroupId))]
    [MapperIgnoreSource(nameof(ServerInfo.PingIPAddress))]
    [MapperIgnoreSource(nameof(ServerInfo.ServiceUsername))]
    [MapperIgnoreSource(nameof(ServerInfo.ServicePassword))]
    [MapperIgnoreSource(nameof(ServerInfo.IsStandAlone))]
    [MapperIgnoreSource(nameof(ServerInfo.ServerUrlOld))]
    [MapperIgnoreSource(nameof(ServerInfo.Comments))]
    [MapperIgnoreSource(nameof(ServerInfo.Password))]
    [MapperIgnoreSource(nameof(ServerInfo.VirtualServer))]
    [MapperIgnoreSource(nameof(ServerInfo.InstantDomainAlias))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomainController))]
    [MapperIgnoreSource(nameof(ServerInfo.ADUsernameDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.HyperVGroupNames))]
    [MapperIgnoreSource(nameof(ServerInfo.ADEnabled))]
    [MapperIgnoreSource(nameof(ServerInfo.Version))]
    [MapperIgnoreSource(nameof(ServerInfo.Status))]
    [MapperIgnoreSource(nameof(ServerInfo.ExchangePublicFolderRootNamingContext))]
    [MapperIgnoreSource(nameof(ServerInfo.Availability))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.CsdVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.IsWindows))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.ProcessorArchitecture))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSInfo))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial ServerShortInfoUi? ToServerShortInfoUi(ServerInfo? source);

    /// <summary>
    /// Extension method, so it can be written server.ToServerInfoEntryUi(). Its exclusions are the
    /// package-details list plus CreatedAt and LastModifiedAt, so the entry carries no timestamps.
    /// ToServerInfo below ignores exactly the same names as targets, which keeps the pair
    /// symmetric.
    /// </summary>
    [MapperIgnoreSource(nameof(ServerInfo.CreatedAt))]
    [MapperIgnoreSource(nameof(ServerInfo.LastModifiedAt))]
    [MapperIgnoreSource(nameof(ServerInfo.PingIPAddress))]
    [MapperIgnoreSource(nameof(ServerInfo.ServiceUsername))]
    [MapperIgnoreSource(nameof(ServerInfo.ServicePassword))]
    [MapperIgnoreSource(nameof(ServerInfo.IsStandAlone))]
    [MapperIgnoreSource(nameof(ServerInfo.ServerUrlOld))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.ADParentDomainController))]
    [MapperIgnoreSource(nameof(ServerInfo.ADUsernameDomain))]
    [MapperIgnoreSource(nameof(ServerInfo.HyperVGroupNames))]
    [MapperIgnoreSource(nameof(ServerInfo.Version))]
    [MapperIgnoreSource(nameof(ServerInfo.Status))]
    [MapperIgnoreSource(nameof(ServerInfo.ExchangePublicFolderRootNamingContext))]
    [MapperIgnoreSource(nameof(ServerInfo.Availability))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.CsdVersion))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.IsWindows))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.ProcessorArchitecture))]
    [MapperIgnoreSource(nameof(OperatingSystemInfo.OSInfo))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial ServerInfoEntryUi? ToServerInfoEntryUi(this ServerInfo? source);

    /// <summary>
    /// Reverse of ToServerInfoEntryUi. The listed members are never assigned, so on the new
    /// ServerInfo they hold only what its own construction gives them. A round trip therefore does
    /// not preserve them: a ServerInfo with Version or ServicePassword set comes back from
    /// ToServerInfoEntryUi followed by ToServerInfo without those values copied. Code that saves
    /// the result has to fill such members itself if they matter.
    /// </summary>
    [MapperIgnoreTarget(nameof(ServerInfo.CreatedAt))]
    [MapperIgnoreTarget(nameof(ServerInfo.LastModifiedAt))]
    [MapperIgnoreTarget(nameof(ServerInfo.PingIPAddress))]
    [MapperIgnoreTarget(nameof(ServerInfo.ServiceUsername))]
    [MapperIgnoreTarget(nameof(ServerInfo.ServicePassword))]
    [MapperIgnoreTarget(nameof(ServerInfo.IsStandAlone))]
    [MapperIgnoreTarget(nameof(ServerInfo.ServerUrlOld))]
    [MapperIgnoreTarget(nameof(ServerInfo.ADParentDomain))]
    [MapperIgnoreTarget(nameof(ServerInfo.ADParentDomainController))]
    [MapperIgnoreTarget(nameof(ServerInfo.ADUsernameDomain))]
    [MapperIgnoreTarget(nameof(ServerInfo.HyperVGroupNames))]
    [MapperIgnoreTarget(nameof(ServerInfo.Version))]
    [MapperIgnoreTarget(nameof(ServerInfo.Status))]
    [MapperIgnoreTarget(nameof(ServerInfo.ExchangePublicFolderRootNamingContext))]
    [MapperIgnoreTarget(nameof(ServerInfo.Availability))]
    [MapperIgnoreTarget(nameof(OperatingSystemInfo.OSVersion))]
    [MapperIgnoreTarget(nameof(OperatingSystemInfo.CsdVersion))]
    [MapperIgnoreTarget(nameof(OperatingSystemInfo.IsWindows))]
    [MapperIgnoreTarget(nameof(OperatingSystemInfo.ProcessorArchitecture))]
    [MapperIgnoreTarget(nameof(OperatingSystemInfo.OSInfo))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial ServerInfo? ToServerInfo(this ServerInfoEntryUi? source);

    /// <summary>
    /// Builds the editable form model of a plan. The 26 excluded members cover groups and quotas,
    /// fees, dates, visibility flags, server names, add-on settings and other plan members. The
    /// matching ToHostingPlanInfo(HostingPlanEditModel) ignores the same 26 names as targets, so
    /// the form can only change members outside this list.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanInfo.PurchaseDate))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Groups))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Quotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.CreateDistributedWebCmsFolders))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial HostingPlanEditModel? ToHostingPlanEditModel(HostingPlanInfo? source);

    /// <summary>
    /// Turns an edited plan form back into a HostingPlanInfo. The 26 ignored targets are the same
    /// set that ToHostingPlanEditModel drops, in a different order, so the result holds only
    /// form-edited values. For example, Groups and Quotas are left unassigned and must come from
    /// elsewhere before the plan is used as a whole. Because it is an extension method with a
    /// nullable receiver, model.ToHostingPlanInfo() works even when model is null and then returns
    /// null.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PurchaseDate))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Groups))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Quotas))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.CreateDistributedWebCmsFolders))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial HostingPlanInfo? ToHostingPlanInfo(this HostingPlanEditModel? source);

    /// <summary>
    /// Edit-model conversion for add-ons. Its exclusion list is identical to
    /// ToHostingPlanEditModel, so a plan and an add-on built from the same HostingPlanInfo expose
    /// the same set of members, limited to what each model declares.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanInfo.PurchaseDate))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Groups))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Quotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.CreateDistributedWebCmsFolders))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial HostingAddonEditModel? ToHostingAddonEditModel(HostingPlanInfo? source);

    /// <summary>
    /// Reverse of ToHostingAddonEditModel, with the same 26 ignored targets as the plan-form
    /// overload. Overload resolution by receiver type chooses between this and the
    /// HostingPlanEditModel version; a null literal cast to either type picks that overload and
    /// yields null.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PurchaseDate))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Groups))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Quotas))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.CreateDistributedWebCmsFolders))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial HostingPlanInfo? ToHostingPlanInfo(this HostingAddonEditModel? source);

    /// <summary>
    /// Produces the package-page view of a plan. Its 25 exclusions differ from the edit models:
    /// UserId, ParentPlanId and PlanDescription are dropped, while Groups, Quotas and IsNull are
    /// not in the list, so those members are copied if HostingPlanInfoUi declares matching names.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.UserId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ParentPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanDescription))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PurchaseDate))]
    public static partial HostingPlanInfoUi? ToPackagesHostingPlanInfoUi(HostingPlanInfo? source);

    /// <summary>
    /// Inverse of ToPackagesHostingPlanInfoUi with the same 25 names ignored as targets. This
    /// overload is not an extension method, unlike the two edit-model ToHostingPlanInfo overloads,
    /// so it must be called as WebMapper.ToHostingPlanInfo(ui).
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ShowGroupWithNoQuotas))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.EcommerceEnabled))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PackagesNumber))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.UserId))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.ParentPlanId))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PlanDescription))]
    [MapperIgnoreTarget(nameof(HostingPlanInfo.PurchaseDate))]
    public static partial HostingPlanInfo? ToHostingPlanInfo(HostingPlanInfoUi? source);

    /// <summary>
    /// Quota group from the dataset-style UI DTO. The names come from HostingPlanGroupInfo through
    /// nameof, but as source exclusions they are matched against members of DataSetQuotaGroupUi
    /// with those names: Quotas, GroupOrder and IsNull.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanGroupInfo.Quotas))]
    [MapperIgnoreSource(nameof(HostingPlanGroupInfo.GroupOrder))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial HostingPlanGroupInfo? ToHostingPlanGroupInfo(DataSetQuotaGroupUi? source);

    /// <summary>
    /// Opposite direction of the previous method. HostingPlanGroupInfo members named like
    /// DataSetQuotaGroup's GroupOrder, HelpText, ShowGroup and GroupComments, plus IsNull, are not
    /// copied into the UI group.
    /// </summary>
    [MapperIgnoreSource(nameof(DataSetQuotaGroup.GroupOrder))]
    [MapperIgnoreSource(nameof(DataSetQuotaGroup.HelpText))]
    [MapperIgnoreSource(nameof(DataSetQuotaGroup.ShowGroup))]
    [MapperIgnoreSource(nameof(DataSetQuotaGroup.GroupComments))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaGroupUi? ToDataSetQuotaGroupUi(HostingPlanGroupInfo? source);

    /// <summary>
    /// Quota value conversion from a plan quota. A source member called DefaultValue, named through
    /// DataSetQuotaValue, and IsNull are excluded; any other members with matching names on both
    /// types are copied.
    /// </summary>
    [MapperIgnoreSource(nameof(DataSetQuotaValue.DefaultValue))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaValueUi? ToDataSetQuotaValueUi(HostingPlanQuotaInfo? source);

    /// <summary>
    /// UI group to DataSetQuotaGroup. HelpText, ShowGroup, GroupComments, GroupOrder and IsNull
    /// stay unassigned on the result, so these four descriptive members do not travel back from the
    /// UI.
    /// </summary>
    [MapperIgnoreTarget(nameof(DataSetQuotaGroup.HelpText))]
    [MapperIgnoreTarget(nameof(DataSetQuotaGroup.ShowGroup))]
    [MapperIgnoreTarget(nameof(DataSetQuotaGroup.GroupComments))]
    [MapperIgnoreTarget(nameof(DataSetQuotaGroup.GroupOrder))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaGroup? ToDataSetQuotaGroup(DataSetQuotaGroupUi? source);

    /// <summary>
    /// DataSetQuotaGroup to UI group. Only GroupOrder and IsNull are ignored on the target, so
    /// HelpText, ShowGroup and GroupComments do reach the UI even though the opposite method drops
    /// them.
    /// </summary>
    [MapperIgnoreTarget(nameof(DataSetQuotaGroupUi.GroupOrder))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaGroupUi? ToDataSetQuotaGroupUi(DataSetQuotaGroup? source);

    /// <summary>
    /// UI quota value back to DataSetQuotaValue; apart from IsNull, every target member with a
    /// matching name on DataSetQuotaValueUi is assigned.
    /// </summary>
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaValue? ToDataSetQuotaValue(DataSetQuotaValueUi? source);

    /// <summary>
    /// Second ToDataSetQuotaValueUi overload, selected when the argument is a DataSetQuotaValue
    /// rather than a HostingPlanQuotaInfo. Only IsNull is ignored on the target.
    /// </summary>
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial DataSetQuotaValueUi? ToDataSetQuotaValueUi(DataSetQuotaValue? source);
    
    /// <summary>
    /// Reduces a plan to a list row. Thirty-one source members are excluded, including groups,
    /// quotas and usage summaries, costs and currency, disk space, the default package and
    /// StatusId. The row keeps only the remaining members whose names match HostingPlanInfoRow, and
    /// a null plan gives a null row.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanInfo.CookieDomain))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonOfPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultTopPackage))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HideAddons))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AddonPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.IsAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OSTemplateFile))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanSetupFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanRecurringFee))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Availability))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultPlan))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.HiddenAddon))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Hidden))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.LastModified))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.AvailableSSL))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.OperatingSystem))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PlanServerName))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.ParentPlanId))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.PurchaseDate))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Groups))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Quotas))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.QuotasUsedInfo))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.QuotasUsedSummaryInfo))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DefaultPackage))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.DiskSpace))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.QuotasUsedSummary))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.MonthlyCost))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.SetupCost))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.Currency))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    [MapperIgnoreSource(nameof(HostingPlanInfo.StatusId))]
    public static partial HostingPlanInfoRow? ToHostingPlanInfoRow(HostingPlanInfo? source);

    /// <summary>
    /// Add-on of a package to its UI form. Row count, plan pricing and currency, status name,
    /// modifier and creator, the nested Package and the four peak members are excluded.
    /// ToPackageAddonInfo ignores the same thirteen names as targets.
    /// </summary>
    [MapperIgnoreSource(nameof(PackageAddonInfo.RowCount))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PlanCurrency))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PlanSetupFee))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PlanRecurringFee))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.StatusName))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.ModifiedByUser))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.Package))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.UserCreatorId))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.IsPeak))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PeakQuantity))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PeakPurchaseDate))]
    [MapperIgnoreSource(nameof(PackageAddonInfo.PeakReleaseDate))]
    public static partial PackageAddonInfoUi? ToPackageAddonInfoUi(PackageAddonInfo? source);

    /// <summary>
    /// Reverse of ToPackageAddonInfoUi. The thirteen ignored members are never assigned on the
    /// returned PackageAddonInfo, so pricing, peak data and the nested Package are not available on
    /// it after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(PackageAddonInfo.RowCount))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PlanCurrency))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PlanSetupFee))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PlanRecurringFee))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.StatusName))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.ModifiedByUser))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.Package))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.UserCreatorId))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.IsPeak))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PeakQuantity))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PeakPurchaseDate))]
    [MapperIgnoreTarget(nameof(PackageAddonInfo.PeakReleaseDate))]
    public static partial PackageAddonInfo? ToPackageAddonInfo(PackageAddonInfoUi? source);

    /// <summary>
    /// Second ToHostingPlanGroupInfo overload, taking HostingPlanGroupInfoUi instead of
    /// DataSetQuotaGroupUi. Quotas, GroupOrder and IsNull are left unassigned, so a group rebuilt
    /// here carries no quota list or ordering.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanGroupInfo.Quotas))]
    [MapperIgnoreTarget(nameof(HostingPlanGroupInfo.GroupOrder))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial HostingPlanGroupInfo? ToHostingPlanGroupInfo(HostingPlanGroupInfoUi? source);

    /// <summary>
    /// Opposite of the method above. GroupOrder is ignored in both directions of this pair, so
    /// ordering never passes between HostingPlanGroupInfo and its UI form.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanGroupInfoUi.GroupOrder))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    public static partial HostingPlanGroupInfoUi? ToHostingPlanGroupInfoUi(HostingPlanGroupInfo? source);

    /// <summary>
    /// UI quota back to HostingPlanQuotaInfo. Twenty members are ignored on the target, among them
    /// names, descriptions, group ids, type ids, usage figures (Used, Allocated, Free) and parent
    /// and available values. Only the UI-edited members whose names match are assigned.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.ServiceQuota))]
    [MapperIgnoreTarget(nameof(Transportable.IsNull))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.PackageName))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.OwnerUsername))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.NestedGroupId))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.GroupId))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.QuotaName))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.QuotaDescription))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.QuotaTypeId))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.QuotaAllocatedValue))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.PerOrganization))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.MultiTenant))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.ItemTypeId))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.Used))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.Allocated))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.Free))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.ParentQuotaValue))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.AvailableQuotaValue))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.OfferId))]
    [MapperIgnoreTarget(nameof(HostingPlanQuotaInfo.O365UnitType))]
    public static partial HostingPlanQuotaInfo? ToHostingPlanQuotaInfo(HostingPlanQuotaInfoUi? source);

    /// <summary>
    /// Reverse of ToHostingPlanQuotaInfo; the same twenty names are excluded as source members, so
    /// the UI quota never receives usage or naming data. This also keeps the pair symmetric. A null
    /// quota gives a null result.
    /// </summary>
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.ServiceQuota))]
    [MapperIgnoreSource(nameof(Transportable.IsNull))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.PackageName))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.OwnerUsername))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.NestedGroupId))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.GroupId))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.QuotaName))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.QuotaDescription))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.QuotaTypeId))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.QuotaAllocatedValue))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.PerOrganization))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.MultiTenant))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.ItemTypeId))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.Used))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.Allocated))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.Free))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.ParentQuotaValue))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.AvailableQuotaValue))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.OfferId))]
    [MapperIgnoreSource(nameof(HostingPlanQuotaInfo.O365UnitType))]
    public static partial HostingPlanQuotaInfoUi? ToHostingPlanQuotaInfoUi(HostingPlanQuotaInfo? source);
}
