/*
 * Forwards each certificate operation to an HTTP endpoint through the inherited Post helper, with
 * routes built as "Documentation/DocCertificates/" plus the method name taken with nameof. Each
 * operation has two overloads, the second adding a cancellation token and timeout passed through
 * unchanged. Single arguments such as an id, filter, model or byte array are posted as the bare
 * body, while operations with several arguments wrap them in an anonymous object named after the
 * parameters. Results are typed by the generic argument given to Post, from paged tables to raw
 * byte arrays. No state is kept and calls can come in any order.
 */
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    /// <summary>
    /// Implements the interface it hands to ProxyBase, so it can replace IDocCertificatesController
    /// for callers; route names follow method names, so renames must match on both sides.
    /// </summary>
    public class DocCertificatesProxy : ProxyBase<IDocCertificatesController>, IDocCertificatesController
    {
        /// <summary>
        /// Forwards both dependencies to the base class without storing anything here.
        /// </summary>
        public DocCertificatesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The filter object is posted as the whole body and the paged row table comes back as the
        /// result type.
        /// </summary>
        public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(DocCertificateTablePagedFilter filter)
            => await Post<TablePagedDataUi<DocCertificateRow>>($"Documentation/DocCertificates/{nameof(GetCertificates)}", filter);


        public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(DocCertificateTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TablePagedDataUi<DocCertificateRow>>($"Documentation/DocCertificates/{nameof(GetCertificates)}", filter, cancellationToken, timeout);


        /// <summary>
        /// Posts the id as a bare value rather than inside an object; Disable and Enable below use
        /// the same shape and differ only in the route segment.
        /// </summary>
        public async Task Delete(int id)
            => await Post($"Documentation/DocCertificates/{nameof(Delete)}", id);


        public async Task Delete(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocCertificates/{nameof(Delete)}", id, cancellationToken, timeout);


        public async Task Disable(int id)
            => await Post($"Documentation/DocCertificates/{nameof(Disable)}", id);


        public async Task Disable(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocCertificates/{nameof(Disable)}", id, cancellationToken, timeout);


        /// <summary>
        /// Same bare-id payload as Disable; which state change happens is chosen only by the route
        /// name.
        /// </summary>
        public async Task Enable(int id)
            => await Post($"Documentation/DocCertificates/{nameof(Enable)}", id);


        public async Task Enable(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocCertificates/{nameof(Enable)}", id, cancellationToken, timeout);


        /// <summary>
        /// Update and Create send the same edition model type and differ only in the route segment
        /// the method name produces.
        /// </summary>
        public async Task Update(DocCertificateEditionModel model)
            => await Post($"Documentation/DocCertificates/{nameof(Update)}", model);


        public async Task Update(DocCertificateEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocCertificates/{nameof(Update)}", model, cancellationToken, timeout);


        public async Task Create(DocCertificateEditionModel model)
            => await Post($"Documentation/DocCertificates/{nameof(Create)}", model);


        public async Task Create(DocCertificateEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocCertificates/{nameof(Create)}", model, cancellationToken, timeout);


        /// <summary>
        /// Returns the edition model type that Create and Update accept, so a fetched model can be
        /// edited and posted back.
        /// </summary>
        public async Task<DocCertificateEditionModel> Get(int id)
            => await Post<DocCertificateEditionModel>($"Documentation/DocCertificates/{nameof(Get)}", id);


        public async Task<DocCertificateEditionModel> Get(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DocCertificateEditionModel>($"Documentation/DocCertificates/{nameof(Get)}", id, cancellationToken, timeout);


        /// <summary>
        /// Id and request type go together in one object; the password value comes back as a
        /// string.
        /// </summary>
        public async Task<string> GetPasswordValue(int id, PasswordRequestTypeUi passwordRequestType)
            => await Post<string>($"Documentation/DocCertificates/{nameof(GetPasswordValue)}", new { id, passwordRequestType });


        public async Task<string> GetPasswordValue(int id, PasswordRequestTypeUi passwordRequestType, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string>($"Documentation/DocCertificates/{nameof(GetPasswordValue)}", new { id, passwordRequestType }, cancellationToken, timeout);


        /// <summary>
        /// The certificate content comes back as a byte array read straight from the Post result.
        /// </summary>
        public async Task<byte[]> GetCertificateValue(int id)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(GetCertificateValue)}", id);


        public async Task<byte[]> GetCertificateValue(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(GetCertificateValue)}", id, cancellationToken, timeout);


        /// <summary>
        /// Unlike GetCertificates, the filter is nested under a "filter" property next to "id", so
        /// the body has two top-level properties.
        /// </summary>
        public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter)
            => await Post<TablePagedDataUi<DocLog>>($"Documentation/DocCertificates/{nameof(GetLogs)}", new { id, filter });


        public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TablePagedDataUi<DocLog>>($"Documentation/DocCertificates/{nameof(GetLogs)}", new { id, filter }, cancellationToken, timeout);


        /// <summary>
        /// History entries for one id come back as an array rather than a paged table.
        /// </summary>
        public async Task<DocCertificateHistory[]> GetHistory(int id)
            => await Post<DocCertificateHistory[]>($"Documentation/DocCertificates/{nameof(GetHistory)}", id);


        public async Task<DocCertificateHistory[]> GetHistory(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DocCertificateHistory[]>($"Documentation/DocCertificates/{nameof(GetHistory)}", id, cancellationToken, timeout);


        /// <summary>
        /// The version is sent as a string together with the id, and the stored content for that
        /// version returns as bytes.
        /// </summary>
        public async Task<byte[]> GetValueByVersion(int id, string version)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(GetValueByVersion)}", new { id, version });


        public async Task<byte[]> GetValueByVersion(int id, string version, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(GetValueByVersion)}", new { id, version }, cancellationToken, timeout);


        /// <summary>
        /// Posts the user id as a bare value, not the certificate id used by most other operations
        /// here.
        /// </summary>
        public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
            => await Post<AvailabilityStatus>($"Documentation/DocCertificates/{nameof(GetAvailabilityStatus)}", userId);


        public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<AvailabilityStatus>($"Documentation/DocCertificates/{nameof(GetAvailabilityStatus)}", userId, cancellationToken, timeout);


        /// <summary>
        /// The certificate bytes themselves form the body, and the serial number is returned as
        /// text.
        /// </summary>
        public async Task<string> GetCertificateSerialNumber(byte[] cert)
            => await Post<string>($"Documentation/DocCertificates/{nameof(GetCertificateSerialNumber)}", cert);


        public async Task<string> GetCertificateSerialNumber(byte[] cert, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string>($"Documentation/DocCertificates/{nameof(GetCertificateSerialNumber)}", cert, cancellationToken, timeout);


        /// <summary>
        /// All three format flags travel in one object with the id array, and a single byte array
        /// returns whatever mix of flags is set.
        /// </summary>
        public async Task<byte[]> ExportCertificates(int[] ids, bool exportToCrt, bool exportToKey, bool exportToPem)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(ExportCertificates)}", new { ids, exportToCrt, exportToKey, exportToPem });


        public async Task<byte[]> ExportCertificates(int[] ids, bool exportToCrt, bool exportToKey, bool exportToPem, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>($"Documentation/DocCertificates/{nameof(ExportCertificates)}", new { ids, exportToCrt, exportToKey, exportToPem }, cancellationToken, timeout);


        /// <summary>
        /// The whole id array is posted as the body and one boolean answers for the entire set.
        /// </summary>
        public async Task<bool> CheckCertificatesAccess(int[] ids)
            => await Post<bool>($"Documentation/DocCertificates/{nameof(CheckCertificatesAccess)}", ids);


        public async Task<bool> CheckCertificatesAccess(int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>($"Documentation/DocCertificates/{nameof(CheckCertificatesAccess)}", ids, cancellationToken, timeout);
    }

}
