namespace ConnectWiseProxy.GeneratedProxy
{
    // The operations of the generated ConnectwiseManagePublicEndpointsClient (one pair per operation:
    // without and with a CancellationToken), as its ConnectwiseManagePublicEndpointsClient.*.cs partials declare them.
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public partial interface IConnectwiseManagePublicEndpointsClient
    {
        System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresByParentIdConversionsCountAsync(int parentId, string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresCountAsync(string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<WarehouseBin>> GetProcurementWarehouseBinsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<WarehouseBin>> GetProcurementWarehouseBinsAsync(string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<WarehouseBin> PostProcurementWarehouseBinsAsync(string clientId, WarehouseBin body);

        System.Threading.Tasks.Task<WarehouseBin> PostProcurementWarehouseBinsAsync(string clientId, WarehouseBin body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<WarehouseBin> GetProcurementWarehouseBinsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<WarehouseBin> GetProcurementWarehouseBinsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteProcurementWarehouseBinsByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteProcurementWarehouseBinsByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ProjectBoardTeam> PostProjectBoardsByParentIdTeamsAsync(int parentId, string clientId, ProjectBoardTeam body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ProjectBoardTeam> GetProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ProjectBoardTeam> GetProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task DeleteProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ProjectBoardTeam> PutProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, ProjectBoardTeam body);

        System.Threading.Tasks.Task<ProjectBoardTeam> PutProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, ProjectBoardTeam body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ProjectBoardTeam> PatchProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<ProjectBoardTeam> PatchProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ProjectBoardTeamInfo> GetProjectBoardsByParentIdTeamsByIdInfoAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ProjectBoardTeamInfo> GetProjectBoardsByParentIdTeamsByIdInfoAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetProjectBoardsByParentIdTeamsByIdInfoCountAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetProjectPhaseStatusesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetProjectPhaseStatusesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetProjectPhaseStatusesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PhaseStatusInfo>> GetProjectPhaseStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PhaseStatusInfo>> GetProjectPhaseStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Project>> GetProjectProjectsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Project>> GetProjectProjectsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Project> PostProjectProjectsAsync(string clientId, Project body);

        System.Threading.Tasks.Task<Project> PostProjectProjectsAsync(string clientId, Project body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Project> GetProjectProjectsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ProjectStatusInfo>> GetProjectStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetProjectStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetProjectStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<StatusIndicator>> GetProjectStatusIndicatorsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<StatusIndicator>> GetProjectStatusIndicatorsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<StatusIndicator> GetProjectStatusIndicatorsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<StatusIndicator> GetProjectStatusIndicatorsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetProjectStatusIndicatorsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetProjectStatusIndicatorsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task PostProjectTicketNoteByIdMarkAsAsync(int id, string clientId, ProjectTicketNote body);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ActivityType>> GetSalesActivitiesTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ActivityType> PostSalesActivitiesTypesAsync(string clientId, ActivityType body);

        System.Threading.Tasks.Task<ActivityType> PostSalesActivitiesTypesAsync(string clientId, ActivityType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ActivityType> GetSalesActivitiesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ActivityType> GetSalesActivitiesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteSalesActivitiesTypesByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteSalesActivitiesTypesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ActivityType> PutSalesActivitiesTypesByIdAsync(int id, string clientId, ActivityType body);

        System.Threading.Tasks.Task<ActivityType> PutSalesActivitiesTypesByIdAsync(int id, string clientId, ActivityType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ActivityType> PatchSalesActivitiesTypesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<ActivityType> PatchSalesActivitiesTypesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetSalesActivitiesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<SalesTeamMember> PatchSalesSalesTeamsByParentIdMembersByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesSalesTeamsByParentIdMembersCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSalesSalesTeamsByParentIdMembersCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesSalesTeamsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSalesSalesTeamsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsByParentIdHolidaysInfoCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsByParentIdHolidaysInfoCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesServicePriorityInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetScheduleHolidayListsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<HolidayListInfo>> GetScheduleHolidaylistsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<HolidayListInfo>> GetScheduleHolidaylistsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalCalendar>> GetSchedulePortalcalendarsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalCalendar>> GetSchedulePortalcalendarsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalCalendar> GetSchedulePortalcalendarsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<PortalCalendar> GetSchedulePortalcalendarsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalCalendar> PutSchedulePortalcalendarsByIdAsync(int id, string clientId, PortalCalendar body);

        System.Threading.Tasks.Task<PortalCalendar> PutSchedulePortalcalendarsByIdAsync(int id, string clientId, PortalCalendar body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalCalendar> PatchSchedulePortalcalendarsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<Count> GetServiceBoardsByParentIdTeamsInfoCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardType>> GetServiceBoardsByParentIdTypesAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardType>> GetServiceBoardsByParentIdTypesAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardType> PostServiceBoardsByParentIdTypesAsync(int parentId, string clientId, BoardType body);

        System.Threading.Tasks.Task<BoardType> PostServiceBoardsByParentIdTypesAsync(int parentId, string clientId, BoardType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardType> GetServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<BoardType> GetServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task DeleteServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardType> PutServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, BoardType body);

        System.Threading.Tasks.Task<BoardType> PutServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, BoardType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardType> PatchServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<BoardType> PatchServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceBoardsByParentIdTypesByIdUsagesAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceBoardsByParentIdTypesByIdUsagesAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceBoardsByParentIdTypesByIdUsagesListAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceBoardsByParentIdTypesByIdUsagesListAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetServiceBoardsByParentIdTypesCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetServiceBoardsByParentIdTypesCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardTypeSubTypeItemAssociation>> GetServiceBoardsByParentIdTypeSubTypeItemAssociationsAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardTypeSubTypeItemAssociation>> GetServiceBoardsByParentIdTypeSubTypeItemAssociationsAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardTypeSubTypeItemAssociation> GetServiceBoardsByParentIdTypeSubTypeItemAssociationsByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceEmailTemplatesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceEmailTemplatesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetServiceEmailTemplatesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetServiceEmailTemplatesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetServiceEmailTemplatesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Impact>> GetServiceImpactsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Impact>> GetServiceImpactsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Impact> GetServiceImpactsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Impact> GetServiceImpactsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Impact> PutServiceImpactsByIdAsync(int id, string clientId, Impact body);

        System.Threading.Tasks.Task DeleteCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ManagementReportNotification> PutCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, ManagementReportNotification body);

        System.Threading.Tasks.Task<ManagementReportNotification> PutCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, ManagementReportNotification body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ManagementReportNotification> PatchCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<ManagementReportNotification> PatchCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetCompanyManagementByParentIdManagementReportNotificationsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetCompanyManagementByParentIdManagementReportNotificationsCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetCompanyManagementCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetCompanyManagementCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ManagementBackup>> GetCompanyManagementBackupsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ManagementBackup>> GetCompanyManagementBackupsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ManagementBackup> PostCompanyManagementBackupsAsync(string clientId, ManagementBackup body);

        System.Threading.Tasks.Task<KnowledgeBaseCategory> PatchServiceKnowledgeBaseCategoriesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetServiceKnowledgeBaseCategoriesCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetServiceKnowledgeBaseCategoriesCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> GetServiceKnowledgebasesettingsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> GetServiceKnowledgebasesettingsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PostServiceKnowledgebasesettingsAsync(string clientId, KnowledgeBaseSettings body);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PostServiceKnowledgebasesettingsAsync(string clientId, KnowledgeBaseSettings body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> GetServiceKnowledgebasesettingsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> GetServiceKnowledgebasesettingsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PutServiceKnowledgebasesettingsByIdAsync(int id, string clientId, KnowledgeBaseSettings body);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PutServiceKnowledgebasesettingsByIdAsync(int id, string clientId, KnowledgeBaseSettings body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PatchServiceKnowledgebasesettingsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task DeleteServiceTemplatesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TemplateGeneratedCountsModel> PostServiceTemplatesByIdGenerateAsync(int id, string clientId, TemplateGenerate body);

        System.Threading.Tasks.Task<TemplateGeneratedCountsModel> PostServiceTemplatesByIdGenerateAsync(int id, string clientId, TemplateGenerate body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ServiceTemplateInfo> GetServiceTemplatesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ServiceTemplateInfo> GetServiceTemplatesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceTemplateTask>> GetServiceTemplatesByParentIdTasksAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceTemplateTask>> GetServiceTemplatesByParentIdTasksAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ServiceTemplateTask> PostServiceTemplatesByParentIdTasksAsync(int parentId, string clientId, ServiceTemplateTask body);

        System.Threading.Tasks.Task<ServiceTemplateTask> PostServiceTemplatesByParentIdTasksAsync(int parentId, string clientId, ServiceTemplateTask body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ServiceTemplateTask> GetServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ServiceTemplateTask> GetServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketChangeLog>> GetServiceTicketsChangelogsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteServiceTicketsChangelogsAsync(string clientId);

        System.Threading.Tasks.Task DeleteServiceTicketsChangelogsAsync(string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetServiceTicketsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetServiceTicketsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketInfo>> GetServiceTicketsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketInfo>> GetServiceTicketsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetServiceTicketsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetServiceTicketsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Ticket>> PostServiceTicketsSearchAsync(string clientId, FilterValues body);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Ticket>> PostServiceTicketsSearchAsync(string clientId, FilterValues body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketSync>> GetServiceTicketSyncsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<MenuEntry> GetSystemMenuentriesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteSystemMenuentriesByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteSystemMenuentriesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MenuEntry> PutSystemMenuentriesByIdAsync(int id, string clientId, MenuEntry body);

        System.Threading.Tasks.Task<MenuEntry> PutSystemMenuentriesByIdAsync(int id, string clientId, MenuEntry body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MenuEntry> PatchSystemMenuentriesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<MenuEntry> PatchSystemMenuentriesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task GetSystemMenuentriesByIdImageAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, string lastmodified, bool largeFlag);

        System.Threading.Tasks.Task GetSystemMenuentriesByIdImageAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, string lastmodified, bool largeFlag, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task PostSystemMenuentriesByIdImageAsync(int id, string clientId);

        System.Threading.Tasks.Task PostSystemMenuentriesByIdImageAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MenuEntryLocation>> GetSystemMenuEntriesByParentIdLocationsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<TimeExpense> PatchSystemMyCompanyTimeExpenseByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemMyCompanyTimeExpenseCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSystemMyCompanyTimeExpenseCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MyMember> GetSystemMyMembersAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<MyMember> GetSystemMyMembersAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MyMemberInfo> GetSystemMyMembersInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<MyMemberInfo> GetSystemMyMembersInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MySecurity>> GetSystemMySecurityAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MySecurity>> GetSystemMySecurityAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MySecurityCustomizeItem>> GetSystemMySecurityCustomizeItemsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ParsingType>> GetSystemParsingTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ParsingType> GetSystemParsingTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ParsingType> GetSystemParsingTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemParsingTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSystemParsingTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ParsingVariable>> GetSystemParsingVariablesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ParsingVariable>> GetSystemParsingVariablesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ParsingVariable> GetSystemParsingVariablesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ParsingVariable> GetSystemParsingVariablesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemParsingVariablesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Skill> PutSystemSkillsByIdAsync(int id, string clientId, Skill body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Skill> PatchSystemSkillsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<Skill> PatchSystemSkillsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<SkillInfo> GetSystemSkillsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<SkillInfo> GetSystemSkillsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemSkillsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetSystemSkillsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SkillInfo>> GetSystemSkillsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SkillInfo>> GetSystemSkillsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemSkillsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<TimeAccrualDetail> GetTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task DeleteTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TimeAccrualDetail> PutTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, TimeAccrualDetail body);

        System.Threading.Tasks.Task<TimeAccrualDetail> PutTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, TimeAccrualDetail body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TimeAccrualDetail> PatchTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<TimeAccrualDetail> PatchTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetTimeAccrualsByParentIdDetailsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetTimeAccrualsByParentIdDetailsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetTimeAccrualsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetTimeAccrualsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ActivityStopwatch>> GetTimeActivitystopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ChargeCodeExpenseType>> GetTimeInfoChargeCodeExpenseTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetTimeInfoChargeCodeExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetTimeInfoChargeCodeExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ScheduleStopwatch>> GetTimeSchedulestopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ScheduleStopwatch>> GetTimeSchedulestopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ScheduleStopwatch> PostTimeSchedulestopwatchesAsync(string clientId, ScheduleStopwatch body);

        System.Threading.Tasks.Task<ScheduleStopwatch> PostTimeSchedulestopwatchesAsync(string clientId, ScheduleStopwatch body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ScheduleStopwatch> GetTimeSchedulestopwatchesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ScheduleStopwatch> GetTimeSchedulestopwatchesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteTimeSchedulestopwatchesByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteTimeSchedulestopwatchesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MarketDescription>> GetCompanyMarketDescriptionsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescription> PostCompanyMarketDescriptionsAsync(string clientId, MarketDescription body);

        System.Threading.Tasks.Task<MarketDescription> PostCompanyMarketDescriptionsAsync(string clientId, MarketDescription body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescription> GetCompanyMarketDescriptionsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<MarketDescription> GetCompanyMarketDescriptionsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteCompanyMarketDescriptionsByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteCompanyMarketDescriptionsByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescription> PutCompanyMarketDescriptionsByIdAsync(int id, string clientId, MarketDescription body);

        System.Threading.Tasks.Task<MarketDescription> PutCompanyMarketDescriptionsByIdAsync(int id, string clientId, MarketDescription body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescription> PatchCompanyMarketDescriptionsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<MarketDescription> PatchCompanyMarketDescriptionsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescriptionInfo> GetCompanyMarketDescriptionsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetCompanyPortalConfigurationsByParentIdInvoiceSetupsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, System.Nullable<int> page, System.Nullable<int> pageSize, System.Nullable<int> pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalConfigurationOpportunitySetup>> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, System.Nullable<int> page, System.Nullable<int> pageSize, System.Nullable<int> pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalConfigurationOpportunitySetup>> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, System.Nullable<int> page, System.Nullable<int> pageSize, System.Nullable<int> pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, PortalConfigurationOpportunitySetup body);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, PortalConfigurationOpportunitySetup body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PatchCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PatchCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, System.Nullable<int> page, System.Nullable<int> pageSize, System.Nullable<int> pageId, string clientId);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, System.Nullable<int> page, System.Nullable<int> pageSize, System.Nullable<int> pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string clientId, PortalConfigurationOpportunitySetup body);

        System.Threading.Tasks.Task<ExpenseType> PatchExpenseTypesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ExpenseTypeInfo> GetExpenseTypesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<ExpenseTypeInfo> GetExpenseTypesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ExpenseTypeInfo>> GetExpenseTypesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ExpenseTypeInfo>> GetExpenseTypesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountingBatch>> GetFinanceAccountingBatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AccountingBatch>> GetFinanceAccountingBatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<GLExport> PostFinanceAccountingBatchesAsync(string clientId, CreateAccountingBatchRequest body);

        System.Threading.Tasks.Task<Adjustment> PatchFinanceAgreementsByParentIdAdjustmentsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdAdjustmentsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdAdjustmentsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardDefault>> GetFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardDefault>> GetFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardDefault> PostFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string clientId, BoardDefault body);

        System.Threading.Tasks.Task<BoardDefault> PostFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string clientId, BoardDefault body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardDefault> GetFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<BoardDefault> GetFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardDefault> PutFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, BoardDefault body);

        System.Threading.Tasks.Task<AgreementWorkRoleExclusion> PostFinanceAgreementsByParentIdWorkRoleExclusionsAsync(int parentId, string clientId, AgreementWorkRoleExclusion body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdWorkRoleExclusionsByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdWorkRoleExclusionsByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdWorkRoleExclusionsCountAsync(int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdWorkRoleExclusionsCountAsync(int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AgreementWorkRole>> GetFinanceAgreementsByParentIdWorkrolesAsync(int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AgreementWorkRole>> GetFinanceAgreementsByParentIdWorkrolesAsync(int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<AgreementWorkRole> PostFinanceAgreementsByParentIdWorkrolesAsync(int parentId, string clientId, AgreementWorkRole body);

        System.Threading.Tasks.Task<AgreementWorkRole> PostFinanceAgreementsByParentIdWorkrolesAsync(int parentId, string clientId, AgreementWorkRole body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<AgreementWorkRole> GetFinanceAgreementsByParentIdWorkrolesByIdAsync(int id, int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<AgreementWorkRole> GetFinanceAgreementsByParentIdWorkrolesByIdAsync(int id, int parentId, string @conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdWorkrolesByIdAsync(int id, int parentId, string clientId);

        System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingStatusInfo>> GetFinanceBillingStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingStatusInfo>> GetFinanceBillingStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingTerm>> GetFinanceBillingTermsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingTerm>> GetFinanceBillingTermsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BillingTerm> PostFinanceBillingTermsAsync(string clientId, BillingTerm body);

        System.Threading.Tasks.Task<BillingTerm> PostFinanceBillingTermsAsync(string clientId, BillingTerm body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BillingTerm> GetFinanceBillingTermsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<CompanyType> PostCompanyCompaniesTypesAsync(string clientId, CompanyType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CompanyType> GetCompanyCompaniesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<CompanyType> GetCompanyCompaniesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteCompanyCompaniesTypesByIdAsync(int id, string clientId);

        System.Threading.Tasks.Task DeleteCompanyCompaniesTypesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CompanyType> PutCompanyCompaniesTypesByIdAsync(int id, string clientId, CompanyType body);

        System.Threading.Tasks.Task<CompanyType> PutCompanyCompaniesTypesByIdAsync(int id, string clientId, CompanyType body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CompanyType> PatchCompanyCompaniesTypesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<CompanyType> PatchCompanyCompaniesTypesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetCompanyCompaniesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetCompanyCompaniesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetCompanyCompaniesTypesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task DeleteFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TaxableProductTypeLevel> PutFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, TaxableProductTypeLevel body);

        System.Threading.Tasks.Task<TaxableProductTypeLevel> PutFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, TaxableProductTypeLevel body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TaxableProductTypeLevel> PatchFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body);

        System.Threading.Tasks.Task<TaxableProductTypeLevel> PatchFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsCountAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<Count> GetFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsCountAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TaxableXRefLevel>> GetFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TaxableXRefLevel>> GetFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TaxableXRefLevel> PostFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string clientId, TaxableXRefLevel body);

        System.Threading.Tasks.Task<Count> GetProjectBoardsByParentIdTeamsByIdInfoCountAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Project> GetProjectProjectsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task PostProjectTicketNoteByIdMarkAsAsync(int id, string clientId, ProjectTicketNote body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetSalesActivitiesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSalesServicePriorityInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalCalendar> PatchSchedulePortalcalendarsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardTypeSubTypeItemAssociation> GetServiceBoardsByParentIdTypeSubTypeItemAssociationsByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Impact> PutServiceImpactsByIdAsync(int id, string clientId, Impact body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ManagementBackup> PostCompanyManagementBackupsAsync(string clientId, ManagementBackup body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<KnowledgeBaseSettings> PatchServiceKnowledgebasesettingsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketSync>> GetServiceTicketSyncsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MenuEntryLocation>> GetSystemMenuEntriesByParentIdLocationsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MySecurityCustomizeItem>> GetSystemMySecurityCustomizeItemsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemParsingVariablesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Count> GetSystemSkillsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ActivityStopwatch>> GetTimeActivitystopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<MarketDescriptionInfo> GetCompanyMarketDescriptionsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string clientId, PortalConfigurationOpportunitySetup body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<GLExport> PostFinanceAccountingBatchesAsync(string clientId, CreateAccountingBatchRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BoardDefault> PutFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, BoardDefault body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdWorkrolesByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<BillingTerm> GetFinanceBillingTermsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetCompanyCompaniesTypesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<TaxableXRefLevel> PostFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string clientId, TaxableXRefLevel body, System.Threading.CancellationToken cancellationToken);
    }
}
