namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    // The cancellable overloads of the operations whose token-less overload stands at the end of a
    // ConnectwiseManagePublicEndpointsClient.*.cs partial, sent the same way as the others: the
    // clientId header, the vendor Accept header, a JSON body, and ApiException for any status
    // the operation does not expect or a null result.
    public partial class ConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// GET project/boards/{parentId}/teams/{id}/info/count
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ConnectWiseProxy.GeneratedProxy.Count> GetProjectBoardsByParentIdTeamsByIdInfoCountAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<ConnectWiseProxy.GeneratedProxy.Count>("GET", "project/boards/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/teams/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + "/info/count" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET project/projects/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Project> GetProjectProjectsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<Project>("GET", "project/projects/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// POST project/ticketNote/{id}/markAs
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task PostProjectTicketNoteByIdMarkAsAsync(int id, string clientId, ProjectTicketNote body, System.Threading.CancellationToken cancellationToken)
        {
            await SendOperationAsync<object>("POST", "project/ticketNote/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + "/markAs", clientId, body, false, new[] { 200, 204 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET sales/activities/types/{id}/usages
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Usage>> GetSalesActivitiesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<Usage>>("GET", "sales/activities/types/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + "/usages" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET sales/servicePriority/info/count
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetSalesServicePriorityInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<Count>("GET", "sales/servicePriority/info/count" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PATCH schedule/portalcalendars/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<PortalCalendar> PatchSchedulePortalcalendarsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<PortalCalendar>("PATCH", "schedule/portalcalendars/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, body, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET service/boards/{parentId}/typeSubTypeItemAssociations/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<BoardTypeSubTypeItemAssociation> GetServiceBoardsByParentIdTypeSubTypeItemAssociationsByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<BoardTypeSubTypeItemAssociation>("GET", "service/boards/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/typeSubTypeItemAssociations/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PUT service/impacts/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Impact> PutServiceImpactsByIdAsync(int id, string clientId, Impact body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<Impact>("PUT", "service/impacts/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, body, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// POST company/managementBackups
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ManagementBackup> PostCompanyManagementBackupsAsync(string clientId, ManagementBackup body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<ManagementBackup>("POST", "company/managementBackups", clientId, body, true, new[] { 200, 201 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PATCH service/knowledgebasesettings/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<KnowledgeBaseSettings> PatchServiceKnowledgebasesettingsByIdAsync(int id, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<KnowledgeBaseSettings>("PATCH", "service/knowledgebasesettings/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, body, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// DELETE service/templates/{parentId}/tasks/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task DeleteServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            await SendOperationAsync<object>("DELETE", "service/templates/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/tasks/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, null, false, new[] { 200, 204 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET service/ticketSyncs
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketSync>> GetServiceTicketSyncsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<TicketSync>>("GET", "service/ticketSyncs" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET system/menuEntries/{parentId}/locations
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MenuEntryLocation>> GetSystemMenuEntriesByParentIdLocationsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<MenuEntryLocation>>("GET", "system/menuEntries/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/locations" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET system/mySecurity/customizeItems
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MySecurityCustomizeItem>> GetSystemMySecurityCustomizeItemsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<MySecurityCustomizeItem>>("GET", "system/mySecurity/customizeItems" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET system/parsingVariables/count
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ConnectWiseProxy.GeneratedProxy.Count> GetSystemParsingVariablesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<ConnectWiseProxy.GeneratedProxy.Count>("GET", "system/parsingVariables/count" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET system/skills/info/count
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetSystemSkillsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<Count>("GET", "system/skills/info/count" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET time/activitystopwatches
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ActivityStopwatch>> GetTimeActivitystopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<ActivityStopwatch>>("GET", "time/activitystopwatches" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET company/marketDescriptions/{id}/info
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<MarketDescriptionInfo> GetCompanyMarketDescriptionsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<MarketDescriptionInfo>("GET", "company/marketDescriptions/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + "/info" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PUT company/portalConfigurations/{parentId}/opportunitySetups/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string clientId, PortalConfigurationOpportunitySetup body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<PortalConfigurationOpportunitySetup>("PUT", "company/portalConfigurations/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/opportunitySetups/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, body, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// POST finance/accounting/batches
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<GLExport> PostFinanceAccountingBatchesAsync(string clientId, CreateAccountingBatchRequest body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<GLExport>("POST", "finance/accounting/batches", clientId, body, true, new[] { 200, 201 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PUT finance/agreements/{parentId}/boardDefaults/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<BoardDefault> PutFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, BoardDefault body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<BoardDefault>("PUT", "finance/agreements/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/boardDefaults/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, body, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// DELETE finance/agreements/{parentId}/workroles/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdWorkrolesByIdAsync(int id, int parentId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            await SendOperationAsync<object>("DELETE", "finance/agreements/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/workroles/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)), clientId, null, false, new[] { 200, 204 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET finance/billingTerms/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<BillingTerm> GetFinanceBillingTermsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<BillingTerm>("GET", "finance/billingTerms/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// GET company/companies/types/{id}/usages/list
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ConnectWiseProxy.GeneratedProxy.Usage>> GetCompanyCompaniesTypesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<System.Collections.Generic.ICollection<ConnectWiseProxy.GeneratedProxy.Usage>>("GET", "company/companies/types/" + global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)) + "/usages/list" + QueryString_(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId), clientId, null, true, new[] { 200 }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// POST finance/taxCodes/{grandparentId}/taxCodeXRefs/{parentId}/taxableXRefLevels
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<TaxableXRefLevel> PostFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string clientId, TaxableXRefLevel body, System.Threading.CancellationToken cancellationToken)
        {
            return await SendOperationAsync<TaxableXRefLevel>("POST", "finance/taxCodes/" + global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/taxCodeXRefs/" + global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)) + "/taxableXRefLevels", clientId, body, true, new[] { 200, 201 }, cancellationToken).ConfigureAwait(false);
        }

        private static string QueryString_(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId)
        {
            var query_ = new global::System.Text.StringBuilder();
            void Add_(string name_, string value_)
            {
                if (value_ != null)
                    query_.Append(query_.Length == 0 ? '?' : '&').Append(global::System.Uri.EscapeDataString(name_)).Append('=').Append(global::System.Uri.EscapeDataString(value_));
            }
            Add_("conditions", conditions);
            Add_("childConditions", childConditions);
            Add_("customFieldConditions", customFieldConditions);
            Add_("orderBy", orderBy);
            Add_("fields", fields);
            Add_("page", page?.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            Add_("pageSize", pageSize?.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            Add_("pageId", pageId?.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
            return query_.ToString();
        }

        private async global::System.Threading.Tasks.Task<T> SendOperationAsync<T>(string method, string url, string clientId, object body, bool hasResult, int[] successCodes, global::System.Threading.CancellationToken cancellationToken)
        {
            if (clientId == null)
                throw new global::System.ArgumentNullException("clientId");
            if (body == null && (method == "POST" || method == "PUT" || method == "PATCH") && hasResult)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            using (var request_ = new global::System.Net.Http.HttpRequestMessage())
            {
                request_.Headers.TryAddWithoutValidation("clientId", clientId);
                if (body != null)
                {
                    request_.Content = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    request_.Content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                }
                request_.Method = new global::System.Net.Http.HttpMethod(method);
                if (method != "DELETE")
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                var urlBuilder_ = new global::System.Text.StringBuilder(url);
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url_);

                using (var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item_ in response_.Headers)
                        headers_[item_.Key] = item_.Value;
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    ProcessResponse(client_, response_);

                    var status_ = (int)response_.StatusCode;
                    if (global::System.Array.IndexOf(successCodes, status_) < 0)
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                    }
                    if (!hasResult)
                        return default(T);

                    var objectResponse_ = await ReadObjectResponseAsync<T>(response_, headers_, cancellationToken).ConfigureAwait(false);
                    if (objectResponse_.Object == null)
                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                    return objectResponse_.Object;
                }
            }
        }
    }
}
