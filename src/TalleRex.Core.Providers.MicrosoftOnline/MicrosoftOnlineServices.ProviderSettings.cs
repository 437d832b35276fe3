/*
 * Reads the Microsoft Online provider's configuration and uses it to build the API clients behind
 * its service calls. The constructor stores the runspace caches and registers lazy factories for
 * the Partner Center clients, which use the partner-level credentials
 * (TalleRexApplicationClientId, TalleRexApplicationClientSecret, CSPartnerId and
 * ApiAuthRefreshToken). Graph, service health and Defender calls use the tenant-level pair
 * TalleRexTenantApplicationClientId and TalleRexTenantApplicationClientSecret instead. Each
 * setting property reads ProviderSettings again on every access, so values come from whatever
 * settings are loaded at call time. The verification methods test the configured credentials by
 * building a client and turn any failure into false or an error on the result, while the
 * PowerShell module helpers go through RunspaceHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;
using TalleRex.Core.Providers.MicrosoftOnline.SharePointOnline;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using Kiota = Microsoft.Kiota.Abstractions.Serialization;

using EoRunspaceCache = TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.EoRunspaceCache;

using TalleRex.Base.Log;

using ServicesHealthAlias = TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService,
        IMicrosoftOnlineServices,
        ISharePointOnlineService,
        IExchangeOnlineServer,
        ITeamsService
    {
        /// <summary>
        /// The base constructor receives the Exchange Online runspace cache and the HTTP client
        /// factory. This constructor only stores objects and registers factories, so it makes no
        /// network call and reads no provider setting.
        /// </summary>
        public MicrosoftOnlineServices(EoRunspaceCache eoRunspaceCache,
            IHttpClientFactory httpClientFactory,
            TeamsRunspaceCache teamsRunspaceCache,
            IppsRunspaceCache ippsRunspaceCache)
            : base(eoRunspaceCache, httpClientFactory)
        {
            // The Teams and IPPS caches are injected and kept here, so every instance shares
            // whatever cache objects the caller supplies.
            _teamsRunspaceCache = teamsRunspaceCache;
            _ippsRunspaceCache = ippsRunspaceCache;

            // Built per instance from the same HTTP client factory; IsPowershellModuleInstalled
            // and InstallPowershellModule both depend on this helper.
            RunspaceHelper = new O365RunspaceHelper(httpClientFactory);

            // None of these Lazy factories runs here. Each one runs on the first read of its Value
            // and reads the settings properties at that moment, so ProviderSettings must be filled
            // before any client is first used. Once created, a client keeps the credentials it
            // read, and later changes to the settings do not reach it. A default Lazy also runs
            // its factory at most once when several threads race for the value.
            _partnerCenterApiClient =
                new Lazy<PartnerCenterApiClientAzure>(() =>
                {
                    return new PartnerCenterApiClientAzure(
                        TalleRexApplicationClientId,
                        TalleRexApplicationClientSecret,
                        CSPartnerId,
                        ApiAuthRefreshToken,
                        HttpClientFactory);
                });

            // Unlike the client above, CSPartnerId is the first argument here and the two
            // application credentials follow it.
            PartnerCenterRestApiClientAzurePlan = new Lazy<PartnerCenterRestApiClientAzurePlan>(() =>
            {
                return new PartnerCenterRestApiClientAzurePlan(
                    CSPartnerId,
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken,
                    HttpClientFactory);
            });

            PartnerCenterApiClientCustomers = new Lazy<PartnerCenterApiClientCustomers>(() =>
            {
                return new PartnerCenterApiClientCustomers(
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    CSPartnerId,
                    ApiAuthRefreshToken,
                    HttpClientFactory);
            });

            // Argument order differs between the client types. The REST clients take CSPartnerId
            // first, while the others, this one included, take it third, so check each
            // constructor before reordering anything.
            PartnerCenterApiClientAzure = new Lazy<PartnerCenterApiClientAzure>(() =>
            {
                return new PartnerCenterApiClientAzure(
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    CSPartnerId,
                    ApiAuthRefreshToken,
                    HttpClientFactory);
            });

            // The parameter order matches PartnerCenterRestApiClientAzurePlan, with CSPartnerId
            // first.
            PartnerCenterRestApiClientNewCommerce = new Lazy<PartnerCenterRestApiClientNewCommerce>(() =>
            {
                return new PartnerCenterRestApiClientNewCommerce(
                    CSPartnerId,
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken,
                    HttpClientFactory);
            });

            PartnerCenterApiClientSubscriptions = new Lazy<PartnerCenterApiClientSubscriptions>(() =>
            {
                return new PartnerCenterApiClientSubscriptions(
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    CSPartnerId,
                    ApiAuthRefreshToken,
                    HttpClientFactory);
            });
        }

        /// <summary>
        /// Each key maps to an array of identifier strings, and the dictionary is built by
        /// collection-initializer Add calls when the object is constructed. A repeated key would
        /// make the constructor throw ArgumentException, while a repeated value inside one array is
        /// kept as it stands.
        /// </summary>
        private readonly Dictionary<string, string[]> _applicationPermissions = new Dictionary<string, string[]>
            {
                //Exchange Online
                {"00000002-0000-0ff1-ce00-000000000000", new[] {"dc50a0fb-09a3-484d-be87-e023b12c6440", "dc890d15-9560-4a4c-9b7f-a736ec74ec40"}},

                ////Microsoft SharePoint Online
                {"00000003-0000-0ff1-ce00-000000000000", new[] {"678536fe-1083-478a-9c59-b99265e6b0d3"}},

                ////Microsoft Graph
                {"00000003-0000-0000-c000-000000000000", new[] {"a82116e5-55eb-4c41-a434-62fe8a61c773", "9492366f-7969-46a4-8d15-ed1a20078fff", "741f803b-c850-494e-b5df-cde7c675a1ca", "79c261e0-fe76-4144-aad5-bdc68fbe4037", // from user management
                                                                                                            "243333ab-4d21-40cb-a475-36241daa0842","246dd0d5-5bd0-4def-940b-0421030a5b68","fb221be6-99f2-473f-bd32-01c6a0e9ca3b","25f85f3c-f66c-4205-8cd5-de92dd7f0cec", "230fb2d5-aa21-49c1-bfa7-ae1be179d867", "5ac13192-7ace-4fcf-b828-1a26f28068ee", //installations
                                                                                                          "2f51be20-0bb4-4fed-bf7b-db946066c75e","dc377aa6-52d8-4e23-b271-2a7ae04cedf3","9241abd9-d0e6-425a-bd4f-47ba86e767a4","01c0a623-fc9b-48e9-b794-0756f8e8f067", //licenses
                                                                                                         "9a5d68dd-52b0-4cc2-bd40-abcf44ac3a30","b0afded3-3588-46d8-8b3d-9842eff778da","6e472fd1-ad78-48da-a0f0-97ab2c6b769e", // usage reports
                                                                                                        // 1.6.2016
                                                                                                        "dc5007c0-2d7d-4c42-879c-2dab87571379","656f6061-f9fe-4807-9708-6a2e0934df76","7ab1d382-f21e-4acd-a863-ba3e13f7da61","19dbc75e-c2e2-444c-a770-ec69d8559fc7","230c1aed-a721-4c5d-9cb4-a90514e508ef","bf394140-e372-4bf9-a898-299cfc7564e5","d903a879-88e0-4c09-b0c9-82f6a1333f84","45cc0394-e837-488b-a098-1918f48d186c","34bf0e97-1971-4929-b999-9e2442d941d7","472e4a4d-bb4a-4026-98d1-0b0d74cb74a5","ed4fca05-be46-441f-9803-1873825f8fdb","40f97065-369a-49f4-947c-6a255697ae91","498476ce-e0fe-48b0-b801-37ba7e2685c6",
                                                                                                        // 18.05.2016 after test of user management provider
                                                                                                        "2a60023f-3219-47ad-baa4-40e17cd02a1d",
                                                                                                         //Team Calendar
                                                                                                         "29c18626-4985-4dcd-85c0-193eef327366",
                                                                                                         // 01.06.2016 Intranet management service
                                                                                                         "9e3f62cf-ca93-4989-b6ce-bf83c28f9fe8","8ba4a692-bc31-4128-9094-475872af8a53",
                                                                                                         "798ee544-9d2d-430c-a058-570e29e34338", //Read directory 
                                                                                                         "693c5e45-0940-467d-9b8a-1022fb9d42ef", //DelegateToApp backup 28.11.2016
                                                                                                         "810c84a8-4a9e-49e6-bf7d-12d183f40d01","f10e1f91-74ed-437f-a6fd-d6ae88e26c1f", //select all items from DelegateToApp backup 28.11.2016
                                                                                                         "089fe4d0-434a-44c5-8827-41ba8a0b17f5","99280d24-a782-4793-93cc-0888549957f6","7d9f353d-a7bd-4fbb-822a-26d5dd39a3ce","937550e9-33a3-494b-88ae-d9cd394b1fbb", // Manage Reporting Service 01.01.2017
                                                                                                         "41202f2c-f7ab-45be-b001-85c9728b9d69", "618b6020-bca8-4de6-99f6-ef445fa4d857", "dc149144-f292-421e-b185-5953f2e98d7f", "a87076cf-6abd-4e56-8559-4dbdf41bef96", "32ca478f-f89e-41d0-aaf8-101deb7da510", "77f3a031-c388-4f99-b373-dc68676a979e","1138cb37-bd11-4084-a2b7-9f71582aeddb", ////Remove Personal Files
                                                                                                         "2280dda6-0bfd-44ee-a2f4-cb867cfc4c1e","23fc2474-f741-46ce-8465-674744c5c361", //Intranet portal
                                                                                                         "62a82d76-70ea-41e2-9197-370581804d09", "dd98c7f5-2d42-42d3-a0e4-633161547251",
                                                                                                         "5e1e9171-754d-478c-812c-f1755a9a4c2d","b48f7ac2-044d-4281-b02f-75db744d6f5f","04c55753-2244-4c25-87fc-704ab82a4f69","d72bdbf4-a59b-405c-8b04-5995895819ac","83d4163d-a2d8-4d3b-9695-4ae3ca98f888","7a6ee1e7-141e-4cec-ae74-d9db155731ff","78145de6-330d-4800-a6ce-494ff2d33d07","5fbb5982-3230-4882-93c0-2167523ce0c2", //Groups
                                                                                                         "18133149-5489-40ac-80f0-4b6fa85f6cdc","fb240865-88f8-4a1d-923f-98dbc7920860", //write Skype online user license 
                                                                                                         "bebd0841-a3d8-4313-a51d-731112c8ee41","87853aa5-0372-4710-b34b-cef27bb7156e","f6135c51-c766-4be1-9638-ed90c2ed2443","ecae8511-f2d7-4be4-bdbf-91f244d45986" // Self-Service Create Office 365 Users dll 190801
                                        }},

                ////Microsoft Small Business Billing
                {"8ee8fdad-f234-4243-8f3b-15c294843740", new[] {"a9790345-4595-42e4-971a-ccdc79f19b7c", "8d90f441-09cf-4fdc-ab45-e874fa3a28e8"}},

                ////Microsoft Exchange Online Protection
                {"fc780465-2017-40d4-a0c5-307022471b92", new[] {"6443965c-7dd2-4cfd-b38f-bb7772bee163",
                                                                    "594435bf-36dd-4548-83bd-1bdafe157d7a",
                                                                    "ea8291d3-4b9a-44b5-bc3a-6cea3026dc79",
                                                                    "41269fc5-d04d-4bfd-bce7-43a51cea049a",
                                                                    "8788f1a9-beca-4e26-ba58-10513f3b896f",
                                                                    "47bf842d-354b-49ef-b741-3a6dd815bc13",
                                                                    "6a33eedf-ba73-4e5a-821b-f057ef63853a",
                                                                    "0f7000ec-157b-497f-b70e-ef0b0584f140",
                                                                    "fc511a58-3adf-4d71-af24-00f13e35e479",
                                                                    "aa027352-232b-4ed4-b963-a705fc4d6d2c"
                                                                }}
            };

        //permissions for using usermanagement Graph Api
        private readonly Dictionary<string, string[]> _applicationPermissionsReadOnly = new Dictionary<string, string[]>
            {
                ////Microsoft SharePoint Online
                {"00000003-0000-0ff1-ce00-000000000000", new[] {"d13f72ca-a275-4b96-b789-48ebcc4da984"}},

                ////Microsoft Graph
                {"00000003-0000-0000-c000-000000000000", new[] {"332a536c-c7ef-4017-ab91-336970924f0d",
                                                                    "df021288-bdef-4463-88db-98f22de89214",
                                                                    "79c261e0-fe76-4144-aad5-bdc68fbe4037", // Directory.AccessAsUser.All from UserManagement
                                                                    "246dd0d5-5bd0-4def-940b-0421030a5b68","2f51be20-0bb4-4fed-bf7b-db946066c75e","7438b122-aefc-4978-80ed-43db9fcc7715","dc377aa6-52d8-4e23-b271-2a7ae04cedf3","37730810-e9ba-4e46-b07e-8ca78d182097", // from User Management provider
                                                                    "9a5d68dd-52b0-4cc2-bd40-abcf44ac3a30","b0afded3-3588-46d8-8b3d-9842eff778da","6e472fd1-ad78-48da-a0f0-97ab2c6b769e","dc5007c0-2d7d-4c42-879c-2dab87571379","7ab1d382-f21e-4acd-a863-ba3e13f7da61","230c1aed-a721-4c5d-9cb4-a90514e508ef","bf394140-e372-4bf9-a898-299cfc7564e5","45cc0394-e837-488b-a098-1918f48d186c","472e4a4d-bb4a-4026-98d1-0b0d74cb74a5","40f97065-369a-49f4-947c-6a255697ae91","498476ce-e0fe-48b0-b801-37ba7e2685c6", // test of user management provider
                                                                    "ee353f83-55ef-4b78-82da-555bfa2b4b95","8e3bc81b-d2f3-4b7b-838c-32c88218d2f0","c7fbd983-d9aa-4fa7-84b8-17382c103bc4","483bed4a-2ad3-4361-a73b-c83ccdbdc53c", // Profile search update 
                                                                    "8ba4a692-bc31-4128-9094-475872af8a53", 
                                                                    "798ee544-9d2d-430c-a058-570e29e34338", //read directory
                                                                    "693c5e45-0940-467d-9b8a-1022fb9d42ef", //DelegateToApp backup 28.11.2016
                                                                    "810c84a8-4a9e-49e6-bf7d-12d183f40d01","f10e1f91-74ed-437f-a6fd-d6ae88e26c1f", //select all items from DelegateToApp backup 28.11.2016
                                                                    "089fe4d0-434a-44c5-8827-41ba8a0b17f5","99280d24-a782-4793-93cc-0888549957f6","7d9f353d-a7bd-4fbb-822a-26d5dd39a3ce","937550e9-33a3-494b-88ae-d9cd394b1fbb", // Manage Reporting Service 01.01.2017
                                                                    "cd4161cb-f098-48f8-a884-1eda9a42434c","edb419d6-7edc-42a3-9345-509bfdf5d87c", "e12dae10-5a57-4817-b79d-dfbec5348930", "0fdf35a5-82f8-41ff-9ded-0b761cc73512", //Remove Personal Files
                                                                    "2280dda6-0bfd-44ee-a2f4-cb867cfc4c1e","5b567255-7703-4780-807c-7be8301ae99b", //open staff directory with DoT-User Rights
                                                                    "dd98c7f5-2d42-42d3-a0e4-633161547251","5e1e9171-754d-478c-812c-f1755a9a4c2d","b48f7ac2-044d-4281-b02f-75db744d6f5f","83d4163d-a2d8-4d3b-9695-4ae3ca98f888","7a6ee1e7-141e-4cec-ae74-d9db155731ff","5fbb5982-3230-4882-93c0-2167523ce0c2", //Opening of groups from DoT-User Rights
                                                                    "f6135c51-c766-4be1-9638-ed90c2ed2443","ecae8511-f2d7-4be4-bdbf-91f244d45986","87853aa5-0372-4710-b34b-cef27bb7156e" // Self-Service Create Office 365 Users dll 190801
                                                                }},

                ////Microsoft Small Business Billing
                {"8ee8fdad-f234-4243-8f3b-15c294843740", new[] {"a9790345-4595-42e4-971a-ccdc79f19b7c"}},

                ////Microsoft Exchange Online Protection
                {"fc780465-2017-40d4-a0c5-307022471b92", new[] {"6443965c-7dd2-4cfd-b38f-bb7772bee163",
                                                                    "ea8291d3-4b9a-44b5-bc3a-6cea3026dc79",
                                                                    "41269fc5-d04d-4bfd-bce7-43a51cea049a",
                                                                    "8788f1a9-beca-4e26-ba58-10513f3b896f",
                                                                    "47bf842d-354b-49ef-b741-3a6dd815bc13",
                                                                    "6a33eedf-ba73-4e5a-821b-f057ef63853a"
                                                                }} //O365 Exchange Online Protection
            };

        //permissions added only for the usermanagement provider
        private readonly Dictionary<string, string[]> _applicationPermissionsUserManagementExtra = new Dictionary<string, string[]>
            {
                {"00000003-0000-0000-c000-000000000000", new[] { "741f803b-c850-494e-b5df-cde7c675a1ca", "19dbc75e-c2e2-444c-a770-ec69d8559fc7", "62a82d76-70ea-41e2-9197-370581804d09", "cc117bb9-00cf-4eb8-b580-ea2a878fe8f7"} } //Microsoft Graph: Directory.ReadWrite.All; AdministrativeUnit.ReadWrite.All; UserAuthenticationMethod.ReadWrite.All; UserAuthMethod-Passwordless.ReadWrite.All
            };

        #region Properties

        /// <summary>
        /// Every property in this region is an expression body that reads ProviderSettings again on
        /// each access, so nothing is cached between calls.
        /// </summary>
        protected override string PartnerUserName => ProviderSettings["MsolPartnerUserName"];
        /// <summary>
        /// Falls back to "false" only when the setting is null. Boolean.Parse ignores case, so
        /// "True" and "FALSE" both parse, but an empty string or a value such as "yes" throws
        /// FormatException on every access.
        /// </summary>
        protected override bool UseDedicatedProcessesForPowerShell => Boolean.Parse(ProviderSettings["UseDedicatedProcessesForPowerShell"] ?? "false");
        protected override string MsolTenantAdminUserName => ProviderSettings["MsolTenantAdminUserName"];
        protected override string MsolTenantAdminPassword => ProviderSettings["MsolTenantAdminPassword"];
        protected override string MsolTenantApplicationClientCertificate => ProviderSettings["MsolTenantApplicationClientCertificate"];
        protected string TalleRexApplicationDisplayName => ProviderSettings["MsolApplicationDisplayName"];
        protected override string TalleRexTenantApplicationClientId => ProviderSettings["TalleRexTenantApplicationClientId"];
        protected override string TalleRexTenantApplicationClientSecret => ProviderSettings["TalleRexTenantApplicationClientSecret"];
        protected string CSPartnerId => ProviderSettings["CSPartnerId"];
        protected string TalleRexApplicationClientId => ProviderSettings["TalleRexApplicationClientId"];
        protected string TalleRexApplicationClientSecret => ProviderSettings["TalleRexApplicationClientSecret"];
        protected string ApiAuthRefreshToken => ProviderSettings["ApiAuthRefreshToken"];
        /// <summary>
        /// nameof(CSPartnerId) evaluates to the string "CSPartnerId", so AccountId reads the same
        /// settings key as CSPartnerId and always returns the same value.
        /// </summary>
        protected string AccountId => ProviderSettings[nameof(CSPartnerId)];

        /// <summary>
        /// This value comes from ServerSettings rather than ProviderSettings, so it follows the
        /// server configuration and not the provider configuration.
        /// </summary>
        private string RootDomain => ServerSettings.ADRootDomain;

        /// <summary>
        /// Uses the same null-only fallback to "false" as UseDedicatedProcessesForPowerShell, with
        /// the same FormatException for any value that is not true or false.
        /// </summary>
        protected bool IsIndirectPartner => Boolean.Parse(ProviderSettings["MsolIsIndirectPartner"] ?? "false");

        /// <summary>
        /// When this setting is null or empty, VerifyTenantRefreshToken skips its check and reports
        /// success.
        /// </summary>
        protected string TalleRexTenantRefreshToken => ProviderSettings["TalleRexTenantRefreshToken"];

        // Credential-expiry reminder window in days; 30 when not configured.
        protected int DaysBeforeCredentialsExpire => Int32.Parse(ProviderSettings["DaysBeforeCredentialsExpire"] ?? "30");

        #endregion

        /// <summary>
        /// Wraps the credential check in an IntResult so that callers get a message instead of an
        /// exception.
        /// </summary>
        public IntResult VerifyServiceSettings()
        {
            var result = new IntResult { IsSuccess = true };

            try
            {
                // The out-parameter overload catches its own exceptions, so a failure usually
                // arrives here as false together with the exception that caused it.
                result.IsSuccess = VerifyRefreshToken(out Exception verifyError);

                if (!result.IsSuccess)
                {
                    // The message names all three settings because the probe cannot tell which
                    // credential was rejected.
                    result.AddError("Please check Refresh Token, Client Id, Client Secret.", verifyError);
                }
            }
            catch (Exception ex)
            {
                // This catch covers anything that escapes the call above and records it under the
                // same message.
                result.AddError("Please check Refresh Token, Client Id, Client Secret.", ex);
            }

            return result;
        }

        /// <summary>
        /// Returns only the pass or fail flag and discards the exception the private overload
        /// reports.
        /// </summary>
        public bool VerifyRefreshToken()
        {
            return VerifyRefreshToken(out _);
        }

        // Verifies the configured app credentials by acquiring a token and calling Microsoft Graph.
        private bool VerifyRefreshToken(out Exception error)
        {
            try
            {
                // Builds a Graph users client from the partner-level credentials. CSPartnerId is
                // passed as both the second and the third constructor argument.
                var client = new GraphRestApiClientUsers(TalleRexApplicationDisplayName,
                    CSPartnerId,
                    CSPartnerId,
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken,
                    HttpClientFactory);

                // Works as a probe: any exception from building the client or fetching users
                // counts as invalid credentials, and the returned users are not inspected.
                client.GetUsers(null);

                error = null;
                return true;
            }
            catch (Exception ex)
            {
                // Logged before returning so that the cause is recorded even when the caller only
                // looks at the bool.
                Log.WriteError("VerifyRefreshToken", ex);

                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Checks the tenant refresh token against the given tenant by constructing a branding
        /// client with it.
        /// </summary>
        public bool VerifyTenantRefreshToken(string tenantId)
        {
            // No tenant refresh token is configured, so there is nothing to check and the method
            // reports success.
            if (String.IsNullOrEmpty(TalleRexTenantRefreshToken))
            {
                return true;
            }

            try
            {
                var client = new AdExtAzureRestApiClientLoginTenantBrandings(tenantId,
                    TalleRexApplicationClientId,
                    TalleRexApplicationClientSecret,
                    TalleRexTenantRefreshToken,
                    HttpClientFactory);

                // Success here means the client constructor finished without throwing; the catch
                // below turns any constructor exception into false.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region ServiceHealth

        /// <summary>
        /// Fetches service health overviews for the organization's tenant through Graph, using the
        /// tenant-level application credentials.
        /// </summary>
        public ServiceHealth[] GetHealthOverviews(OrganizationO365Settings settings)
        {
            // Without a tenant ID there is nothing to query, so the method returns an empty array
            // and never contacts the API.
            if (!settings.TenantId.HasValue)
            {
                return Array.Empty<ServiceHealth>();
            }

            // The "D" format writes the GUID as 32 hex digits in hyphen-separated groups of
            // 8-4-4-4-12, with no braces.
            var tenantId = settings.TenantId.Value.ToString("D");

            var client = new MicrosoftGraphApiClientServiceHealth(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                tenantId);

            // Changes each returned ServiceHealth in place by replacing its Issues with only the
            // unresolved ones. A service whose issues are all resolved stays in the result with an
            // empty Issues array. If Issues is null, Where throws ArgumentNullException.
            return client.GetHealthOverviews().Select(s =>
            {
                // Only show unresolved issues to admins
                s.Issues = s.Issues.Where(i => !i.IsResolved).ToArray();
                return s;
            }).ToArray();
        }

        #endregion

        /// <summary>
        /// Builds a BoolResult with IsSuccess set to true and returns it. None of the arguments is
        /// read, so every call reports success.
        /// </summary>
        public ResultObject SetO365PasswordPolicy(string domainName, OrganizationO365Settings o365Settings, OrganizationPasswordSettings pswSettings)
        {
            var result = new BoolResult { IsSuccess = true };

            return result;
        }

        /// <summary>
        /// Returns an info object whose only assigned field is UserPrincipalName, copied from the
        /// argument. The settings are not read and no service is contacted.
        /// </summary>
        public MsolUserPasswordExpiryInfo GetUserPasswordExpiryInfo(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var result = new MsolUserPasswordExpiryInfo
            {
                UserPrincipalName = userPrincipalName
            };

            return result;
        }

        #region OrgAdminImpersonationAssignment

        /// <summary>
        /// Marked obsolete, and returns false for every input without reading the settings.
        /// </summary>
        [Obsolete()]
        public bool OrgAdminImpersonationAssignmentIfNotYet(OrganizationO365Settings o365Settings)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Wraps the single name in a one-element array so the helper's multi-module check can be
        /// reused.
        /// </summary>
        public bool IsPowershellModuleInstalled(string name)
        {
            return RunspaceHelper.AreModulesInstalled(new[] { name });
        }

        /// <summary>
        /// Opens a fresh empty runspace for each install, runs Install-Module in it and closes it
        /// afterwards, so no runspace is shared with the cached ones.
        /// </summary>
        public void InstallPowershellModule(string name)
        {
            Runspace runspace = null;

            try
            {
                runspace = RunspaceHelper.OpenRunspaceEmpty();

                // Setting Confirm to false together with the Force switch keeps the install from
                // stopping at an interactive prompt. AllowClobber is added as a switch with no
                // value, which allows commands that clash with those of already installed modules.
                var installCommand = new Command("Install-Module");
                installCommand.Parameters.Add("Name", name);
                installCommand.Parameters.Add("Confirm", false);
                installCommand.Parameters.Add("AllowClobber");
                installCommand.Parameters.Add("Force");

                object[] errors;

                // Errors written by the command come back through the out array. The
                // ApplicationException below turns only the first one into a failure, and any
                // further errors are not reported.
                RunspaceHelper.ExecuteShellCommand(runspace, installCommand, out errors);

                if (errors.Any())
                {
                    throw new ApplicationException(errors.First().ToString());
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("InstallPowershellModule", ex);
                // The exception is logged and then rethrown with a bare throw, which keeps its
                // original stack trace for the caller.
                throw;
            }
            finally
            {
                // The finally block runs even when OpenRunspaceEmpty itself throws, and in that
                // case runspace is still null when it is passed here.
                RunspaceHelper.CloseRunspace(runspace);
            }
        }

        /// <summary>
        /// Returns true unconditionally; no installation state is checked.
        /// </summary>
        public override bool IsInstalled()
        {
            return true;
        }

        /// <summary>
        /// This overload always asks the client to remove hidden groups from its results.
        /// </summary>
        private IGraphApiClient GetGraphApiClient(OrganizationO365Settings settings)
        {
            return GetGraphApiClient(settings, true);
        }

        // Refuse to operate without a token. An empty secret would yield opaque downstream 401s; failing
        // here surfaces the misconfiguration (TalleRexTenantApplicationClientSecret) by name.
        protected IGraphApiClient GetGraphApiClient(OrganizationO365Settings settings, bool removeHiddenGroupsFromResults)
        {
            if (string.IsNullOrWhiteSpace(TalleRexTenantApplicationClientSecret))
            {
                throw new InvalidOperationException(
                    "TalleRex Tenant Application Client Secret is not configured. " +
                    "Check the hosting space MOS service settings.");
            }

            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");

            // A new Graph client is created on every call, using the tenant-level application
            // credentials and the tenant ID string built above.
            return new MicrosoftGraphApiClient(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                tenantId,
                removeHiddenGroupsFromResults,
                HttpClientFactory);
        }

        #region Packages

        /// <summary>
        /// Every path throws, so the declared Exception return value is never produced. Aggregate
        /// exceptions and exceptions with an inner exception are replaced by a new plain Exception
        /// whose message is the flattened text from GetExceptionMessage, so the original type and
        /// inner chain are lost. Any other exception is thrown again as it is.
        /// </summary>
        protected Exception Throw(Exception ex)
        {
            // do not log exceptions, which were handled and Logged already
            if (ex is AggregateException || ex?.InnerException != null)
            {
                // Also matches exceptions whose type is not AggregateException, as long as they
                // have an InnerException.
                throw new Exception(GetExceptionMessage(ex));
            }
            else
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recursively flattens an exception into one string. For example, an AggregateException
        /// with message M holding inner exceptions X (message "x") and Y (message "y", with inner Z
        /// "z") gives "M ---&gt; x\r\ny ---&gt; z\r\n".
        /// </summary>
        protected string GetExceptionMessage(Exception ex)
        {
            if (ex is AggregateException aggregateException)
            {
                var returnError = aggregateException.Message + " ---> ";
                foreach (var exInner in aggregateException.InnerExceptions)
                {
                    returnError += GetExceptionMessage(exInner) + "\r\n";
                }

                return returnError;
            }
            // Checked before the ODataError test, so an ODataError that has an inner exception
            // falls into the generic chain format and its Error message is not read.
            if (ex.InnerException != null)
            {
                return ex.Message + " ---> " + GetExceptionMessage(ex.InnerException);
            }

            // An ODataError with no inner exception reports the Error.Message from the Graph
            // payload, and the null-conditional gives an empty tail when Error is null.
            if (ex is Microsoft.Graph.Models.ODataErrors.ODataError graphException)
            {
                return "Microsoft.Graph.Models.ODataErrors.ODataError: " + graphException.Error?.Message;
            }

            return ex.Message;
        }

        /// <summary>
        /// Creates a new ProvisioningPackagesService for every call and returns the package bytes
        /// that service produces from the token.
        /// </summary>
        public byte[] GenerateJoinAadProvisioningPackage(string token)
        {
            var provider = new ProvisioningPackagesService();
            return provider.GenerateJoinAadPackage(token);
        }

        #endregion

        #region Microsoft Defender read triage

        // Read-only Graph GET via the client-credentials token.
        public DefenderApiResponse GetGraphSecurityResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            // The path is checked against DefenderReadPaths before any client is built or any
            // request is sent, so a rejected path never reaches the network.
            if (!DefenderReadPaths.IsAllowedGraphPath(relativePath))
            {
                throw new ArgumentException($"'{relativePath}' is not an allowed Graph security read.", nameof(relativePath));
            }
            // GetAwaiter().GetResult() blocks the calling thread until the request finishes, and
            // it rethrows the task's own exception rather than wrapping it in an
            // AggregateException.
            return Read(nameof(GetGraphSecurityResource), o365Settings,
                client => client.GetGraphAsync(relativePath).GetAwaiter().GetResult());
        }

        /// <summary>
        /// Same pattern as the Graph security read, but the path is checked against the Endpoint
        /// allow list and sent through GetEndpointAsync.
        /// </summary>
        public DefenderApiResponse GetDefenderEndpointResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            if (!DefenderReadPaths.IsAllowedEndpointPath(relativePath))
            {
                throw new ArgumentException($"'{relativePath}' is not an allowed Defender for Endpoint read.", nameof(relativePath));
            }
            return Read(nameof(GetDefenderEndpointResource), o365Settings,
                client => client.GetEndpointAsync(relativePath).GetAwaiter().GetResult());
        }

        /// <summary>
        /// Shared body for both Defender reads. It checks the tenant, builds a
        /// DefenderSecurityReadClient with the tenant-level credentials and runs the supplied call
        /// on it.
        /// </summary>
        private DefenderApiResponse Read(string operation, OrganizationO365Settings o365Settings, Func<DefenderSecurityReadClient, DefenderApiResponse> call)
        {
            // A null settings object and a missing TenantId both end here. This check sits outside
            // the try, so this exception is not logged under the operation name.
            if (o365Settings?.TenantId == null)
            {
                throw new InvalidOperationException("The organization has no Microsoft 365 tenant.");
            }
            try
            {
                // GetClientParameters supplies the tenant ID string that the Defender client is
                // built with.
                GetClientParameters(o365Settings, out var tenantId);
                var client = new DefenderSecurityReadClient(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                return call(client);
            }
            catch (Exception ex)
            {
                // The error is logged under the public method's name passed in as operation, then
                // rethrown with its stack trace intact.
                Log.WriteError(operation, ex);
                throw;
            }
        }

        // Local app client for service-orchestration calls.
        private GraphRestApiClientApplications CreateLocalTalleRexAppClient(string tenantId)
        {
            // Uses the tenant-level application credentials, not the partner-level
            // TalleRexApplicationClientId, and creates a new client on every call.
            return new GraphRestApiClientApplications(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        #endregion
    }
}
