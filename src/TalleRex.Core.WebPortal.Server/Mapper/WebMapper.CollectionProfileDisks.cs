/*
 * Converts enterprise-server package, hosting-plan, RDS session, RDS profile-disk, Chocolatey
 * application and collection-status objects to and from the portal's UI DTOs. Most public methods
 * return null for a null source. They then either copy fields by hand or call a Mapperly-generated
 * private Core partial, which skips the targets they fill afterwards. Profile-disk settings are
 * stored as pipe-separated path strings. Here they become item lists, a store-setup mode and a
 * flags value of predefined folders. PredefinedProfileDiskItems links those folders by lowercased
 * name, so ToEditRdsCollectionProfileDiskUi and ToRdsCollectionProfileDisk form a round trip.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.RemoteDesktopServices;
using Riok.Mapperly.Abstractions;
using MapChocoApplication = TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoApplication;
using MapperlyHostingPlanInfo = TalleRex.EnterpriseServer.Base.Packages.HostingPlanInfo;
using MapperlyPackageContext = TalleRex.EnterpriseServer.Base.Packages.PackageContext;
using MapperlyPackageInfo = TalleRex.EnterpriseServer.Base.Packages.PackageInfo;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Copies package fields one by one. StatusId is converted by numeric cast, so PackageStatusUi
    /// must keep the same underlying values as the server status.
    /// </summary>
    public static PackageDetailsUi? ToPackageDetailsUi(MapperlyPackageInfo source)
    {
        if (source is null)
            return null;

        var tmp = new PackageDetailsUi();

        tmp.PackageId = source.PackageId;
        tmp.PackageName = source.PackageName;
        tmp.PackageComments = source.PackageComments;
        tmp.PurchaseDate = source.PurchaseDate;
        tmp.IsEcommerceManaged = source.IsEcommerceManaged;
        tmp.DefaultTopPackage = source.DefaultTopPackage;
        tmp.UserId = source.UserId;
        tmp.ServerId = source.ServerId;
        tmp.StatusId = (PackageStatusUi)source.StatusId;
        tmp.PlanId = source.PlanId;
        tmp.OverrideQuotas = source.OverrideQuotas;
        tmp.Groups = AsAutoMapper185(source.Groups);
        tmp.Quotas = AsAutoMapper187(source.Quotas);
        tmp.ServerName = source.ServerName;

        return tmp;
    }

    /// <summary>
    /// The generated core fills every property except Groups, which is rebuilt from the group keys
    /// below.
    /// </summary>
    public static PackageContextUi? ToPackageContextUi(MapperlyPackageContext source)
    {
        if (source is null)
            return null;

        var tmp = ToPackageContextUiCore(source);

        {
            var src = source;
            // Each group key is matched against the values of ResourceGroups fields, and each
            // matching field's name (a group the portal names several ways, such as DNS and Dns,
            // under each) is then parsed as ResourceGroupsUi. Keys that match no field are
            // dropped. Every matching field name must also exist in ResourceGroupsUi for
            // Enum.Parse to succeed.
            tmp.Groups = Safe(() => ToList(src.Groups
                    .SelectMany(group =>
                        typeof(ResourceGroups)
                            .GetFields()
                            .Where(@field => @field.GetValue(null)?.ToString() == group.Key)
                    )
                    .Select(fieldInfo => (ResourceGroupsUi)Enum.Parse(typeof(ResourceGroupsUi), fieldInfo!.Name)),
                    x => x));
        }
        return tmp;
    }

    /// <summary>
    /// Default = true makes this the mapping Mapperly's generated code uses for PackageContext to
    /// PackageContextUi. Groups is ignored because the public wrapper fills it, and QuotasArray
    /// goes through MapToListOfQuotaValueInfoUi.
    /// </summary>
    [UserMapping(Default = true)]
    [MapperIgnoreTarget(nameof(PackageContextUi.Groups))]

    [MapProperty(nameof(PackageContext.QuotasArray), nameof(PackageContextUi.QuotasArray), Use = nameof(MapToListOfQuotaValueInfoUi))]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static partial PackageContextUi? ToPackageContextUiCore(MapperlyPackageContext? source);

    /// <summary>
    /// Hosting-plan overload: it sets only ids, groups, quotas, PlanName and ServerName. Every
    /// other PackageDetailsUi property keeps its default.
    /// </summary>
    public static PackageDetailsUi? ToPackageDetailsUi(MapperlyHostingPlanInfo source)
    {
        if (source is null)
            return null;

        var tmp = new PackageDetailsUi();

        tmp.PackageId = source.PackageId;
        tmp.UserId = source.UserId;
        tmp.ServerId = source.ServerId;
        tmp.PlanId = source.PlanId;
        tmp.Groups = AsAutoMapper185(source.Groups);
        tmp.Quotas = AsAutoMapper187(source.Quotas);
        tmp.PlanName = source.PlanName;
        tmp.ServerName = source.ServerName;

        return tmp;
    }

    #region Windows-Servers
    public static RdsUserSessionUi? ToRdsUserSessionUi(RdsUserSession source)
    {
        if (source is null)
            return null;

        // The generated core copies the session; only SessionState is rewritten afterwards.
        var dest = ToRdsUserSessionUiCore(source);
        {
            var src = source;
            dest.SessionState = Eval(() =>
            {
                var dstate = src.SessionState;

                // A state with exactly one underscore keeps only its second part, e.g.
                // "STATE_ACTIVE" becomes "ACTIVE". States with no underscore, or with two or more
                // (e.g. "A_B_C"), are kept whole.
                var words = dstate.Split('_');
                if (words.Length == 2)
                    dstate = words[1];

                return dstate;
            }
                );
        }
        return dest;
    }

    /// <summary>
    /// These four targets have no direct source field and are derived from the path strings by the
    /// public wrapper.
    /// </summary>
    [MapperIgnoreTarget(nameof(EditRdsCollectionProfileDiskUi.PredefinedSelection))]
    [MapperIgnoreTarget(nameof(EditRdsCollectionProfileDiskUi.StoreSetup))]
    [MapperIgnoreTarget(nameof(EditRdsCollectionProfileDiskUi.ExcludedItems))]
    [MapperIgnoreTarget(nameof(EditRdsCollectionProfileDiskUi.IncludedItems))]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static partial EditRdsCollectionProfileDiskUi? ToEditRdsCollectionProfileDiskUiCore(RdsCollectionProfileDisk? source);

    /// <summary>
    /// The three blocks run in order and each may set StoreSetup. Because the include blocks run
    /// after the exclude block, StoreFolders wins when both include and exclude paths are present.
    /// With all four path strings empty, StoreSetup keeps the DTO's default.
    /// </summary>
    public static EditRdsCollectionProfileDiskUi? ToEditRdsCollectionProfileDiskUi(RdsCollectionProfileDisk? source)
    {
        if (source is null)
            return null;

        var src = source;

        var tmp = ToEditRdsCollectionProfileDiskUiCore(source);
        {
            tmp.ExcludedItems = Eval(() =>
            {
                var destt = new List<ProfileDiskItemUi>();

                if (!string.IsNullOrEmpty(src.ExcludeFilePath))
                {
                    // Any exclusion implies the store-everything mode.
                    tmp.StoreSetup = ProfileDiskStoreSetupUi.StoreAll;

                    // E.g. "a.txt|b.txt" yields two File items, a.txt and b.txt.
                    destt.AddRange(src.ExcludeFilePath.Split('|')
                        .Select((a) => new ProfileDiskItemUi { Path = a, Type = ProfileDiskTypeUi.File }));
                }
                if (!string.IsNullOrEmpty(src.ExcludeFolderPath))
                {
                    tmp.StoreSetup = ProfileDiskStoreSetupUi.StoreAll;

                    destt.AddRange(src.ExcludeFolderPath.Split('|')
                        .Select((a) => new ProfileDiskItemUi { Path = a, Type = ProfileDiskTypeUi.Folder }));
                }
                return destt;
            }
                );
        }
        {
            tmp.IncludedItems = Eval(() =>
            {
                var destt = new List<ProfileDiskItemUi>();
                if (!string.IsNullOrEmpty(src.IncludeFilePath))
                {
                    // Any inclusion implies the store-selected-folders mode.
                    tmp.StoreSetup = ProfileDiskStoreSetupUi.StoreFolders;

                    destt.AddRange(src.IncludeFilePath.Split('|')
                        .Select((a) => new ProfileDiskItemUi { Path = a, Type = ProfileDiskTypeUi.File }));
                }
                if (!string.IsNullOrEmpty(src.IncludeFolderPath))
                {
                    tmp.StoreSetup = ProfileDiskStoreSetupUi.StoreFolders;

                    var dc = src.IncludeFolderPath.Split('|')
                        .Select((a) => new ProfileDiskItemUi { Path = a, Type = ProfileDiskTypeUi.Folder });

                    // Folders whose lowercased path names a predefined item are left out here and
                    // surface as flags in PredefinedSelection instead. E.g. "Documents|D:\Data"
                    // keeps only D:\Data as an included folder.
                    foreach (var d in dc)
                    {
                        var key = d.Path.ToLower();
                        if (!PredefinedProfileDiskItems.ContainsKey(key))
                            destt.Add(d);
                    }
                }
                return destt;
            }
                );
        }
        {
            tmp.PredefinedSelection = Eval(() =>
            {
                var destt = PredefinedProfileDiskItemUi.None;

                if (!string.IsNullOrEmpty(src.IncludeFolderPath))
                {
                    tmp.StoreSetup = ProfileDiskStoreSetupUi.StoreFolders;

                    foreach (var dd in src.IncludeFolderPath.Split('|')
                        .Select((a) => new ProfileDiskItemUi { Path = a, Type = ProfileDiskTypeUi.Folder })
                        .ToList())
                    {
                        var key = dd.Path.ToLower();
                        // Matching names are ORed into the flags. E.g. "Desktop|Music" gives
                        // Desktop | Music.
                        if (PredefinedProfileDiskItems.ContainsKey(key))
                            destt |= PredefinedProfileDiskItems[key];
                    }
                }
                return destt;
            }
                );
        }
        return tmp;
    }

    /// <summary>
    /// Copies the remaining properties onto a target built by Construct. The four path strings are
    /// ignored because Construct has already set them by StoreSetup.
    /// </summary>
    [UserMapping(Default = true)]
    [MapperIgnoreTarget(nameof(RdsCollectionProfileDisk.ExcludeFilePath))]
    [MapperIgnoreTarget(nameof(RdsCollectionProfileDisk.ExcludeFolderPath))]
    [MapperIgnoreTarget(nameof(RdsCollectionProfileDisk.IncludeFilePath))]
    [MapperIgnoreTarget(nameof(RdsCollectionProfileDisk.IncludeFolderPath))]
    private static partial void FillRdsCollectionProfileDiskCore(EditRdsCollectionProfileDiskUi? source, RdsCollectionProfileDisk? target);

    /// <summary>
    /// Construct builds the disk and its path strings, then the generated fill copies the other
    /// properties onto the same instance.
    /// </summary>
    public static RdsCollectionProfileDisk? ToRdsCollectionProfileDisk(EditRdsCollectionProfileDiskUi? source)
    {
        var r = Construct();
        FillRdsCollectionProfileDiskCore(source, r);

        return r;

        RdsCollectionProfileDisk? Construct()
        {
            if (source is null)
                return null;

            var dest = new RdsCollectionProfileDisk
            {
                Id = source.Id,
                RdsCollectionId = source.RdsCollectionId,
                MaxUserProfileDiskSizeGB = source.MaxUserProfileDiskSizeGB,
                StorageSpaceId = source.StorageSpaceId,
                StorageFolderId = source.StorageFolderId,
                DiskPath = source.DiskPath,
            };

            // StoreAll saves only exclusions, split by type. E.g. excluded [File a, Folder b, File
            // c] gives ExcludeFilePath "a|c" and ExcludeFolderPath "b", while both include strings
            // are cleared.
            if (source.StoreSetup == ProfileDiskStoreSetupUi.StoreAll)
            {
                dest.IncludeFilePath = string.Empty;
                dest.IncludeFolderPath = string.Empty;
                dest.ExcludeFilePath = string.Join("|", source.ExcludedItems.Where(x => x.Type == ProfileDiskTypeUi.File).Select(x => x.Path));
                dest.ExcludeFolderPath = string.Join("|", source.ExcludedItems.Where(x => x.Type == ProfileDiskTypeUi.Folder).Select(x => x.Path));
            }
            else if (source.StoreSetup == ProfileDiskStoreSetupUi.StoreFolders)
            {
                dest.ExcludeFilePath = string.Empty;
                dest.ExcludeFolderPath = string.Empty;
                dest.IncludeFilePath = string.Join("|", source.IncludedItems.Where(x => x.Type == ProfileDiskTypeUi.File).Select(x => x.Path));

                // Custom folders come first, then the lowercase key of every predefined flag set
                // in PredefinedSelection. E.g. D:\Data with Documents|Music gives
                // "D:\Data|documents|music", which the reverse mapping splits back into one folder
                // and two flags.
                var l = new List<string>(source.IncludedItems.Where(x => x.Type == ProfileDiskTypeUi.Folder).Select(x => x.Path));
                foreach (var c in PredefinedProfileDiskItems)
                    if (source.PredefinedSelection.HasFlag(c.Value))
                        l.Add(c.Key);
                dest.IncludeFolderPath = string.Join("|", l);
            }
            else
            {
                // Any other setup clears all four strings, so nothing is included or excluded.
                dest.ExcludeFilePath = string.Empty;
                dest.ExcludeFolderPath = string.Empty;
                dest.IncludeFilePath = string.Empty;
                dest.IncludeFolderPath = string.Empty;
            }
            return dest;
        }
    }

    /// <summary>
    /// Keys are lowercase and the default comparer is case-sensitive, which is why callers
    /// lowercase paths before lookup. The expression body builds a new dictionary on every access.
    /// </summary>
    private static IDictionary<string, PredefinedProfileDiskItemUi> PredefinedProfileDiskItems => new Dictionary<string, PredefinedProfileDiskItemUi>
    {
        ["contacts"] = PredefinedProfileDiskItemUi.Contacts,
        ["desktop"] = PredefinedProfileDiskItemUi.Desktop,
        ["documents"] = PredefinedProfileDiskItemUi.Documents,
        ["downloads"] = PredefinedProfileDiskItemUi.Downloads,
        ["links"] = PredefinedProfileDiskItemUi.Links,
        ["music"] = PredefinedProfileDiskItemUi.Music,
        ["pictures"] = PredefinedProfileDiskItemUi.Pictures,
        ["roaming user profile data"] = PredefinedProfileDiskItemUi.RoamingUserProfileData,
        ["user registry data"] = PredefinedProfileDiskItemUi.UserRegistryData,
        ["videos"] = PredefinedProfileDiskItemUi.Videos,
        ["favorites"] = PredefinedProfileDiskItemUi.Favorites,
        ["saved games"] = PredefinedProfileDiskItemUi.SavedGames,
    };

    /// <summary>
    /// Every redirection value except None and CloseFocusedLessSecureRedirections, recomputed on
    /// each access.
    /// </summary>
    private static IEnumerable<ClientDeviceRedirectionOptionValuesUi> ValidClientDeviceRedirectionOptions
        => Enum.GetValues<ClientDeviceRedirectionOptionValuesUi>()
    .Except([
        ClientDeviceRedirectionOptionValuesUi.None,
        ClientDeviceRedirectionOptionValuesUi.CloseFocusedLessSecureRedirections
    ]);

    /// <summary>
    /// The five properties are mapped explicitly. The NotNullIfNotNull return attribute tells
    /// callers that a non-null source yields a non-null result.
    /// </summary>
    [MapProperty(nameof(MapChocoApplication.PackageId), nameof(ChocoApplicationUi.PackageId))]
    [MapProperty(nameof(MapChocoApplication.Name), nameof(ChocoApplicationUi.Name))]
    [MapProperty(nameof(MapChocoApplication.Title), nameof(ChocoApplicationUi.Title))]
    [MapProperty(nameof(MapChocoApplication.Version), nameof(ChocoApplicationUi.Version))]
    [MapProperty(nameof(MapChocoApplication.InstalledVersion), nameof(ChocoApplicationUi.InstalledVersion))]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static partial ChocoApplicationUi? ToChocoApplicationUi(MapChocoApplication? source);

    /// <summary>
    /// Reverse of ToChocoApplicationUi over the same five properties.
    /// </summary>
    [MapProperty(nameof(ChocoApplicationUi.PackageId), nameof(MapChocoApplication.PackageId))]
    [MapProperty(nameof(ChocoApplicationUi.Name), nameof(MapChocoApplication.Name))]
    [MapProperty(nameof(ChocoApplicationUi.Title), nameof(MapChocoApplication.Title))]
    [MapProperty(nameof(ChocoApplicationUi.Version), nameof(MapChocoApplication.Version))]
    [MapProperty(nameof(ChocoApplicationUi.InstalledVersion), nameof(MapChocoApplication.InstalledVersion))]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static partial MapChocoApplication? ToChocoApplication(ChocoApplicationUi? source);

    /// <summary>
    /// Generated enum conversion. Default = true makes it the one generated code uses for this type
    /// pair.
    /// </summary>
    [UserMapping(Default = true)]
    public static partial RdsCollectionStatusUi ToRdsCollectionStatusUi(RdsCollectionStatus source);

    public static partial RdsCollectionStatus ToRdsCollectionStatus(RdsCollectionStatusUi source);

    #endregion
}
