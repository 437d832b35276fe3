/*
 * Forwards every IDocPasswordsController call to the server as a POST to a route under
 * Documentation/DocPasswords, through the Post helpers inherited from ProxyBase. The class holds
 * no state: each method builds one request body and returns what Post yields, typed by the generic
 * argument when the operation has a result. Every operation has two overloads. They differ only in
 * whether the caller supplies a cancellation token and timeout or null is passed for both. When a
 * call takes several arguments, such as an id with a request type or a version, they are combined
 * into a single anonymous object named after the parameters.
 */
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Users;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
	/// <summary>
	/// Implements the interface it wraps, so it can stand in wherever IDocPasswordsController is
	/// expected, and adding a member to that interface requires a matching implementation here.
	/// </summary>
	public class DocPasswordsProxy : ProxyBase<IDocPasswordsController>, IDocPasswordsController
	{
		/// <summary>
		/// Passes both services to ProxyBase unchanged.
		/// </summary>
		public DocPasswordsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
			: base(httpClientFactory, navigationManager) { }

		public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(DocPasswordTablePagedFilter filter)
		{
			// The filter object is the whole request body, not wrapped, unlike the methods that
			// take more than one argument.
			return await Post<TablePagedDataUi<DocPasswordRow>>("Documentation/DocPasswords/GetPasswords", filter, null, null);
		}

		public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(DocPasswordTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<DocPasswordRow>>("Documentation/DocPasswords/GetPasswords", filter, cancellationToken, timeout);
		}

		public async Task Delete(int id)
		{
			// Delete, Disable and Enable each send the bare id and await the non-generic Post, so
			// none returns a value; only the route tells them apart.
			await Post("Documentation/DocPasswords/Delete", id, null, null);
		}

		public async Task Delete(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/Delete", id, cancellationToken, timeout);
		}

		public async Task Disable(int id)
		{
			await Post("Documentation/DocPasswords/Disable", id, null, null);
		}

		public async Task Disable(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/Disable", id, cancellationToken, timeout);
		}

		public async Task Enable(int id)
		{
			await Post("Documentation/DocPasswords/Enable", id, null, null);
		}

		public async Task Enable(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/Enable", id, cancellationToken, timeout);
		}

		public async Task<string> GetValue(int id, PasswordRequestTypeUi passwordRequestType)
		{
			// The id and passwordRequestType are sent together as one anonymous object with those
			// two property names. GetMfaSecret and GetTotPassword build the same shape against
			// their own routes.
			return await Post<string>("Documentation/DocPasswords/GetValue", new { id, passwordRequestType }, null, null);
		}

		public async Task<string> GetValue(int id, PasswordRequestTypeUi passwordRequestType, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<string>("Documentation/DocPasswords/GetValue", new { id, passwordRequestType }, cancellationToken, timeout);
		}

		public async Task Update(DocPasswordEditionModel model)
		{
			await Post("Documentation/DocPasswords/Update", model, null, null);
		}

		public async Task Update(DocPasswordEditionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/Update", model, cancellationToken, timeout);
		}

		public async Task Create(DocPasswordEditionModel model, string note)
		{
			// Unlike Update, Create wraps the model together with the note string, so the model
			// arrives under a model property rather than as the body itself. Here it returns no
			// value, whereas the notes proxy's Create returns an int.
			await Post("Documentation/DocPasswords/Create", new { model, note }, null, null);
		}

		public async Task Create(DocPasswordEditionModel model, string note, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/Create", new { model, note }, cancellationToken, timeout);
		}

		public async Task<DocPasswordEditionModel> Get(int id)
		{
			return await Post<DocPasswordEditionModel>("Documentation/DocPasswords/Get", id, null, null);
		}

		public async Task<DocPasswordEditionModel> Get(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<DocPasswordEditionModel>("Documentation/DocPasswords/Get", id, cancellationToken, timeout);
		}

		public async Task<string> GetMfaSecret(int id, PasswordRequestTypeUi passwordRequestType)
		{
			return await Post<string>("Documentation/DocPasswords/GetMfaSecret", new { id, passwordRequestType }, null, null);
		}

		public async Task<string> GetMfaSecret(int id, PasswordRequestTypeUi passwordRequestType, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<string>("Documentation/DocPasswords/GetMfaSecret", new { id, passwordRequestType }, cancellationToken, timeout);
		}

		public async Task<AuthOtpCodeUi> GetTotPassword(int id, PasswordRequestTypeUi passwordRequestType)
		{
			// The request has the same shape as in GetValue, but the response is read as
			// AuthOtpCodeUi rather than a string.
			return await Post<AuthOtpCodeUi>("Documentation/DocPasswords/GetTotPassword", new { id, passwordRequestType }, null, null);
		}

		public async Task<AuthOtpCodeUi> GetTotPassword(int id, PasswordRequestTypeUi passwordRequestType, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<AuthOtpCodeUi>("Documentation/DocPasswords/GetTotPassword", new { id, passwordRequestType }, cancellationToken, timeout);
		}

		public async Task<string> GetValueByVersion(int id, string version)
		{
			// The version is forwarded as a string exactly as given, alongside id.
			return await Post<string>("Documentation/DocPasswords/GetValueByVersion", new { id, version }, null, null);
		}

		public async Task<string> GetValueByVersion(int id, string version, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<string>("Documentation/DocPasswords/GetValueByVersion", new { id, version }, cancellationToken, timeout);
		}

		public async Task<TablePagedDataUi<PasswordShareHistoryUi>> GetPasswordShareHistory(int passwordId, DataQueryOptionsUi dataQueryOptionsUi)
		{
			// The second argument is a DataQueryOptionsUi rather than the TableSearchPagedFilter
			// used by GetLogs and GetNotes, and it is wrapped with passwordId under its parameter
			// name.
			return await Post<TablePagedDataUi<PasswordShareHistoryUi>>("Documentation/DocPasswords/GetPasswordShareHistory", new { passwordId, dataQueryOptionsUi }, null, null);
		}

		public async Task<TablePagedDataUi<PasswordShareHistoryUi>> GetPasswordShareHistory(int passwordId, DataQueryOptionsUi dataQueryOptionsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<PasswordShareHistoryUi>>("Documentation/DocPasswords/GetPasswordShareHistory", new { passwordId, dataQueryOptionsUi }, cancellationToken, timeout);
		}

		public async Task<DocPasswordHistory[]> GetHistory(int id)
		{
			// Reads the response as an array of DocPasswordHistory rather than a paged table, so
			// this call carries no paging filter.
			return await Post<DocPasswordHistory[]>("Documentation/DocPasswords/GetHistory", id, null, null);
		}

		public async Task<DocPasswordHistory[]> GetHistory(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<DocPasswordHistory[]>("Documentation/DocPasswords/GetHistory", id, cancellationToken, timeout);
		}

		public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter)
		{
			return await Post<TablePagedDataUi<DocLog>>("Documentation/DocPasswords/GetLogs", new { id, filter }, null, null);
		}

		public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<DocLog>>("Documentation/DocPasswords/GetLogs", new { id, filter }, cancellationToken, timeout);
		}

		public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int passwordId, TableSearchPagedFilter filter)
		{
			// Posts to the passwords route, not the notes one, sending userId, passwordId and
			// filter together. The rows come back in the same DocNoteRow shape that the notes
			// proxy's GetNotes returns.
			return await Post<TablePagedDataUi<DocNoteRow>>("Documentation/DocPasswords/GetNotes", new { userId, passwordId, filter }, null, null);
		}

		public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int passwordId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<TablePagedDataUi<DocNoteRow>>("Documentation/DocPasswords/GetNotes", new { userId, passwordId, filter }, cancellationToken, timeout);
		}

		public async Task LinkNotes(int userId, int passwordId, DocTag[] notes)
		{
			// The whole notes array goes out inside the anonymous object, while UnlinkNote below
			// takes a single noteId instead of an array.
			await Post("Documentation/DocPasswords/LinkNotes", new { userId, passwordId, notes }, null, null);
		}

		public async Task LinkNotes(int userId, int passwordId, DocTag[] notes, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/LinkNotes", new { userId, passwordId, notes }, cancellationToken, timeout);
		}

		public async Task UnlinkNote(int userId, int passwordId, int noteId)
		{
			await Post("Documentation/DocPasswords/UnlinkNote", new { userId, passwordId, noteId }, null, null);
		}

		public async Task UnlinkNote(int userId, int passwordId, int noteId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Documentation/DocPasswords/UnlinkNote", new { userId, passwordId, noteId }, cancellationToken, timeout);
		}

		public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
		{
			// Same action name and argument as in the notes proxy, but under this controller's
			// route, with the bare userId as the body.
			return await Post<AvailabilityStatus>("Documentation/DocPasswords/GetAvailabilityStatus", userId, null, null);
		}

		public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<AvailabilityStatus>("Documentation/DocPasswords/GetAvailabilityStatus", userId, cancellationToken, timeout);
		}

		public async Task<PasswordManagerButtonUi> GetPasswordManagementButton()
		{
			// Posts an empty anonymous object rather than null, so Post receives an object even
			// though the method takes no arguments.
			return await Post<PasswordManagerButtonUi>("Documentation/DocPasswords/GetPasswordManagementButton", new { }, null, null);
		}

		public async Task<PasswordManagerButtonUi> GetPasswordManagementButton(CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<PasswordManagerButtonUi>("Documentation/DocPasswords/GetPasswordManagementButton", new { }, cancellationToken, timeout);
		}

		public async Task<bool> IsSendPasswordsRequiresAuthorizationEnforced(int userId)
		{
			// Reads the response as a bool, and like GetAvailabilityStatus it sends the bare
			// userId.
			return await Post<bool>("Documentation/DocPasswords/IsSendPasswordsRequiresAuthorizationEnforced", userId, null, null);
		}

		public async Task<bool> IsSendPasswordsRequiresAuthorizationEnforced(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<bool>("Documentation/DocPasswords/IsSendPasswordsRequiresAuthorizationEnforced", userId, cancellationToken, timeout);
		}

		public async Task<bool> IsBitLockerKeySaved(Guid deviceGuid, string driveLetter)
		{
			// The deviceGuid and driveLetter are bundled under those property names, and the
			// response is read as a bool.
			return await Post<bool>("Documentation/DocPasswords/IsBitLockerKeySaved", new { deviceGuid, driveLetter }, null, null);
		}

		public async Task<bool> IsBitLockerKeySaved(Guid deviceGuid, string driveLetter, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<bool>("Documentation/DocPasswords/IsBitLockerKeySaved", new { deviceGuid, driveLetter }, cancellationToken, timeout);
		}
	}
}
