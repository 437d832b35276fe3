using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace ConnectWiseProxy.GeneratedProxy
{
	#pragma warning disable // Disable all warnings

	/// <summary>Company ManagementSummary Object</summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class CompanyManagementSummary
	{
	
		[JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public int Id { get; set; }
	
		[JsonProperty("managementSolution", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public ManagementSolutionReference ManagementSolution { get; set; }
	
		[JsonProperty("groupIdentifier", Required = Required.Always)]
		[System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
		public string GroupIdentifier { get; set; }
	
		[JsonProperty("deviceType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(StringEnumConverter))]
		public CompanyManagementSummaryDeviceType? DeviceType { get; set; }
	
		[JsonProperty("agreement", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public AgreementReference Agreement { get; set; }
	
		[JsonProperty("snmpMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? SnmpMachines { get; set; }
	
		[JsonProperty("totalWorkstations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalWorkstations { get; set; }
	
		[JsonProperty("totalServers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalServers { get; set; }
	
		[JsonProperty("totalWindowsServers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalWindowsServers { get; set; }
	
		[JsonProperty("totalWindowsWorkstations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalWindowsWorkstations { get; set; }
	
		[JsonProperty("totalManagedMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalManagedMachines { get; set; }
	
		[JsonProperty("serversOffline", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? ServersOffline { get; set; }
	
		[JsonProperty("serversDiskSpaceLow", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? ServersDiskSpaceLow { get; set; }
	
		[JsonProperty("failedBackupJobs", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? FailedBackupJobs { get; set; }
	
		[JsonProperty("totalNotifications", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? TotalNotifications { get; set; }
	
		[JsonProperty("successfulBackupJobs", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? SuccessfulBackupJobs { get; set; }
	
		[JsonProperty("serverAvailability", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? ServerAvailability { get; set; }
	
		[JsonProperty("virusesRemoved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? VirusesRemoved { get; set; }
	
		[JsonProperty("spywareItemsRemoved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? SpywareItemsRemoved { get; set; }
	
		[JsonProperty("windowsPatchesInstalled", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? WindowsPatchesInstalled { get; set; }
	
		[JsonProperty("diskCleanups", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? DiskCleanups { get; set; }
	
		[JsonProperty("diskDefragmentations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? DiskDefragmentations { get; set; }
	
		[JsonProperty("fullyPatchedMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? FullyPatchedMachines { get; set; }
	
		[JsonProperty("missingOneTwoPatchesMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? MissingOneTwoPatchesMachines { get; set; }
	
		[JsonProperty("missingThreeFivePatchesMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? MissingThreeFivePatchesMachines { get; set; }
	
		[JsonProperty("missingMoreFivePatchesMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? MissingMoreFivePatchesMachines { get; set; }
	
		[JsonProperty("missingUnscannedPatchesMachines", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? MissingUnscannedPatchesMachines { get; set; }
	
		[JsonProperty("alertsGenerated", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string AlertsGenerated { get; set; }
	
		[JsonProperty("internetConnectivity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public double? InternetConnectivity { get; set; }
	
		[JsonProperty("diskSpaceCleanedMb", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? DiskSpaceCleanedMb { get; set; }
	
		[JsonProperty("missingSecurityPatches", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public string MissingSecurityPatches { get; set; }
	
		[JsonProperty("cpuUtilization", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public double? CpuUtilization { get; set; }
	
		[JsonProperty("memoryUtilization", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public double? MemoryUtilization { get; set; }
	
		[JsonProperty("company", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public CompanyReference Company { get; set; }
	
		[JsonProperty("_info", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.IDictionary<string, string> _info { get; set; }


		private IDictionary<string, object> _additionalProperties;

		[JsonExtensionData]
		public IDictionary<string, object> AdditionalProperties
		{
			get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
			set { _additionalProperties = value; }
		}
	}
}
