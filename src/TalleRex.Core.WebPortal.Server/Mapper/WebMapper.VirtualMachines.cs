#nullable enable
using Riok.Mapperly.Abstractions;
using System.Diagnostics.CodeAnalysis;
using EnterpriseBase = TalleRex.EnterpriseServer.Base;
using ProvidersBase = TalleRex.Providers.Base;
using Dto = TalleRex.Core.WebPortal.Dto;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	/// <summary>
	/// Creates a new EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectRow from Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectRowUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("Result", "Result", Use = nameof(ToStatusEventTypeRc))]
	[MapProperty("Category", "Category", Use = nameof(ToVeeamEventCategoryRc))]
	[MapProperty("ObjectType", "ObjectType", Use = nameof(ToVeeamObjectTypeRc))]
	public static partial EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectRow? ToVeeamO365ReportObjectRow(Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectRowUi? source);

	/// <summary>
	/// Creates a new Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectRowUi from EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectRow.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("Result", "Result", Use = nameof(ToBackupReportEventResultTypeUiRc))]
	[MapProperty("Category", "Category", Use = nameof(ToVeeamEventCategoryUiRc))]
	[MapProperty("ObjectType", "ObjectType", Use = nameof(ToVeeamObjectTypeUiRc))]
	public static partial Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectRowUi? ToVeeamO365ReportObjectRowUi(EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectRow? source);

	/// <summary>
	/// Creates a new EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectSessionRow from Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectSessionRow? ToVeeamO365ReportObjectSessionRow(Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi? source);

	/// <summary>
	/// Creates a new Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi from EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectSessionRow.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi? ToVeeamO365ReportObjectSessionRowUi(EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ReportObjectSessionRow? source);

	/// <summary>
	/// Creates a new EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel from Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel? ToVeeamO365ObjectEditModel(Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi? source);

	/// <summary>
	/// Creates a new Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi from EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi? ToVeeamO365ObjectEditModelUi(EnterpriseBase.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualMachines.VirtualMachineMetaItemUi from EnterpriseBase.Virtualization.VirtualMachineMetaItem.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("ItemID", "ItemId")]
	[MapProperty("ItemName", "ItemName")]
	[MapProperty("PackageId", "PackageId")]
	[MapProperty("PackageName", "PackageName")]
	[MapProperty("Username", "UserName")]
	[MapProperty("StorageSpaceName", "StorageSpaceName")]
	[MapProperty("ExternalIP", "ExternalIp")]
	[MapProperty("VirtualIP", "VirtualIp")]
	[MapProperty("IPAddress", "IpAddress")]
	public static partial Dto.Settings.VirtualMachines.VirtualMachineMetaItemUi? ToVirtualMachineMetaItemUi(EnterpriseBase.Virtualization.VirtualMachineMetaItem? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.VirtualNetworkExtendedUi from EnterpriseBase.Virtualization.VirtualNetworkExtended.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualNetworks.VirtualNetworkExtendedUi? ToVirtualNetworkExtendedUi(EnterpriseBase.Virtualization.VirtualNetworkExtended? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.ServiceVirtualNetworkSubnetsUi from EnterpriseBase.Virtualization.ServiceVirtualNetworkSubnets.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualNetworks.ServiceVirtualNetworkSubnetsUi? ToServiceVirtualNetworkSubnetsUi(EnterpriseBase.Virtualization.ServiceVirtualNetworkSubnets? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.SubnetVlanUi from ProvidersBase.Virtualization.SubnetVlan.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualNetworks.SubnetVlanUi? ToSubnetVlanUi(ProvidersBase.Virtualization.SubnetVlan? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.PackageInfoUi from EnterpriseBase.Packages.PackageInfo.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualNetworks.PackageInfoUi? ToPackageInfoUi(EnterpriseBase.Packages.PackageInfo? source);

	/// <summary>
	/// Creates a new EnterpriseBase.Users.UserInfo from Dto.Users.UserUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("UserName", "Username")]
	public static partial EnterpriseBase.Users.UserInfo? ToUserInfo(Dto.Users.UserUi? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.UserInfoUi from EnterpriseBase.Users.UserInfo.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("Username", "UserName")]
	public static partial Dto.Settings.VirtualNetworks.UserInfoUi? ToUserInfoUi(EnterpriseBase.Users.UserInfo? source);

	/// <summary>
	/// Creates a new EnterpriseBase.Users.UserInfo from Dto.Settings.VirtualNetworks.UserInfoUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty("UserName", "Username")]
	public static partial EnterpriseBase.Users.UserInfo? ToUserInfo(Dto.Settings.VirtualNetworks.UserInfoUi? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualNetworks.VirtualNetworkUi from EnterpriseBase.Virtualization.VirtualNetwork.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualNetworks.VirtualNetworkUi? ToVirtualNetworkUi(EnterpriseBase.Virtualization.VirtualNetwork? source);

	/// <summary>
	/// Creates a new EnterpriseBase.Virtualization.VirtualNetwork from Dto.Settings.VirtualNetworks.VirtualNetworkUi.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial EnterpriseBase.Virtualization.VirtualNetwork? ToVirtualNetwork(Dto.Settings.VirtualNetworks.VirtualNetworkUi? source);

	/// <summary>
	/// Reads a list of Dto.Settings.VirtualMachines.VirtualPrivateServer from a data reader.
	/// </summary>
	/// <param name="reader">The reader.</param>
	public static System.Collections.Generic.List<Dto.Settings.VirtualMachines.VirtualPrivateServer> ToVirtualPrivateServerList(System.Data.IDataReader reader)
	{
		// This method is written by hand, not generated by the mapper, so it is maintained like
		// ordinary code. It does not dispose or close the reader, so the caller keeps ownership
		// and must dispose it after the call returns. The second and third arguments are fixed for
		// every call: null, and an empty string array. Array.Empty returns one shared, cached
		// instance, so no new array is allocated on each call.
		return ReadRows<Dto.Settings.VirtualMachines.VirtualPrivateServer>(reader, null, System.Array.Empty<string>());
	}

	/// <summary>
	/// Creates a new Dto.Settings.VirtualMachines.DynamicMemoryUi from ProvidersBase.Virtualization.DynamicMemory.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualMachines.DynamicMemoryUi? ToDynamicMemoryUi(ProvidersBase.Virtualization.DynamicMemory? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualMachines.VirtualMachineUi from ProvidersBase.Virtualization.VirtualMachine.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	[MapProperty(nameof(ProvidersBase.Virtualization.VirtualMachine.BootFromCD), nameof(Dto.Settings.VirtualMachines.VirtualMachineUi.BootFromCd))]
	public static partial Dto.Settings.VirtualMachines.VirtualMachineUi? ToVirtualMachineUi(ProvidersBase.Virtualization.VirtualMachine? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi from ProvidersBase.Virtualization.VirtualMachineNetworkAdapter.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	public static partial Dto.Settings.VirtualMachines.VirtualMachineNetworkAdapterUi? ToVirtualMachineNetworkAdapterUi(ProvidersBase.Virtualization.VirtualMachineNetworkAdapter? source);

	/// <summary>
	/// Creates a new Dto.Settings.VirtualMachines.VirtualMachineTemplateUi from EnterpriseBase.Virtualization.VmTemplate.
	/// </summary>
	/// <param name="source">The source.</param>
	[return: NotNullIfNotNull(nameof(source))]
	private static partial Dto.Settings.VirtualMachines.VirtualMachineTemplateUi? ToVirtualMachineTemplateUiCore(EnterpriseBase.Virtualization.VmTemplate? source);
}
