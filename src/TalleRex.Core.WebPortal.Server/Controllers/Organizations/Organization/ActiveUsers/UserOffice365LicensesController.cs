/*
 * Exposes authorized endpoints for an organization user's Office 365 licenses, covering assigning,
 * reading, syncing, adding, deleting and changing licenses, as well as Azure AD synchronization,
 * service plans, user recreation and the Azure object id. Most actions pass their arguments to the
 * injected UserOffice365LicensesService and return its result unchanged, often an updated
 * OrgUserOffice365Model. UpdateAzureObjectId and the two task-existence checks skip the service
 * and call the MicrosoftOnline proxy that the base class exposes.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
	/// <summary>
	/// Each action is reached at
	/// api/Organizations/Organization/ActiveUsers/UserOffice365Licenses/{ActionName}. Under
	/// ApiController binding rules, the int and string parameters come from the query string and
	/// the complex model comes from the body.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
	public class UserOffice365LicensesController : ControllerBaseExt, IUserOffice365LicensesController
	{
		/// <summary>
		/// The license service does most of the work and is assigned once in the constructor.
		/// </summary>
		private readonly UserOffice365LicensesService _service;

		/// <summary>
		/// The proxy provider and the authorized user go to the base class, which exposes the
		/// provider as Proxies for the direct calls below.
		/// </summary>
		public UserOffice365LicensesController(UserOffice365LicensesService userOffice365LicensesService,
			IProxyProvider proxyProvider,
			AuthorizedUserProvider authorizedUser
		)
			: base(proxyProvider, authorizedUser)
		{
			_service = userOffice365LicensesService;
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> SetUserOffice365ModelLicenses(int orgItemId, int accountId, OrgUserOffice365Model model, int packageId)
		{
			// The service takes packageId second, while this action receives it last, so the
			// arguments are reordered here.
			var result = await _service.SetUserOffice365ModelLicenses(orgItemId, packageId, accountId, model);

			return result;
		}

		/// <summary>
		/// This action has no HTTP verb attribute, so its route matches any HTTP method.
		/// </summary>
		public async Task<OrgUserOffice365Model> GetAssignedLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model)
		{
			var result = await _service.GetAssignedLicenses(orgItemId, packageId, accountId, model);

			return result;
		}

		[HttpPost]
		public async Task SyncUserO365Licenses(int orgItemId, int accountId)
		{
			await _service.SyncUserO365Licenses(orgItemId, accountId);
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> AddLicenseToUser(OrgUserOffice365Model model, string selectedLicenseOfferId)
		{
			var result = await _service.AddLicenseToUser(model, selectedLicenseOfferId);

			return result;
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> DeleteUserLicense(OrgUserOffice365Model model, int licenseId)
		{
			var result = await _service.DeleteUserLicense(model, licenseId);

			return result;
		}

		[HttpPost]
		public async Task<List<ListItem>> GetLicensesForChange(OrgUserOffice365Model model, string currentOfferId, int currentLicenseId)
		{
			var result = await _service.GetLicensesForChange(model, currentOfferId, currentLicenseId);

			return result;
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> ChangeLicense(OrgUserOffice365Model model, int changingLicenseId)
		{
			// A fixed three-second wait runs before the change, so every call to this action takes
			// at least that long.
			await Task.Delay(3000);
			var result = await _service.ChangeLicense(model, changingLicenseId);

			return result;
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> SetUserSynchronizationWithAad(OrgUserOffice365Model model, int packageId)
		{
			var result = await _service.SetUserSynchronizationWithAad(model, packageId);

			return result;
		}

		[HttpPost]
		public async Task UpdateLicensesServicePlans(OrgUserOffice365Model model)
		{
			await _service.UpdateLicensesServicePlans(model);
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> RecreateO365User(OrgUserOffice365Model model)
		{
			var result = await _service.RecreateO365User(model);

			return result;
		}

		[HttpPost]
		public async Task<OrgUserOffice365Model> AttachAzureObjectId(OrgUserOffice365Model model, int packageId)
		{
			var result = await _service.AttachAzureObjectId(model, packageId);

			return result;
		}

		[HttpPost]
		public async Task UpdateAzureObjectId(OrgUserOffice365Model model, int packageId)
		{
			// The account id is read from model.OrganizationUser, so the model must carry an
			// OrganizationUser.
			await Proxies.MicrosoftOnline.UpdateExchangeAccountAzureObjectIdAsync(model.OrganizationUser.AccountId, model.AzureObjectId);
		}

		[HttpPost]
		public async Task<O365ResourceGroupUi[]> GetOrgUsersO365ResourceGroups(int orgItemId)
		{
			var result = await _service.GetOrgUsersO365ResourceGroups(orgItemId);

			// The provider's resource groups are converted into UI objects with the
			// ToO365ResourceGroupUi mapping.
			return WebMapper.ToArray<O365ResourceGroup, O365ResourceGroupUi>(result, WebMapper.ToO365ResourceGroupUi);
		}

		[HttpPost]
		public async Task<bool> CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex)
		{
			// This differs from CheckExistenceActiveTaskForProcessLicenses only in the proxy
			// method it calls, and the offer id pattern is passed through unchanged.
			var result = await Proxies.MicrosoftOnline.CheckExistenceActiveScheduleTaskForProcessLicensesAsync(itemId, offerIdRegex);

			return result;
		}

		[HttpPost]
		public async Task<bool> CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex)
		{
			var result = await Proxies.MicrosoftOnline.CheckExistenceActiveTaskForProcessLicensesAsync(itemId, offerIdRegex);

			return result;
		}
	}
}
