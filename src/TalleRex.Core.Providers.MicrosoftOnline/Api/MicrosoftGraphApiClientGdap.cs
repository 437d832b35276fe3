using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Cliente estendido do MicrosoftGraphApiClient para suportar operações de GDAP (Granular Delegated Admin Privileges).
    /// </summary>
    public class MicrosoftGraphApiClientGdap : MicrosoftGraphApiClient
    {
        /// <summary>
        /// Inicializa uma nova instância da classe MicrosoftGraphApiClientGdap.
        /// </summary>
        /// <param name="clientId">ID do cliente do aplicativo.</param>
        /// <param name="clientSecret">Client Secret do aplicativo.</param>
        /// <param name="refreshToken">Refresh Token para obter novos access tokens.</param>
        /// <param name="httpClientFactory">Factory para criar instâncias de HttpClient.</param>
        public MicrosoftGraphApiClientGdap(string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
            : base(clientId, clientSecret, refreshToken, httpClientFactory)
        { }

        /// <summary>
        /// Obtém as relações DelegatedAdminRelationship definidas para o inquilino autenticado.
        /// </summary>
        public List<DelegatedAdminRelationship> GetDelegatedAdminRelationships()
        {
            // Blocks on the async call; failures surface wrapped in an AggregateException. Only
            // the items in this one response are returned, with no following of further pages, and
            // Value may be null.
            return Client.TenantRelationships.DelegatedAdminRelationships.GetAsync().Result.Value;
        }

        /// <summary>
        /// Cria uma nova relação DelegatedAdminRelationship.
        /// </summary>
        /// <param name="delegatedAdminRelationship">Objeto da relação a ser criada.</param>
        public async Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationship(TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.DelegatedAdminRelationship delegatedAdminRelationship)
        {
            DelegatedAdminRelationship newRelationship = new()
            {
                DisplayName = delegatedAdminRelationship.DisplayName,
                Duration = TimeSpan.FromDays(double.Parse(delegatedAdminRelationship.Duration)),
                Customer = new()
                {
                    TenantId = delegatedAdminRelationship.Customer.TenantId,
                    DisplayName = delegatedAdminRelationship.Customer.DisplayName
                },
                AccessDetails = new()
                {
                    UnifiedRoles = delegatedAdminRelationship.AccessDetails.UnifiedRoles.Select(r => new UnifiedRole
                    {
                        RoleDefinitionId = r.RoleDefinitionId,
                    }).ToList()
                }
            };

            // The returned object is the one created by Graph, including its generated id and
            // etag, not the local newRelationship.
            DelegatedAdminRelationship relationship = await Client.TenantRelationships.DelegatedAdminRelationships.PostAsync(newRelationship);
            return relationship;
        }

        /// <summary>
        /// Exclui uma relação DelegatedAdminRelationship.
        /// </summary>
        /// <param name="delegatedAdminRelationship">Objeto da relação a ser excluída.</param>
        public async Task DeleteDelegatedAdminRelationship(TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.DelegatedAdminRelationship delegatedAdminRelationship)
        {
            await Client.TenantRelationships.DelegatedAdminRelationships[delegatedAdminRelationship.Id].DeleteAsync(requestConfiguration =>
            {
                // If-Match carries the caller's etag, so Graph rejects the delete when the
                // relationship has changed since it was read. A stale DataEtag makes this call
                // fail rather than overwrite.
                requestConfiguration.Headers.Add("If-Match", delegatedAdminRelationship.DataEtag);
            });
        }

        /// <summary>
        /// Cria uma nova solicitação (Request) para o DelegatedAdminRelationship.
        /// </summary>
        public async Task<DelegatedAdminRelationshipRequest> CreateDelegatedAdminRelationshipRequest(string delegatedAdminRelationshipId, DelegatedAdminRelationshipRequestAction delegatedAdminRelationshipRequestAction)
        {
            DelegatedAdminRelationshipRequest relationshipRequest = new()
            {
                Action = delegatedAdminRelationshipRequestAction,
            };

            // The action is posted as a new request on the relationship; the relationship state
            // changes according to the returned request, not immediately.
            return await Client.TenantRelationships.DelegatedAdminRelationships[delegatedAdminRelationshipId].Requests.PostAsync(relationshipRequest);
        }

        /// <summary>
        /// Cria uma nova atribuição de acesso (Access Assignment) para um grupo de segurança.
        /// </summary>
        public async Task<DelegatedAdminAccessAssignment> CreateAccessAssignment(string delegatedAdminRelationshipId,
                                                                                 TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.AccessAssignment accessAssignment)
        {
            DelegatedAdminAccessAssignment newAccessAssignment = new DelegatedAdminAccessAssignment
            {
                AccessContainer = new DelegatedAdminAccessContainer
                {
                    AccessContainerId = accessAssignment.AccessContainer.AccessContainerId,
                    AccessContainerType = DelegatedAdminAccessContainerType.SecurityGroup,
                },
                AccessDetails = new DelegatedAdminAccessDetails
                {
                    UnifiedRoles = accessAssignment.AccessDetails.UnifiedRoles.Select(r => new UnifiedRole
                    {
                        RoleDefinitionId = r.RoleDefinitionId
                    }).ToList()
                }
            };

            return await Client.TenantRelationships.DelegatedAdminRelationships[delegatedAdminRelationshipId].AccessAssignments.PostAsync(newAccessAssignment);
        }

        /// <summary>
        /// Exclui as atribuições de acesso ativas do relacionamento informado.
        /// </summary>
        public async Task DeleteAccessAssignments(string delegatedAdminRelationshipId, AccessAssignmentExt[] accessAssignments)
        {
            // Deletions run one after another; if one throws, the remaining assignments are left
            // untouched and those already deleted stay deleted.
            foreach (AccessAssignmentExt accessAssignment in accessAssignments)
            {
                // Only assignments whose status is "active" in any casing are deleted; the rest
                // are skipped. A null Status throws here.
                if (accessAssignment.Status.Equals("active", StringComparison.InvariantCultureIgnoreCase))
                {
                    await Client.TenantRelationships.DelegatedAdminRelationships[delegatedAdminRelationshipId].AccessAssignments[accessAssignment.Id].DeleteAsync(requestConfiguration =>
                    {
                        // Each deletion is conditional on the etag read with that assignment, so
                        // an assignment modified meanwhile is not removed.
                        requestConfiguration.Headers.Add("If-Match", accessAssignment.DataEtag);
                    });
                }
            }
        }
    }
}
