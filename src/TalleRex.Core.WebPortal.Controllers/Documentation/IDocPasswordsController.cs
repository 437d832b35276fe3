namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's DocPasswordsController, called by the client through its proxy.
    /// </summary>
    public interface IDocPasswordsController
    {
        Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(DocPasswordTablePagedFilter filter);

        Task Delete(int id);

        Task Disable(int id);

        Task Enable(int id);

        Task<string> GetValue(int id, PasswordRequestTypeUi passwordRequestType);

        Task Update(DocPasswordEditionModel model);

        Task Create(DocPasswordEditionModel model, string note);

        Task<DocPasswordEditionModel> Get(int id);

        Task<string> GetMfaSecret(int id, PasswordRequestTypeUi passwordRequestType);

        Task<AuthOtpCodeUi> GetTotPassword(int id, PasswordRequestTypeUi passwordRequestType);

        Task<string> GetValueByVersion(int id, string version);

        Task<TablePagedDataUi<PasswordShareHistoryUi>> GetPasswordShareHistory(int passwordId, DataQueryOptionsUi dataQueryOptionsUi);

        Task<DocPasswordHistory[]> GetHistory(int id);

        Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter);

        Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int passwordId, TableSearchPagedFilter filter);

        Task LinkNotes(int userId, int passwordId, DocTag[] notes);

        Task UnlinkNote(int userId, int passwordId, int noteId);

        Task<AvailabilityStatus> GetAvailabilityStatus(int userId);

        Task<PasswordManagerButtonUi> GetPasswordManagementButton();

        Task<bool> IsSendPasswordsRequiresAuthorizationEnforced(int userId);

        Task<bool> IsBitLockerKeySaved(Guid deviceGuid, string driveLetter);
    }
}
