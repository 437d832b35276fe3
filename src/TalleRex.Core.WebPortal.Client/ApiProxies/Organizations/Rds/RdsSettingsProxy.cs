/*
 * Client-side implementation of IRdsSettingsController that turns each call into a Post to
 * Organizations/Rds/RdsSettings/ followed by the method name, through ProxyBase. The calls pair up
 * as a getter and an updater for three groups of RDS collection settings: user experience, server
 * settings and client settings. Each getter returns the same model type that its updater posts.
 * Every operation has a plain form and one that passes a nullable CancellationToken and timeout on
 * to Post. The updaters use the non-generic Post and return no data.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Rds
{
    public class RdsSettingsProxy : ProxyBase<IRdsSettingsController>, IRdsSettingsController
    {
        public RdsSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }




		/// <summary>
		/// Posts the bare collectionId; unlike the server and client getters it takes no orgItemId.
		/// </summary>
		public async Task<EditCollectionUserExperienceUi> GetUserExperienceSettings(int collectionId)
		{
							return await Post<EditCollectionUserExperienceUi>("Organizations/Rds/RdsSettings/GetUserExperienceSettings", collectionId);
				}

		public async Task<EditCollectionUserExperienceUi> GetUserExperienceSettings(int collectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<EditCollectionUserExperienceUi>("Organizations/Rds/RdsSettings/GetUserExperienceSettings", collectionId, cancellationToken, timeout);
				}



		/// <summary>
		/// Posts the whole model; the returned task carries no result.
		/// </summary>
		public async Task UpdateUserExperienceSettings(EditCollectionUserExperienceUi model)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateUserExperienceSettings", model);
				}

		public async Task UpdateUserExperienceSettings(EditCollectionUserExperienceUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateUserExperienceSettings", model, cancellationToken, timeout);
				}



		/// <summary>
		/// orgItemId and collectionId are wrapped in an anonymous object whose member names come
		/// from the parameter names.
		/// </summary>
		public async Task<RdsCollectionSettingsUi> GetCollectionServerSettings(int orgItemId, int collectionId)
		{
							return await Post<RdsCollectionSettingsUi>("Organizations/Rds/RdsSettings/GetCollectionServerSettings", new {orgItemId, collectionId});
				}

		public async Task<RdsCollectionSettingsUi> GetCollectionServerSettings(int orgItemId, int collectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<RdsCollectionSettingsUi>("Organizations/Rds/RdsSettings/GetCollectionServerSettings", new {orgItemId, collectionId}, cancellationToken, timeout);
				}



		/// <summary>
		/// Takes the same RdsCollectionSettingsUi type that GetCollectionServerSettings returns and
		/// posts it whole to its own update route.
		/// </summary>
		public async Task UpdateCollectionServerSettings(RdsCollectionSettingsUi model)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateCollectionServerSettings", model);
				}

		public async Task UpdateCollectionServerSettings(RdsCollectionSettingsUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateCollectionServerSettings", model, cancellationToken, timeout);
				}



		/// <summary>
		/// Same argument shape as GetCollectionServerSettings, but it posts to the client settings
		/// route and returns EditCollectionClientSettingsUi.
		/// </summary>
		public async Task<EditCollectionClientSettingsUi> GetCollectionClientSettings(int orgItemId, int collectionId)
		{
							return await Post<EditCollectionClientSettingsUi>("Organizations/Rds/RdsSettings/GetCollectionClientSettings", new {orgItemId, collectionId});
				}

		public async Task<EditCollectionClientSettingsUi> GetCollectionClientSettings(int orgItemId, int collectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<EditCollectionClientSettingsUi>("Organizations/Rds/RdsSettings/GetCollectionClientSettings", new {orgItemId, collectionId}, cancellationToken, timeout);
				}



		/// <summary>
		/// Posts the client settings model whole; the returned task carries no result.
		/// </summary>
		public async Task UpdateCollectionClientSettings(EditCollectionClientSettingsUi model)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateCollectionClientSettings", model);
				}

		public async Task UpdateCollectionClientSettings(EditCollectionClientSettingsUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							await Post("Organizations/Rds/RdsSettings/UpdateCollectionClientSettings", model, cancellationToken, timeout);
				}


    }
}
