namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's UserActionsController, called by the client through its proxy.
    /// </summary>
    public interface IUserActionsController
    {
        Task<ActionsListResult> GetActionsList(ActionsListOptions options);

        Task<List<ListItem>> GetO365LicensesForAssign(int orgItemId);

        Task<MessageEventArgs> DoAction(DoActionOptions options);

        Task<DisableUserDialogModelUi> GetDisableUserDialogModel(int orgItemId);

        Task<UserRoleBulkActionResultUi> DoUserRoleBulkAction(DoActionOptions options);
    }
}
