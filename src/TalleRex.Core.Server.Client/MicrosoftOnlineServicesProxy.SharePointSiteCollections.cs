/*
 * Wraps remote MicrosoftOnlineServices operations as client calls. They cover SharePoint Online
 * site collections and storage, tenant users and administrators, customer agreements, attestations
 * and files. Each call POSTs one payload to a relative endpoint path that EnviromentHelper.GetUri
 * resolves. Nearly every operation comes as a pair: a blocking method that runs
 * SendPostRequestAsync through AsyncHelpers.RunSync, and an Async method that awaits the same
 * request. Both check result.IsSuccess and throw result.GetException() on failure, so callers get
 * either result.Data or an exception, never a failed result object. The methods keep no fields of
 * their own; each call depends only on its arguments and the inherited EnviromentHelper and
 * SendPostRequestAsync.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// siteProps and settings are sent together as one anonymous object, whose member names
        /// come from the variable names, so renaming either parameter changes the member names the
        /// server receives.
        /// </summary>
        public void DeleteSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            // The non-generic SendPostRequestAsync is used because this endpoint gives back
            // nothing to read; only the outcome of the result matters, and RunSync gets that
            // outcome before the method returns.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSharePointOnlineSiteCollection"),
                    new { siteProps, settings}));
            
            // This check is the only way a failure reaches the caller; without it a failed delete
            // would return normally, since there is no return value to inspect.
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Same endpoint path and payload as DeleteSharePointOnlineSiteCollection, awaited instead
        /// of run through RunSync; keep both path strings identical when changing either.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteSharePointOnlineSiteCollectionAsync(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSharePointOnlineSiteCollection"),
                new { siteProps, settings});
            
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Follows the delete call's shape: siteProps and settings are posted together, nothing is
        /// returned, and failure shows up only as an exception.
        /// </summary>
        public void UpdateSharePointOnlineStorageQuotas(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSharePointOnlineStorageQuotas"),
                    new { siteProps, settings}));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited twin of UpdateSharePointOnlineStorageQuotas; its endpoint path and payload must
        /// stay in step with the blocking version.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateSharePointOnlineStorageQuotasAsync(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSharePointOnlineStorageQuotas"),
                new { siteProps, settings});
            
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Here settings is posted on its own, not wrapped, so the body is the settings object
        /// itself rather than an object with a settings member; wrapping it would change the
        /// request shape.
        /// </summary>
        public SharePointOnlineSiteDiskSpace[] GetSharePointOnlineSitesDiskSpaces(OrganizationO365Settings settings)
        {
            // The first type argument tells SendPostRequestAsync what to deserialize into
            // result.Data; the second, object, is the payload type.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<SharePointOnlineSiteDiskSpace[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOnlineSitesDiskSpaces"), settings));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            // Data is read only after the success check, so a failed call never hands back
            // whatever Data holds.
            return result.Data;
        }

        /// <summary>
        /// Awaited twin of GetSharePointOnlineSitesDiskSpaces with the same bare settings payload.
        /// </summary>
        public async System.Threading.Tasks.Task<SharePointOnlineSiteDiskSpace[]> GetSharePointOnlineSitesDiskSpacesAsync(OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<SharePointOnlineSiteDiskSpace[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOnlineSitesDiskSpaces"), settings);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// siteId and settings are wrapped together, unlike the settings-only calls, so the server
        /// sees two named members with siteId as a number.
        /// </summary>
        public SharePointOnlineSiteCollection GetSiteCollection(int siteId, OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<SharePointOnlineSiteCollection, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteCollection"), new { siteId, settings}));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Awaited version with the identical wrapped siteId and settings payload.
        /// </summary>
        public async System.Threading.Tasks.Task<SharePointOnlineSiteCollection> GetSiteCollectionAsync(int siteId, OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<SharePointOnlineSiteCollection, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteCollection"), new { siteId, settings});
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// siteUrl travels inside the wrapper as a Uri; the returned string is result.Data as
        /// received, and nothing here replaces a null or empty title.
        /// </summary>
        public string GetSiteOwnerTitle(Uri siteUrl, OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteOwnerTitle"), new { siteUrl, settings}));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<string> GetSiteOwnerTitleAsync(Uri siteUrl, OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSiteOwnerTitle"), new { siteUrl, settings});
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Returns the double from result.Data with no unit conversion or rounding here; the
        /// payload is settings alone.
        /// </summary>
        public double GetAvailableUsage(OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<double, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAvailableUsage"), settings));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<double> GetAvailableUsageAsync(OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<double, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAvailableUsage"), settings);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Uses the same settings-only pattern as GetAvailableUsage, but the two doubles come from
        /// separate requests. A caller comparing them, say a quota of 100 against 40 available, is
        /// reading two answers that need not reflect the same moment.
        /// </summary>
        public double GetTenantStorageQuota(OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<double, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantStorageQuota"), settings));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<double> GetTenantStorageQuotaAsync(OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<double, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantStorageQuota"), settings);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Posts settings alone and returns the SpoUser array from result.Data, with no filtering
        /// here.
        /// </summary>
        public SpoUser[] GetCompanyAdministrators(OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<SpoUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCompanyAdministrators"), settings));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<SpoUser[]> GetCompanyAdministratorsAsync(OrganizationO365Settings settings)
        {
            var result = await this.SendPostRequestAsync<SpoUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCompanyAdministrators"), settings);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// customerId is posted bare rather than wrapped, so the request body is just that string;
        /// the bool answer comes back in result.Data.
        /// </summary>
        public bool CheckCustomerAgreementsExistanse(string customerId)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckCustomerAgreementsExistanse"), customerId));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Awaited twin of CheckCustomerAgreementsExistanse with the same bare-string payload.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckCustomerAgreementsExistanseAsync(string customerId)
        {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckCustomerAgreementsExistanse"), customerId);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// All seven values, including the optional attestationId, are wrapped into one anonymous
        /// object. When attestationId is left at its default, that member still exists holding
        /// null; whether it is sent as null or omitted depends on the serializer.
        /// </summary>
        public void CreateCustomerAgreement(string customerId, string firstName, string lastName, string email, string phoneNumber, DateTime dateAgreedUtc, Guid? attestationId = null)
        {
            // dateAgreedUtc is passed as given; nothing here converts it to UTC, so the caller
            // must supply a UTC DateTime.
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateCustomerAgreement"), new { customerId, firstName, lastName, email, phoneNumber, dateAgreedUtc, attestationId})
            );
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited twin of CreateCustomerAgreement; both must keep identical parameter names,
        /// because those names become the payload member names.
        /// </summary>
        public async System.Threading.Tasks.Task CreateCustomerAgreementAsync(string customerId, string firstName, string lastName, string email, string phoneNumber, DateTime dateAgreedUtc, Guid? attestationId = null)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateCustomerAgreement"), new { customerId, firstName, lastName, email, phoneNumber, dateAgreedUtc, attestationId});
            
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Posts a bare customerId, as CheckCustomerAgreementsExistanse does, and returns the
        /// MSCloudAgreement array from the server.
        /// </summary>
        public MSCloudAgreement[] GetCustomerAgreements(string customerId)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<MSCloudAgreement[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerAgreements"), customerId));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<MSCloudAgreement[]> GetCustomerAgreementsAsync(string customerId)
        {
            var result = await this.SendPostRequestAsync<MSCloudAgreement[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCustomerAgreements"), customerId);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Wraps the seven contact and company values into one object and reads back a Guid. That
        /// Guid has the type taken by CreateCustomerAgreement's attestationId and by
        /// GetEnhancedAttestationStatus.
        /// </summary>
        public Guid CreateEnhancedAttestation(string country, string language, string companyName, string firstName, string lastName, string email, string phoneNumber)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<Guid, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnhancedAttestation"), new { country, language, companyName, firstName, lastName, email, phoneNumber})
            );
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<Guid> CreateEnhancedAttestationAsync(string country, string language, string companyName, string firstName, string lastName, string email, string phoneNumber)
        {
            var result = await this.SendPostRequestAsync<Guid, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnhancedAttestation"), new { country, language, companyName, firstName, lastName, email, phoneNumber});
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// attestationId is posted bare as a Guid value; the status comes back as a plain string
        /// and is not parsed into a fixed set of values here.
        /// </summary>
        public string GetEnhancedAttestationStatus(Guid attestationId)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnhancedAttestationStatus"), attestationId));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<string> GetEnhancedAttestationStatusAsync(Guid attestationId)
        {
            var result = await this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnhancedAttestationStatus"), attestationId);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// tenantId is posted bare and the string array from result.Data is returned as received.
        /// </summary>
        public string[] GetAllTenantUsers(string tenantId)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllTenantUsers"), tenantId));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<string[]> GetAllTenantUsersAsync(string tenantId)
        {
            var result = await this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllTenantUsers"), tenantId);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// The FileNameContainer is posted as the whole body, and the bool in result.Data is the
        /// server's answer.
        /// </summary>
        public bool FileExists(FileNameContainer filePath)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileExists"), filePath));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<bool> FileExistsAsync(FileNameContainer filePath)
        {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileExists"), filePath);
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Unlike FileExists, this wraps two strings under the names folderName and pattern; how
        /// pattern is matched is up to the server.
        /// </summary>
        public bool FilesExists(string folderName, string pattern)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FilesExists"), new { folderName, pattern}));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        public async System.Threading.Tasks.Task<bool> FilesExistsAsync(string folderName, string pattern)
        {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FilesExists"), new { folderName, pattern});
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Posts filePath bare through the non-generic overload; success means only that the
        /// request reported success, and no created path is returned.
        /// </summary>
        public void FileCreate(FileNameContainer filePath)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileCreate"), filePath));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Awaited twin of FileCreate with the same bare filePath payload.
        /// </summary>
        public async System.Threading.Tasks.Task FileCreateAsync(FileNameContainer filePath)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileCreate"), filePath);
            
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }

        /// <summary>
        /// Runs the FileDelete request through RunSync and, like the other void calls, signals
        /// failure only by throwing result.GetException().
        /// </summary>
        public void FileDelete(FileNameContainer filePath)
        {
            var result = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileDelete"), filePath));
            
            if (!result.IsSuccess)
            {

                throw result.GetException();
            }
        }
    }
}
