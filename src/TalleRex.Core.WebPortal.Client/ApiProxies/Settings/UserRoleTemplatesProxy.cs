/*
 * Implements IUserRoleTemplatesController on the client by turning each interface call into an
 * HTTP POST through the inherited ProxyBase helpers, so components can depend on the interface
 * alone. Every operation comes as a pair: a short overload, and one that also takes a nullable
 * CancellationToken and TimeSpan timeout and passes them on; both post the same route and the same
 * payload. Arguments travel as a bare int when only userId is needed, and otherwise as an
 * anonymous object whose property names come from the parameter names. Methods whose result may be
 * null use PostNullable, and the rest use Post.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Both constructor dependencies go straight to ProxyBase, and this class declares no fields, so it
/// keeps no state between calls.
/// </summary>
public class UserRoleTemplatesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IUserRoleTemplatesController>(httpClientFactory, navigationManager), IUserRoleTemplatesController
{
    public async Task<UserRoleTemplateUi[]> GetTemplates(int userId)
    {
        // userId is posted as a bare value rather than wrapped in an object, so this request body
        // has a different shape from the wrapped calls below.
        return await Post<UserRoleTemplateUi[]>("Settings/UserRoleTemplates/GetTemplates", userId);
    }

    public async Task<UserRoleTemplateUi[]> GetTemplates(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same route and payload as the short overload; the nullable token and timeout are
        // forwarded unchanged, so a null in either is left for Post to deal with.
        return await Post<UserRoleTemplateUi[]>("Settings/UserRoleTemplates/GetTemplates", userId, cancellationToken, timeout);
    }

    public async Task<UserRoleTemplateUi?> GetTemplate(int userId, int templateId)
    {
        // The anonymous object's properties take the parameter names userId and templateId, so
        // renaming a parameter also renames the posted field.
        return await PostNullable<UserRoleTemplateUi>("Settings/UserRoleTemplates/GetTemplate", new { userId, templateId });
    }

    public async Task<UserRoleTemplateUi?> GetTemplate(int userId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<UserRoleTemplateUi>("Settings/UserRoleTemplates/GetTemplate", new { userId, templateId }, cancellationToken, timeout);
    }

    public async Task<int> AddOrUpdateTemplate(int userId, UserRoleDefinitionUi template)
    {
        // The payload nests the whole UserRoleDefinitionUi under a template property next to
        // userId, and the int in the reply is returned to the caller as it is.
        return await Post<int>("Settings/UserRoleTemplates/AddOrUpdateTemplate", new { userId, template });
    }

    public async Task<int> AddOrUpdateTemplate(int userId, UserRoleDefinitionUi template, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Settings/UserRoleTemplates/AddOrUpdateTemplate", new { userId, template }, cancellationToken, timeout);
    }

    public async Task RemoveTemplate(int userId, int templateId)
    {
        // The non-generic Post is used because no value is read back from this call.
        await Post("Settings/UserRoleTemplates/RemoveTemplate", new { userId, templateId });
    }

    public async Task RemoveTemplate(int userId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/UserRoleTemplates/RemoveTemplate", new { userId, templateId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Both flags default to false, so ApplyTemplate(u, t, levels, items) sends allOrganizations =
    /// false and overwriteLocalChanges = false; the flags are included in the payload on every
    /// call, and the two arrays are posted as given.
    /// </summary>
    public async Task<UserRoleTemplateApplyResultUi> ApplyTemplate(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations = false,
        bool overwriteLocalChanges = false)
    {
        return await Post<UserRoleTemplateApplyResultUi>(
            "Settings/UserRoleTemplates/ApplyTemplate",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges });
    }

    /// <summary>
    /// This overload has no defaults, so a caller who supplies a token or a timeout must also give
    /// both flags explicitly; apart from that, the payload matches the short form.
    /// </summary>
    public async Task<UserRoleTemplateApplyResultUi> ApplyTemplate(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations,
        bool overwriteLocalChanges,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<UserRoleTemplateApplyResultUi>(
            "Settings/UserRoleTemplates/ApplyTemplate",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges },
            cancellationToken,
            timeout);
    }

    public async Task<UserRoleTemplatePushStatusUi> StartTemplatePush(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations = false,
        bool overwriteLocalChanges = false,
        bool preview = false)
    {
        // Sends the ApplyTemplate fields plus preview, which also defaults to false, but the reply
        // is read as UserRoleTemplatePushStatusUi instead of an apply result.
        return await Post<UserRoleTemplatePushStatusUi>(
            "Settings/UserRoleTemplates/StartTemplatePush",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges, preview });
    }

    public async Task<UserRoleTemplatePushStatusUi> StartTemplatePush(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations,
        bool overwriteLocalChanges,
        bool preview,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<UserRoleTemplatePushStatusUi>(
            "Settings/UserRoleTemplates/StartTemplatePush",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges, preview },
            cancellationToken,
            timeout);
    }

    public async Task<UserRoleTemplatePushStatusUi?> GetTemplatePushStatus(int userId, string pushId)
    {
        // pushId is a string, unlike the int ids used elsewhere, and the status may come back
        // null, so callers must handle a missing result.
        return await PostNullable<UserRoleTemplatePushStatusUi>(
            "Settings/UserRoleTemplates/GetTemplatePushStatus",
            new { userId, pushId });
    }

    public async Task<UserRoleTemplatePushStatusUi?> GetTemplatePushStatus(int userId, string pushId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<UserRoleTemplatePushStatusUi>(
            "Settings/UserRoleTemplates/GetTemplatePushStatus",
            new { userId, pushId },
            cancellationToken,
            timeout);
    }

    public async Task<UserRoleTemplateApplyResultUi> PreviewTemplatePush(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations = false)
    {
        // Posts the ApplyTemplate fields without overwriteLocalChanges and expects the same
        // UserRoleTemplateApplyResultUi shape that ApplyTemplate returns.
        return await Post<UserRoleTemplateApplyResultUi>(
            "Settings/UserRoleTemplates/PreviewTemplatePush",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations });
    }

    public async Task<UserRoleTemplateApplyResultUi> PreviewTemplatePush(
        int userId,
        int templateId,
        int[] serviceLevelIds,
        int[] orgItemIds,
        bool allOrganizations,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<UserRoleTemplateApplyResultUi>(
            "Settings/UserRoleTemplates/PreviewTemplatePush",
            new { userId, templateId, serviceLevelIds, orgItemIds, allOrganizations },
            cancellationToken,
            timeout);
    }

    public async Task<UserRoleTemplateOrganizationUi[]> GetTemplateOrganizations(int userId, int templateId)
    {
        return await Post<UserRoleTemplateOrganizationUi[]>("Settings/UserRoleTemplates/GetTemplateOrganizations", new { userId, templateId });
    }

    public async Task<UserRoleTemplateOrganizationUi[]> GetTemplateOrganizations(int userId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserRoleTemplateOrganizationUi[]>("Settings/UserRoleTemplates/GetTemplateOrganizations", new { userId, templateId }, cancellationToken, timeout);
    }

    public async Task<UserRoleTemplateTargetOrganizationUi[]> GetTargetOrganizations(int userId)
    {
        // Like GetTemplates, this sends userId as a bare value, not inside an object.
        return await Post<UserRoleTemplateTargetOrganizationUi[]>("Settings/UserRoleTemplates/GetTargetOrganizations", userId);
    }

    public async Task<UserRoleTemplateTargetOrganizationUi[]> GetTargetOrganizations(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserRoleTemplateTargetOrganizationUi[]>("Settings/UserRoleTemplates/GetTargetOrganizations", userId, cancellationToken, timeout);
    }
}
