/*
 * Gives client code the Azure-settings controller interface for an organization item by turning
 * each interface call into an HTTP POST through the Post and PostNullable helpers inherited from
 * ProxyBase. Every operation comes in two overloads: a short one, and one that also takes an
 * optional CancellationToken and TimeSpan timeout and passes both to the same helper. Arguments go
 * either as one anonymous object whose property names come from the parameter names, or as a
 * single bare value when there is one argument. The class keeps no fields of its own, and no
 * method depends on another having been called first.
 */
using System.Net.Http.Json ;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings ;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure ;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings ;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.AspNetCore.Components ;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure.AzureSettings ;

/// <summary>
/// Implements the controller interface itself, so code written against
/// IAzureSettingsGeneralController can be handed this proxy in place of the server-side controller;
/// the interface is also ProxyBase's type argument.
/// </summary>
public class AzureSettingsGeneralProxy : ProxyBase<IAzureSettingsGeneralController> ,
	IAzureSettingsGeneralController
{
	/// <summary>
	/// Only forwards the HTTP client factory and navigation manager to ProxyBase; every request
	/// this class makes goes through what the base builds from them.
	/// </summary>
	public AzureSettingsGeneralProxy ( IHttpClientFactory httpClientFactory , NavigationManager navigationManager ) :
		base ( httpClientFactory , navigationManager )
	{
	}

	/// <summary>
	/// Bundles all five arguments into an anonymous object, and C# names each property after its
	/// parameter, so renaming a parameter here renames the property sent in the request body.
	/// </summary>
	public async Task<AzureSettingsModel> BindAzureSettingsStep1 ( int orgItemId , int packageId ,
		AzureSettingsModel model , UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/BindAzureSettingsStep1" ,
			new { orgItemId , packageId , model , loggedUserRole , loggedUserEffectiveUserId } ) ;
	}

	/// <summary>
	/// Same route literal and payload as the short overload, plus the token and timeout; both
	/// copies of the route string must be edited together, or the two overloads will call different
	/// endpoints.
	/// </summary>
	public async Task<AzureSettingsModel> BindAzureSettingsStep1 ( int orgItemId , int packageId ,
		AzureSettingsModel model , UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/BindAzureSettingsStep1" ,
			new { orgItemId , packageId , model , loggedUserRole , loggedUserEffectiveUserId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Step 2 sends exactly the same five-field payload as step 1 and differs only in the last
	/// route segment, so a route change must keep the two step names apart.
	/// </summary>
	public async Task<AzureSettingsModel> BindAzureSettingsStep2 ( int orgItemId , int packageId ,
		AzureSettingsModel model , UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/BindAzureSettingsStep2" ,
			new { orgItemId , packageId , model , loggedUserRole , loggedUserEffectiveUserId } ) ;
	}

	/// <summary>
	/// Mirrors the short step 2 overload, adding only the optional token and timeout, which are
	/// passed through unchanged.
	/// </summary>
	public async Task<AzureSettingsModel> BindAzureSettingsStep2 ( int orgItemId , int packageId ,
		AzureSettingsModel model , UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/BindAzureSettingsStep2" ,
			new { orgItemId , packageId , model , loggedUserRole , loggedUserEffectiveUserId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Uses the untyped Post, so the caller gets back no value and only awaits completion.
	/// </summary>
	public async Task ChangeOneDriveRetentionPeriod ( int orgItemId , int oneDriveRetentionDays )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/ChangeOneDriveRetentionPeriod" ,
			new { orgItemId , oneDriveRetentionDays } ) ;
	}

	/// <summary>
	/// The retention days are sent as given, with no range check on the client side.
	/// </summary>
	public async Task ChangeOneDriveRetentionPeriod ( int orgItemId , int oneDriveRetentionDays ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/ChangeOneDriveRetentionPeriod" ,
			new { orgItemId , oneDriveRetentionDays } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Parameter order differs from the Bind methods, with model first, and the user field is named
	/// effectiveUserId rather than loggedUserEffectiveUserId, so the sent property is
	/// effectiveUserId; the call goes through PostNullable rather than Post.
	/// </summary>
	public async Task<AzureSettingsModel> SaveAzureSettings (
		AzureSettingsModel model , int orgItemId , int? effectiveUserId ,
		int packageId , int userId , UserRoleUi? loggedUserRole )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SaveAzureSettings" ,
			new { model , orgItemId , effectiveUserId , packageId , userId , loggedUserRole } ) ;
	}

	/// <summary>
	/// Keeps the same argument order and payload names as the short SaveAzureSettings overload,
	/// adding only the token and timeout.
	/// </summary>
	public async Task<AzureSettingsModel> SaveAzureSettings (
		AzureSettingsModel model , int orgItemId , int? effectiveUserId ,
		int packageId , int userId , UserRoleUi? loggedUserRole ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SaveAzureSettings" ,
			new { model , orgItemId , effectiveUserId , packageId , userId , loggedUserRole } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Sends just the model and organization item id; unlike the Bind and Save calls, no role or
	/// user id travels with it.
	/// </summary>
	public async Task<AzureSettingsModel> SaveAppPermissionsSettings ( AzureSettingsModel model , int orgItemId )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SaveAppPermissionsSettings" ,
			new { model , orgItemId } ) ;
	}

	public async Task<AzureSettingsModel> SaveAppPermissionsSettings ( AzureSettingsModel model , int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SaveAppPermissionsSettings" ,
			new { model , orgItemId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Same two-field payload as SaveAppPermissionsSettings; only the route segment tells the two
	/// requests apart.
	/// </summary>
	public async Task<AzureSettingsModel> CheckAppPermissionsCompliance ( AzureSettingsModel model , int orgItemId )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CheckAppPermissionsCompliance" ,
			new { model , orgItemId } ) ;
	}

	/// <summary>
	/// Passes the optional token and timeout through to Post unchanged.
	/// </summary>
	public async Task<AzureSettingsModel> CheckAppPermissionsCompliance ( AzureSettingsModel model , int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CheckAppPermissionsCompliance" ,
			new { model , orgItemId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The mode string is forwarded untouched inside the anonymous object, with no checking here;
	/// the reply is read through PostNullable as a string.
	/// </summary>
	public async Task<string> GetAuthProcessStartUrl ( AzureSettingsModel model , string mode , int orgItemId , int userId ,
		int packageId )
	{
		return await PostNullable<string> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAuthProcessStartUrl" ,
			new { model , mode , orgItemId , userId , packageId } ) ;
	}

	public async Task<string> GetAuthProcessStartUrl ( AzureSettingsModel model , string mode , int orgItemId , int userId ,
		int packageId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<string> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAuthProcessStartUrl" ,
			new { model , mode , orgItemId , userId , packageId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The id is passed as the whole payload argument rather than as a named member of an anonymous
	/// object, unlike the calls that take several values.
	/// </summary>
	public async Task<ListItem[]?> GetFreeTenants ( int orgItemId )
	{
		return await PostNullable<ListItem[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetFreeTenants" , orgItemId ) ;
	}

	/// <summary>
	/// Same bare-id payload as the short overload; the declared result is a nullable array,
	/// matching PostNullable.
	/// </summary>
	public async Task<ListItem[]?> GetFreeTenants ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<ListItem[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetFreeTenants" , orgItemId ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The nullable tenant string is passed on as the bare payload, so a null argument reaches the
	/// helper as null rather than being filtered out here.
	/// </summary>
	public async Task<ListItem[]?> GetFreeTenantDomains ( string? freeTenant )
	{
		return await PostNullable<ListItem[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetFreeTenantDomains" , freeTenant ) ;
	}

	public async Task<ListItem[]?> GetFreeTenantDomains ( string? freeTenant , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<ListItem[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetFreeTenantDomains" , freeTenant ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Sends only the bare id and returns no value.
	/// </summary>
	public async Task UnbindCustomer ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/UnbindCustomer" , orgItemId ) ;
	}

	/// <summary>
	/// Same bare-id call with the token and timeout added.
	/// </summary>
	public async Task UnbindCustomer ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/UnbindCustomer" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Takes no organization item id; the payload holds only the caller's role and effective user
	/// id.
	/// </summary>
	public async Task AuthProcessFinish ( UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/AuthProcessFinish" , new { loggedUserRole , loggedUserEffectiveUserId } ) ;
	}

	public async Task AuthProcessFinish ( UserRoleUi? loggedUserRole , int? loggedUserEffectiveUserId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/AuthProcessFinish" , new { loggedUserRole , loggedUserEffectiveUserId } ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Return type is nullable and read through PostNullable, so callers must handle a null model.
	/// </summary>
	public async Task<AzureSettingsModel?> RegenerateTenantApp ( AzureSettingsModel model , int orgItemId )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegenerateTenantApp" , new { model , orgItemId } ) ;
	}

	public async Task<AzureSettingsModel?> RegenerateTenantApp ( AzureSettingsModel model , int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegenerateTenantApp" , new { model , orgItemId } ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Payload and helper match RegenerateTenantApp; only the route segment differs.
	/// </summary>
	public async Task<AzureSettingsModel?> RegenerateTenantAppReadOnly ( AzureSettingsModel model , int orgItemId )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegenerateTenantAppReadOnly" ,
			new { model , orgItemId } ) ;
	}

	public async Task<AzureSettingsModel?> RegenerateTenantAppReadOnly ( AzureSettingsModel model , int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await PostNullable<AzureSettingsModel> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegenerateTenantAppReadOnly" ,
			new { model , orgItemId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Post&lt;bool&gt; gives back a plain bool; the effective user id travels beside the item id
	/// in one anonymous object.
	/// </summary>
	public async Task<bool> CheckIsExternalTenant ( int orgItemId , int? loggedUserEffectiveUserId )
	{
		return await Post<bool> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CheckIsExternalTenant" , new { orgItemId , loggedUserEffectiveUserId } ) ;
	}

	public async Task<bool> CheckIsExternalTenant ( int orgItemId , int? loggedUserEffectiveUserId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<bool> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CheckIsExternalTenant" , new { orgItemId , loggedUserEffectiveUserId } ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Bare-id call with no result value.
	/// </summary>
	public async Task RegisterTenantApp ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegisterTenantApp" , orgItemId ) ;
	}

	public async Task RegisterTenantApp ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RegisterTenantApp" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The email string is forwarded as given, with no format check on the client side.
	/// </summary>
	public async Task CreateCustomerPostProcessing ( int orgItemId , string emailForSendCustomerAgreement , int userId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CreateCustomerPostProcessing" ,
			new { orgItemId , emailForSendCustomerAgreement , userId } ) ;
	}

	public async Task CreateCustomerPostProcessing ( int orgItemId , string emailForSendCustomerAgreement , int userId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/CreateCustomerPostProcessing" ,
			new { orgItemId , emailForSendCustomerAgreement , userId } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Uses Post rather than PostNullable, although the method declares a nullable array return.
	/// </summary>
	public async Task<OrganizationSecurityGroupUi[]?> GetAllO365SecurityGroups ( int orgItemId )
	{
		return await Post<OrganizationSecurityGroupUi[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAllO365SecurityGroups" , orgItemId ) ;
	}

	public async Task<OrganizationSecurityGroupUi[]?> GetAllO365SecurityGroups ( int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<OrganizationSecurityGroupUi[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAllO365SecurityGroups" , orgItemId ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Same pattern as the security-group call: a bare id in, and an array read through Post.
	/// </summary>
	public async Task<DirectoryRoleUi[]?> GetAllO365DirectoryRoles ( int orgItemId )
	{
		return await Post<DirectoryRoleUi[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAllO365DirectoryRoles" , orgItemId ) ;
	}

	public async Task<DirectoryRoleUi[]?> GetAllO365DirectoryRoles ( int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<DirectoryRoleUi[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetAllO365DirectoryRoles" , orgItemId ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Bare-id call with no result value.
	/// </summary>
	public async Task SendPartnerInvitation ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SendPartnerInvitation" , orgItemId ) ;
	}

	public async Task SendPartnerInvitation ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/SendPartnerInvitation" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Bare-id call with no result value, like the repair calls further down.
	/// </summary>
	public async Task ResetDeltaLink ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/ResetDeltaLink" , orgItemId ) ;
	}

	public async Task ResetDeltaLink ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/ResetDeltaLink" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// With no arguments, an empty anonymous object is sent as the payload so that the same Post
	/// signature can be used.
	/// </summary>
	public async Task<string[]> GetGdapPolicyNames ()
	{
		return await Post<string[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetGdapPolicyNames" , new { } ) ;
	}

	/// <summary>
	/// Same empty payload as the short overload, plus the token and timeout.
	/// </summary>
	public async Task<string[]> GetGdapPolicyNames ( CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<string[]> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetGdapPolicyNames" , new { } , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Reads a nullable string through Post&lt;string?&gt;, where GetAuthProcessStartUrl uses
	/// PostNullable&lt;string&gt; for its URL instead.
	/// </summary>
	public async Task<string?> GetBprtAuthStartUrl ( int orgItemId , int packageId , int userId )
	{
		return await Post<string?> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetBprtAuthStartUrl" , new { orgItemId , packageId , userId } ) ;
	}

	public async Task<string?> GetBprtAuthStartUrl ( int orgItemId , int packageId , int userId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<string?> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GetBprtAuthStartUrl" , new { orgItemId , packageId , userId } ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// expirationDays defaults to 180, so GenerateBprt(5, key, uri) sends expirationDays = 180
	/// together with the other three values.
	/// </summary>
	public async Task GenerateBprt ( int orgItemId , string sessionKey , string redirectUri , int expirationDays = 180 )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GenerateBprt" , new { orgItemId , sessionKey , redirectUri , expirationDays } ) ;
	}

	/// <summary>
	/// This overload has no default for expirationDays, so a caller who wants to pass a token or
	/// timeout must also give the day count explicitly.
	/// </summary>
	public async Task GenerateBprt ( int orgItemId , string sessionKey , string redirectUri , int expirationDays ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/GenerateBprt" , new { orgItemId , sessionKey , redirectUri , expirationDays } ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The id goes as the bare payload, and the result type is read through Post.
	/// </summary>
	public async Task<AzureSettingsModelBulkTokenUi?> RunBprtHealthChecks ( int orgItemId )
	{
		return await Post<AzureSettingsModelBulkTokenUi> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RunBprtHealthChecks" , orgItemId ) ;
	}

	public async Task<AzureSettingsModelBulkTokenUi?> RunBprtHealthChecks ( int orgItemId ,
		CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<AzureSettingsModelBulkTokenUi> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RunBprtHealthChecks" , orgItemId ,
			cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Each of the three Repair calls sends only the bare id to its own route and returns no value.
	/// </summary>
	public async Task RepairBprtCaPolicyExclusions ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairBprtCaPolicyExclusions" , orgItemId ) ;
	}

	public async Task RepairBprtCaPolicyExclusions ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairBprtCaPolicyExclusions" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Same shape as RepairBprtCaPolicyExclusions; only the route segment differs.
	/// </summary>
	public async Task RepairDeviceJoinQuota ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairDeviceJoinQuota" , orgItemId ) ;
	}

	public async Task RepairDeviceJoinQuota ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairDeviceJoinQuota" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// Same bare-id, no-result shape as the other Repair calls.
	/// </summary>
	public async Task RepairWcdAppConsent ( int orgItemId )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairWcdAppConsent" , orgItemId ) ;
	}

	public async Task RepairWcdAppConsent ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		await Post ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/RepairWcdAppConsent" , orgItemId , cancellationToken , timeout ) ;
	}

	/// <summary>
	/// The package comes back as a nullable byte array read through Post&lt;byte[]?&gt;, so callers
	/// must handle null before using the bytes.
	/// </summary>
	public async Task<byte[]?> DownloadBprtProvisioningPackage ( int orgItemId )
	{
		return await Post<byte[]?> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/DownloadBprtProvisioningPackage" , orgItemId ) ;
	}

	/// <summary>
	/// Same download call with the token and timeout passed through to Post.
	/// </summary>
	public async Task<byte[]?> DownloadBprtProvisioningPackage ( int orgItemId , CancellationToken? cancellationToken , TimeSpan? timeout )
	{
		return await Post<byte[]?> ( "Organizations/Azure/AzureSettings/AzureSettingsGeneral/DownloadBprtProvisioningPackage" , orgItemId ,
			cancellationToken , timeout ) ;
	}
}
