namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

    /// <summary>
    /// Actions of the WebPortal server's UserRoleTemplatesController, called by the client through its proxy.
    /// </summary>
    public interface IUserRoleTemplatesController
    {
        Task<UserRoleTemplateUi[]> GetTemplates(int userId);

        Task<UserRoleTemplateUi?> GetTemplate(int userId, int templateId);

        Task<int> AddOrUpdateTemplate(int userId, UserRoleDefinitionUi template);

        Task RemoveTemplate(int userId, int templateId);

        Task<UserRoleTemplateApplyResultUi> ApplyTemplate(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false);

        Task<UserRoleTemplatePushStatusUi> StartTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false, bool preview = false);

        Task<UserRoleTemplatePushStatusUi?> GetTemplatePushStatus(int userId, string pushId);

        Task<UserRoleTemplateApplyResultUi> PreviewTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false);

        Task<UserRoleTemplateOrganizationUi[]> GetTemplateOrganizations(int userId, int templateId);

        Task<UserRoleTemplateTargetOrganizationUi[]> GetTargetOrganizations(int userId);
    }
}
