/*
 * Reads Azure resources for an organization (workspace diagnostic settings, network, DNS, compute,
 * and AI and machine learning services) and creates, updates or deletes diagnostic settings. Each
 * public method obtains a REST client for its area from the organization's settings, makes its
 * call, and either returns the client's result or maps it into provider models. The client
 * factories here build a new client on every call from the access and refresh tokens that
 * GetClientParameters yields, plus the tenant application credentials and HttpClientFactory, so
 * nothing is cached between calls. Every public method handles errors the same way: an
 * AggregateException is logged and its inner exception is rethrown with its original stack trace,
 * and any other exception is logged and rethrown unchanged.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
	public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
	{
		#region Azure AD Monitor Management
		/// <summary>
		/// Returns null, not an empty array, when the client returns null, because of the
		/// null-conditional Select; otherwise each item goes through BuildDiagnosticSettingsModel.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel[] GetDiagnosticSettings(OrganizationO365Settings o365Settings, string workspaceId)
		{
			try
			{
				var diagList = GetAzureRestApiClientDiagnosticSettings(o365Settings).GetDiagnosticSettings(workspaceId);
				return diagList?.Select(BuildDiagnosticSettingsModel).ToArray();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetDiagnosticSettings), aex);
				// Unwraps the AggregateException so callers see the real failure, such as an
				// AzureRestApiException, with its original stack trace kept; if there is no inner
				// exception, the aggregate itself is rethrown.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				// Never reached, since the line above always throws, but the compiler's flow
				// analysis needs it so the catch block does not fall through without a return
				// value.
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetDiagnosticSettings), ex);
				throw;
			}
		}

		/// <summary>
		/// The fetched item goes straight to BuildDiagnosticSettingsModel, so whatever the client
		/// returns for an unknown name decides the result.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel GetDiagnosticSettingsByName(OrganizationO365Settings o365Settings, string workspaceId, string name)
		{
			try
			{
				AzureDiagnosticSettingsItem diag = GetAzureRestApiClientDiagnosticSettings(o365Settings).GetDiagnosticSettingsByName(workspaceId, name);
				return BuildDiagnosticSettingsModel(diag);
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetDiagnosticSettingsByName), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetDiagnosticSettingsByName), ex);
				throw;
			}
		}

		/// <summary>
		/// Read-modify-write: the existing setting is fetched first so that a found item keeps its
		/// other fields and only has its workspace id, logs and metrics replaced, while a missing
		/// item is built new with the request's name. An Azure REST error on the write comes back
		/// as a model with HasErrors set instead of being thrown.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel CreateOrUpdateDiagnosticSettings(OrganizationO365Settings o365Settings, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.CreateOrUpdateDiagnosticSettingsRequest request)
		{
			try
			{
				AzureRestApiClientDiagnosticSettings client = GetAzureRestApiClientDiagnosticSettings(o365Settings);
				// The create path depends on this lookup returning null for a missing setting; if
				// it throws instead, the outer catch logs and rethrows, and nothing is written.
				AzureDiagnosticSettingsItem payload = client.GetDiagnosticSettingsByName(request.WorkspaceId, request.Name);

				if (payload != null)
				{
					// A fetched item may carry no Properties, so one is created here before the
					// three assignments below dereference it.
					payload.Properties ??= new AzureDiagnosticSettingsItemProperty();

					payload.Properties.WorkspaceId = request.WorkspaceId;
					// If request.Logs or request.Metrics is null, Select throws
					// ArgumentNullException, which the outer catch logs and rethrows.
					payload.Properties.Logs = CreateDiagnosticSettingsLogProperties(request.Logs);
					payload.Properties.Metrics = CreateDiagnosticSettingsMetricProperties(request.Metrics);
				}
				else
				{
					payload = new AzureDiagnosticSettingsItem
					{
						Name = request.Name,
						Properties = new AzureDiagnosticSettingsItemProperty
						{
							WorkspaceId = request.WorkspaceId,
							Logs = CreateDiagnosticSettingsLogProperties(request.Logs),
							Metrics = CreateDiagnosticSettingsMetricProperties(request.Metrics)
						}
					};
				}

				// This inner try only catches failures of the write call, so errors from the
				// lookup or payload building reach the outer handlers directly.
				try
				{
					return BuildDiagnosticSettingsModel(client.CreateOrUpdateDiagnosticSettings(request.WorkspaceId, payload));
				}
				catch (AggregateException aex)
				{
					// Only an AzureRestApiException wrapped in the aggregate becomes an error
					// model, and it is returned without being logged. Its Code is cast straight to
					// HttpStatusCode, so a code of 404 gives NotFound and its message becomes
					// ErrorResponseContent.
					if (aex.InnerException is AzureRestApiException innerEx)
					{
						return new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel
						{
							ErrorResponseContent = innerEx.Message,
							ErrorStatusCode = (System.Net.HttpStatusCode)innerEx.Code,
							HasErrors = true
						};
					}

					// Any other aggregate is rethrown to the enclosing try, whose
					// AggregateException handler logs it and rethrows its inner exception.
					throw;
				}
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(CreateOrUpdateDiagnosticSettings), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(CreateOrUpdateDiagnosticSettings), ex);
				throw;
			}
		}

		/// <summary>
		/// Maps each request log to an Azure log entry, copying category, category group and
		/// enabled flag. The retention policy is always a new default object, so no retention value
		/// comes from the request. An empty input gives an empty array.
		/// </summary>
		private static AzureDiagnosticSettingsItemPropertyLog[] CreateDiagnosticSettingsLogProperties(System.Collections.Generic.IEnumerable<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModelLog> logs)
		{
			return logs.Select(delegate (TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModelLog x)
			{
				AzureDiagnosticSettingsItemPropertyLog azureProperty = new AzureDiagnosticSettingsItemPropertyLog();
				azureProperty.Category = x.Category;
				azureProperty.CategoryGroup = x.CategoryGroup;
				azureProperty.Enabled = x.Enabled;
				azureProperty.RetentionPolicy = new AzureDiagnosticSettingsItemPropertyRetentionPolicy();
				return azureProperty;
			}).ToArray();
		}

		/// <summary>
		/// Same mapping as for logs, but metrics carry no category group, and every entry again
		/// gets a new default retention policy.
		/// </summary>
		private static AzureDiagnosticSettingsItemPropertyMetric[] CreateDiagnosticSettingsMetricProperties(System.Collections.Generic.IEnumerable<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModelMetric> metrics)
		{
			return metrics.Select(delegate (TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModelMetric x)
			{
				AzureDiagnosticSettingsItemPropertyMetric azureProperty = new AzureDiagnosticSettingsItemPropertyMetric();
				azureProperty.Category = x.Category;
				azureProperty.Enabled = x.Enabled;
				azureProperty.RetentionPolicy = new AzureDiagnosticSettingsItemPropertyRetentionPolicy();
				return azureProperty;
			}).ToArray();
		}

		/// <summary>
		/// Returns nothing on success, and failures surface unwrapped from any AggregateException,
		/// the same as in the read methods.
		/// </summary>
		public void DeleteDiagnosticSettings(OrganizationO365Settings o365Settings, string workspaceId, string name)
		{
			try
			{
				GetAzureRestApiClientDiagnosticSettings(o365Settings).DeleteDiagnosticSettings(workspaceId, name);
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(DeleteDiagnosticSettings), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(DeleteDiagnosticSettings), ex);
				throw;
			}
		}
		#endregion

		#region Azure Network
		/// <summary>
		/// Builds a new network client from freshly obtained tokens each time it is called, so
		/// every public network call pays for GetClientParameters.
		/// </summary>
		private AzureRestApiClientNetwork GetAzureRestApiClientNetwork(OrganizationO365Settings o365Settings)
		{
			GetClientParameters(o365Settings, out string accessToken, out string refreshToken);
			return new AzureRestApiClientNetwork(
				accessToken,
				refreshToken,
				TalleRexTenantApplicationClientId,
				TalleRexTenantApplicationClientSecret,
				HttpClientFactory);
		}

		/// <summary>
		/// The client's array is returned as is, including null, with no mapping into other models.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNetworkSecurityGroupItem[] GetNetworkSecurityGroups(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientNetwork(o365Settings).GetNetworkSecurityGroups();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetNetworkSecurityGroups), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetNetworkSecurityGroups), ex);
				throw;
			}
		}

		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzurePublicIpAddressItem[] GetPublicIpAddresses(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientNetwork(o365Settings).GetPublicIpAddresses();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetPublicIpAddresses), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetPublicIpAddresses), ex);
				throw;
			}
		}

		/// <summary>
		/// Unlike the pass-through methods nearby, this maps each REST entity into the provider's
		/// interface model, and it returns an empty array rather than null when the client gives
		/// null.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNetworkInterfaceItem[] GetNetworkInterfaces(OrganizationO365Settings o365Settings)
		{
			try
			{
				var nics = GetAzureRestApiClientNetwork(o365Settings).GetNetworkInterfaces();
				if (nics == null) return System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNetworkInterfaceItem>();

				// Every nested read is null-guarded. A NIC without Properties gets null Primary
				// and MacAddress, no security group and an empty IpConfigurations array. A
				// resource reference is created only when the source Id is not null, so a NIC
				// whose security group has no Id ends up with NetworkSecurityGroup null, not a
				// reference with a null Id. Location comes from the entity's LocationName.
				return nics.Select(nic => new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNetworkInterfaceItem
				{
					Id = nic.Id,
					Name = nic.Name,
					Type = nic.Type,
					Location = nic.LocationName,
					Properties = new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNetworkInterfaceProperties
					{
						NetworkSecurityGroup = nic.Properties?.NetworkSecurityGroup?.Id != null
							? new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureResourceReference { Id = nic.Properties.NetworkSecurityGroup.Id }
							: null,
						Primary = nic.Properties?.Primary,
						MacAddress = nic.Properties?.MacAddress,
						IpConfigurations = nic.Properties?.IpConfigurations == null
							? System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNicIpConfiguration>()
							: nic.Properties.IpConfigurations.Select(cfg => new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNicIpConfiguration
							{
								Id = cfg.Id,
								Name = cfg.Name,
								Properties = new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureNicIpConfigurationProperties
								{
									PrivateIPAddress = cfg.Properties?.PrivateIPAddress,
									PrivateIPAllocationMethod = cfg.Properties?.PrivateIPAllocationMethod,
									Primary = cfg.Properties?.Primary,
									Subnet = cfg.Properties?.Subnet?.Id != null
										? new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureResourceReference { Id = cfg.Properties.Subnet.Id }
										: null,
									PublicIPAddress = cfg.Properties?.PublicIPAddress?.Id != null
										? new TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureResourceReference { Id = cfg.Properties.PublicIPAddress.Id }
										: null
								}
							}).ToArray()
					}
				}).ToArray();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetNetworkInterfaces), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetNetworkInterfaces), ex);
				throw;
			}
		}

		/// <summary>
		/// Passes the client's result through unchanged, with null returned as null.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureApplicationGatewayItem[] GetApplicationGateways(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientNetwork(o365Settings).GetApplicationGateways();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetApplicationGateways), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetApplicationGateways), ex);
				throw;
			}
		}

		/// <summary>
		/// Passes the client's result through unchanged, with null returned as null.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureVpnGatewayItem[] GetVpnGateways(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientNetwork(o365Settings).GetVpnGateways();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetVpnGateways), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetVpnGateways), ex);
				throw;
			}
		}

		/// <summary>
		/// Passes the client's result through unchanged, with null returned as null.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureBastionHostItem[] GetBastionHosts(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientNetwork(o365Settings).GetBastionHosts();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetBastionHosts), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetBastionHosts), ex);
				throw;
			}
		}
		#endregion

		#region Azure DNS
		/// <summary>
		/// Built the same way as the network client, with new tokens on every call.
		/// </summary>
		private AzureRestApiClientDns GetAzureRestApiClientDns(OrganizationO365Settings o365Settings)
		{
			GetClientParameters(o365Settings, out string accessToken, out string refreshToken);
			return new AzureRestApiClientDns(
				accessToken,
				refreshToken,
				TalleRexTenantApplicationClientId,
				TalleRexTenantApplicationClientSecret,
				HttpClientFactory);
		}

		/// <summary>
		/// Passes through whatever the DNS client returns, null included.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureDnsZoneItem[] GetDnsZones(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientDns(o365Settings).GetDnsZones();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetDnsZones), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetDnsZones), ex);
				throw;
			}
		}

		/// <summary>
		/// The resource group and zone name are handed to the client without being checked, so
		/// empty or null values reach the REST call as given.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Network.AzureDnsRecordSetItem[] GetDnsZoneRecordSets(OrganizationO365Settings o365Settings, string resourceGroupName, string zoneName)
		{
			try
			{
				return GetAzureRestApiClientDns(o365Settings).GetDnsZoneRecordSets(resourceGroupName, zoneName);
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetDnsZoneRecordSets), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetDnsZoneRecordSets), ex);
				throw;
			}
		}
		#endregion

		#region Azure Compute
		/// <summary>
		/// Built the same way as the other clients; GetVirtualMachines keeps the one instance it
		/// gets for its follow-up power-state calls.
		/// </summary>
		private AzureRestApiClientCompute GetAzureRestApiClientCompute(OrganizationO365Settings o365Settings)
		{
			GetClientParameters(o365Settings, out string accessToken, out string refreshToken);
			return new AzureRestApiClientCompute(
				accessToken,
				refreshToken,
				TalleRexTenantApplicationClientId,
				TalleRexTenantApplicationClientSecret,
				HttpClientFactory);
		}

		/// <summary>
		/// Lists the machines, then makes one extra request per machine for its power state using
		/// the same client, so 10 machines cost 11 REST calls. The listed objects are changed in
		/// place and the same array is returned.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Compute.AzureVirtualMachineItem[] GetVirtualMachines(OrganizationO365Settings o365Settings)
		{
			try
			{
				AzureRestApiClientCompute client = GetAzureRestApiClientCompute(o365Settings);
				var vms = client.GetVirtualMachines();
				// A null list becomes an empty array, so no power-state requests are made.
				if (vms == null) return System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.Compute.AzureVirtualMachineItem>();

				foreach (var vm in vms)
				{
					try
					{
						// Machines with a null or empty Id are skipped, because the power-state
						// request is addressed by that Id.
						if (!string.IsNullOrEmpty(vm.Id))
						{
							vm.PowerState = client.GetVirtualMachinePowerState(vm.Id);
						}
					}
					catch (Exception exInner)
					{
						// A failure for one machine is logged and swallowed, so the rest are still
						// queried and that machine keeps whatever PowerState the list returned.
						Base.Log.Log.WriteError($"{nameof(GetVirtualMachines)}: instanceView failed for {vm.Id}", exInner);
					}
				}

				return vms;
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetVirtualMachines), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetVirtualMachines), ex);
				throw;
			}
		}

		/// <summary>
		/// The resource group and machine name are passed straight to the client, and its result is
		/// returned unchanged.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Compute.AzureVmExtensionItem[] GetVirtualMachineExtensions(OrganizationO365Settings o365Settings, string resourceGroupName, string vmName)
		{
			try
			{
				return GetAzureRestApiClientCompute(o365Settings).GetVirtualMachineExtensions(resourceGroupName, vmName);
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetVirtualMachineExtensions), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetVirtualMachineExtensions), ex);
				throw;
			}
		}

		/// <summary>
		/// Returns the client's array unchanged, with no extra per-disk requests.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Compute.AzureManagedDiskItem[] GetManagedDisks(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientCompute(o365Settings).GetManagedDisks();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetManagedDisks), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetManagedDisks), ex);
				throw;
			}
		}
		#endregion

		#region Azure AI and ML Services
		/// <summary>
		/// Built the same way as the other clients, with a new instance and new tokens on every
		/// call.
		/// </summary>
		private AzureRestApiClientAiServices GetAzureRestApiClientAiServices(OrganizationO365Settings o365Settings)
		{
			GetClientParameters(o365Settings, out string accessToken, out string refreshToken);
			return new AzureRestApiClientAiServices(
				accessToken,
				refreshToken,
				TalleRexTenantApplicationClientId,
				TalleRexTenantApplicationClientSecret,
				HttpClientFactory);
		}

		/// <summary>
		/// Passes the client's result through unchanged, null included.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices.AzureCognitiveServicesAccountItem[] GetCognitiveServicesAccounts(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientAiServices(o365Settings).GetCognitiveServicesAccounts();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetCognitiveServicesAccounts), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetCognitiveServicesAccounts), ex);
				throw;
			}
		}

		/// <summary>
		/// Deployments are read for one account, named by its resource group and account name, and
		/// returned as the client gives them.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices.AzureCognitiveServicesDeploymentItem[] GetCognitiveServicesDeployments(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
		{
			try
			{
				return GetAzureRestApiClientAiServices(o365Settings).GetCognitiveServicesDeployments(resourceGroupName, accountName);
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetCognitiveServicesDeployments), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetCognitiveServicesDeployments), ex);
				throw;
			}
		}

		/// <summary>
		/// Passes the client's result through unchanged, null included.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices.AzureMachineLearningWorkspaceItem[] GetMachineLearningWorkspaces(OrganizationO365Settings o365Settings)
		{
			try
			{
				return GetAzureRestApiClientAiServices(o365Settings).GetMachineLearningWorkspaces();
			}
			catch (AggregateException aex)
			{
				Base.Log.Log.WriteError(nameof(GetMachineLearningWorkspaces), aex);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aex.InnerException ?? aex).Throw();
				throw;
			}
			catch (Exception ex)
			{
				Base.Log.Log.WriteError(nameof(GetMachineLearningWorkspaces), ex);
				throw;
			}
		}
		#endregion

		#region Azure Storage Accounts
		/// <summary>
		/// Builds a storage accounts client the same way as the other factories: tokens from
		/// GetClientParameters, then the tenant application credentials and HttpClientFactory.
		/// </summary>
		private AzureRestApiClientStorageAccounts GetAzureRestApiClientStorageAccounts(OrganizationO365Settings o365Settings)
		{
			GetClientParameters(o365Settings, out string accessToken, out string refreshToken);
			return new AzureRestApiClientStorageAccounts(
				accessToken,
				refreshToken,
				TalleRexTenantApplicationClientId,
				TalleRexTenantApplicationClientSecret,
				HttpClientFactory);
		}
		#endregion
	}
}
