/*
 * Exposes certificate operations as awaitable methods: paged listing, add, update, enable, disable
 * and delete, history and logs, stored value and password retrieval, export and access checks.
 * Each method forwards to one esCertificatesController built in the constructor. Every method
 * except the active-count query runs the controller call inside Task.Run, so the work happens on a
 * thread-pool thread while the caller awaits it, and any exception thrown there resurfaces at the
 * await. The controller is the only state the class holds, so calls need no particular order.
 */
using System.Collections.ObjectModel;
using TalleRex.EnterpriseServer.Base.Authorization;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Documentation.Certificate;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esCertificates
    {
        /// <summary>
        /// This is the class's only state. It is created once per instance and shared by every
        /// method, so all calls go through the same three injected controllers.
        /// </summary>
        private readonly esCertificatesController _base;

        public esCertificates(
            ICertificatesController certificatesController,
            ICertificatesLogController certificatesLogController,
            ICertificateExportController certificateExportController)
        {
            // The three dependencies are handed straight to the controller in the order its
            // constructor takes them, and this class never uses them directly.
            _base = new esCertificatesController(
                certificatesController,
                certificatesLogController,
                certificateExportController);
        }

        /// <summary>
        /// Gets Certificates collections
        /// </summary>
        /// <seealso cref="CertificatesPaged"/>
        public async Task<CertificatesPaged> GetCertificatesPagedAsync(
            int userId, string filterColumn, string filterValue, string sortColumn,
            int startRow, int maximumRows, TaggedItem[] tags,
            bool showDeleted, bool fillUserAccess = false)
        {
            // Task.Run moves the paged query off the caller's thread. All arguments are forwarded
            // unchanged, including fillUserAccess, which defaults to false.
            return await Task.Run(() =>
            {
                return _base.GetCertificatesPaged(userId, filterColumn, filterValue, sortColumn,
                    startRow, maximumRows, tags,
                    showDeleted, fillUserAccess);
            });
        }

        /// <summary>
        /// Gets Active Certificates Collection for User
        /// </summary>
        /// <seealso cref="Certificate"/>
        public async Task<int> GetActiveCertificatesCountByUserIdAsync(int userId)
        {
            // Unlike the other members, this awaits the controller's result directly without
            // Task.Run, so the query is not forced onto a thread-pool thread.
            return await _base.GetActiveCertificatesCountByUserId(userId);
        }
        /// <summary>
        /// Adds a Certificate.
        /// </summary>
        public async Task<int> AddCertificateAsync(
            string description, bool isPrivate, int userId,
            TagItemModel[] tagTypes,
            LinkedItemType linkedItemType,
            DateTime createdDate, DateTime updatedDate,
            int createdBy, int updatedBy,
            byte[] cert,
            string password)
        {
            return await Task.Run(() =>
            {
                return _base.AddCertificate(
                    description, isPrivate, userId,
                    tagTypes,
                    linkedItemType,
                    createdDate, updatedDate,
                    createdBy, updatedBy,
                    cert,
                    password);
            });
        }

        /// <summary>
        /// Deletes a Certificate record
        /// </summary>
        public async Task DeleteCertificateAsync(int id)
        {
            // Returning Task.CompletedTask makes the lambda a Func<Task>, so Task.Run unwraps it
            // and the outer task finishes once DeleteCertificate returns. Enable, disable and both
            // update methods use the same pattern.
            await Task.Run(() => { _base.DeleteCertificate(id); return Task.CompletedTask; });
        }

        /// <summary>
        /// Disables a Certificate record
        /// </summary>
        public async Task DisableCertificateAsync(int id)
        {
            await Task.Run(() => { _base.DisableCertificate(id); return Task.CompletedTask; });
        }

        /// <summary>
        /// Enables a Certificate record
        /// </summary>
        public async Task EnableCertificateAsync(int id)
        {
            await Task.Run(() => { _base.EnableCertificate(id); return Task.CompletedTask; });
        }

        /// <summary>
        /// Gets a Certificate
        /// </summary>
        /// <seealso cref="Certificate"/>
        public async Task<Certificate> GetCertificateByIdAsync(int id)
        {
            return await Task.Run(() => _base.GetCertificateById(id));
        }

        /// <summary>
        /// Gets the history of a Certificate
        /// </summary>
        /// <seealso cref="Certificate"/>
        public async Task<CertificateHistory[]> GetCertificatesHistoryAsync(int id)
        {
            return await Task.Run(() => _base.GetCertificatesHistory(id));
        }

        /// <summary>
        /// Updates an existing Certificate record
        /// </summary>
        public async Task UpdateCertificateAsync(
            int certificateId, string description, bool isPrivate, int userId,
            DateTime createdDate, DateTime updatedDate,
            int updatedBy,
            byte[] cert,
            string password)
        {
            // This overload takes owner, creation and update metadata but no tags. The variant
            // below takes selectedTags instead of userId and the two dates.
            await Task.Run(() =>
            {
                _base.UpdateCertificate(certificateId, description, isPrivate, userId,
                    createdDate, updatedDate,
                    updatedBy,
                    cert,
                    password);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Updates an existing Certificate
        /// </summary>
        public async Task UpdateCertificateWithTagsAsync(int certificateId, string description, bool isPrivate,
            TagItemModel[] selectedTags, int updatedBy,
            byte[] cert, string password)
        {
            await Task.Run(() =>
            {
                _base.UpdateCertificateWithTags(certificateId, description, isPrivate, selectedTags, updatedBy,
                    cert, password);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Gets Certificates log collections
        /// </summary>
        /// <seealso cref="CertificatesLogPaged"/>
        public async Task<CertificatesLogPaged> GetCertificatesLogPagedAsync(
            int certificateId, string filterColumn, string filterValue, string sortColumn,
            int startRow, int maximumRows)
        {
            // The paging and filter arguments apply to the log rows of the single certificate
            // chosen by certificateId, not to a user's certificates.
            return await Task.Run(() =>
                _base.GetCertificatesLogPaged(certificateId, filterColumn, filterValue, sortColumn,
                    startRow, maximumRows));
        }
        /// <summary>
        /// Gets Certificates record
        /// </summary>
        /// <seealso cref="Task{TResult}"/>
        public async Task<byte[]> GetCertificateValueByIdAsync(int id)
        {
            return await Task.Run((() => _base.GetCertificateValueById(id)));
        }

        /// <summary>
        /// Gets Passwords record
        /// </summary>
        /// <seealso cref="Task{TResult}" />
        public async Task<string> GetPasswordValueByIdAsync(int id, PasswordRequestType passwordRequestType)
        {
            // passwordRequestType selects which kind of password value is wanted and is passed
            // through unchanged, and the string is returned exactly as the controller produces it.
            return await Task.Run((() => _base.GetPasswordValueById(id, passwordRequestType)));
        }

        /// <summary>
        /// Gets Certificates record for specific version
        /// </summary>
        /// <seealso cref="Task{TResult}"/>
        public async Task<byte[]> GetCertificateValueByIdVersionAsync(int id, string version)
        {
            // version is forwarded as a string with no parsing here, so the accepted format is
            // whatever GetCertificateValueByIdVersion accepts.
            return await Task.Run((() => _base.GetCertificateValueByIdVersion(id, version)));
        }
        public async Task SetRequiresAuthorizationAsync(int[] ids, bool required)
        {
            // ids.ToList() runs inside the lambda, so a null array throws there, and the
            // ArgumentNullException surfaces when this task is awaited rather than at the call.
            await Task.Run((() => _base.SetRequiresAuthorization(ids.ToList(), required)));
        }
        public async Task<byte[]> ExportCertificatesAsync(int[] ids, CertificatesExportTypes[] types)
        {
            // Both the id array and the export type array are passed through as given, and the
            // returned bytes are the controller's export output.
            return await Task.Run((() => _base.ExportCertificates(ids, types)));
        }
        public async Task<bool> CheckCertificatesAccessAsync(int[] ids)
        {
            // A single boolean comes back for the whole set of ids, so the result does not say
            // which id failed the check.
            return await Task.Run((() => _base.CheckCertificatesAccess(ids)));
        }
    }
}
