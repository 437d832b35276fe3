/*
 * Forwards every IDocNotesController call from the client to the server as a POST to a route under
 * Documentation/DocNotes, through the Post helpers inherited from ProxyBase. Each operation has
 * two overloads: the short one passes null for both the cancellation token and the timeout, and
 * the long one hands the caller's values through. Reads and writes alike go out as POST requests.
 * A single argument is sent as the body itself, while several arguments are bundled into one
 * anonymous object.
 */
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using Microsoft.AspNetCore.Components;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
	/// <summary>
	/// Implements the same interface it is generic over, so it can be used wherever an
	/// IDocNotesController is expected, and each interface member needs a matching implementation
	/// here.
	/// </summary>
	public class DocNotesProxy : ProxyBase<IDocNotesController>, IDocNotesController
	{
		/// <summary>
		/// Both services go straight to ProxyBase; the proxy keeps no state of its own.
		/// </summary>
		public DocNotesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
			: base(httpClientFactory, navigationManager) { }

		public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(DocNoteTablePagedFilter filter)
		{
			// The route string is the only link between this method and its endpoint, so changing
			// it changes which action receives the request.
			return await Post<TablePagedDataUi<DocNoteRow>>("Documentation/DocNotes/GetNotes", filter, null, null);
		}

		public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(DocNoteTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<DocNoteRow>>("Documentation/DocNotes/GetNotes", filter, cancellationToken, timeout);
		}

		public async Task Delete(int id)
		{
			await Post("Documentation/DocNotes/Delete", id, null, null);
		}

		public async Task Delete(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocNotes/Delete", id, cancellationToken, timeout);
		}

		public async Task Update(DocNoteEditionModel model)
		{
			await Post("Documentation/DocNotes/Update", model, null, null);
		}

		public async Task Update(DocNoteEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocNotes/Update", model, cancellationToken, timeout);
		}

		public async Task<int> Create(DocNoteEditionModel model)
		{
			// Uses the generic Post<int> so the method returns the int the endpoint responds with,
			// whereas Update uses the non-generic Post and returns nothing.
			return await Post<int>("Documentation/DocNotes/Create", model, null, null);
		}

		public async Task<int> Create(DocNoteEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<int>("Documentation/DocNotes/Create", model, cancellationToken, timeout);
		}

		public async Task<DocNoteEditionModel> Get(int id)
		{
			return await Post<DocNoteEditionModel>("Documentation/DocNotes/Get", id, null, null);
		}

		public async Task<DocNoteEditionModel> Get(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<DocNoteEditionModel>("Documentation/DocNotes/Get", id, cancellationToken, timeout);
		}

		public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter)
		{
			// The two arguments travel in one anonymous object whose property names come from the
			// parameter names, here id and filter, so renaming a parameter also renames its
			// property in the request body.
			return await Post<TablePagedDataUi<DocLog>>("Documentation/DocNotes/GetLogs", new { id, filter }, null, null);
		}

		public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<DocLog>>("Documentation/DocNotes/GetLogs", new { id, filter }, cancellationToken, timeout);
		}

		public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
		{
			return await Post<AvailabilityStatus>("Documentation/DocNotes/GetAvailabilityStatus", userId, null, null);
		}

		public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<AvailabilityStatus>("Documentation/DocNotes/GetAvailabilityStatus", userId, cancellationToken, timeout);
		}

		public async Task SetNotesLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionTypeUi actionType, string initialContent)
		{
			// All five arguments are packed into a single anonymous object, so the body carries
			// the properties orgItemId, accountId, noteId, actionType and initialContent.
			await Post("Documentation/DocNotes/SetNotesLogging", new { orgItemId, accountId, noteId, actionType, initialContent }, null, null);
		}

		public async Task SetNotesLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionTypeUi actionType, string initialContent, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocNotes/SetNotesLogging", new { orgItemId, accountId, noteId, actionType, initialContent }, cancellationToken, timeout);
		}
	}
}
