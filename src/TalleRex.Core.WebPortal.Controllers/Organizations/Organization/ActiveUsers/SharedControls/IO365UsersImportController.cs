namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's O365UsersImportController, called by the client through its proxy.
    /// </summary>
    public interface IO365UsersImportController
    {
        Task<ExchangeAccountUi[]> GetO365UsersForImport(int orgItemId);

        Task<Dictionary<string, string>> GetAlternateEmailsForAllUsers(int orgItemId);

        Task ClearAADUsersImportPending(int orgItemId);

        Task<int> RunImportAadUsersTask(int orgItemId, ExchangeAccountUi[] accounts, int locationId, int serviceLevelId, bool sendPasswordReset);
    }
}
