using System.Net;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
	public static partial class WebMapper
	{
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		private static void FillVmTemplateCore(global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineTemplateEditUi source, global::TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate target)
		{
			if (source == null || target == null)
			{
				return;
			}

			target.Id = source.Id;
			target.Name = source.Name;
			target.ScvmmTemplaetId = source.ScvmmTemplaetId;
			target.FileTemplateName = source.FileTemplateName;
			target.HostingAddonId = source.HostingAddonId;
			target.ServiceId = source.ServiceId;
		}
		
		public static VmTemplate ToVmTemplate(VirtualMachineTemplateEditUi source)
		{
			if (source == null)
			{
				return null;
			}
			VmTemplate target = ConstructVmTemplate(source);
			FillVmTemplateCore(source, target);
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterDetailsUi? ToNetworkAdapterDetailsUi(global::TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterDetailsUi();
			target.NetworkFormat = source.NetworkFormat;
			target.IsDhcp = source.IsDHCP;
			target.SubnetMask = source.SubnetMask;
			target.IPAddresses = AsAutoMapper207(source.IPAddresses);
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.PerformanceMetricUi? ToPerformanceMetricUi(global::TalleRex.Providers.Base.Virtualization.PerformanceMetric? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.PerformanceMetricUi();
			target.Date = source.Date;
			target.Value = source.Value;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		private static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineTemplateUi? ToVirtualMachineTemplateUiCore(global::TalleRex.Providers.Base.Virtualization.VirtualMachine? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineTemplateUi();
			target.Name = source.Name;
			target.CpuCores = source.CpuCores;
			target.RamSize = (int)(source.RamSize);
			target.HddSize = source.HddSize;
			target.Generation = (global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.GenerationType?)source.Generation;
			target.HddIoPsMinValue = source.IOPSmin;
			target.HddIoPsMaxValue = source.IOPSmax;
			if (source.DynamicMemory != null)
			{
			    target.DynamicMemoryEnabledValue = source.DynamicMemory.Enabled;
                target.DynamicMemoryMinimumValue = source.DynamicMemory.Minimum;
                target.DynamicMemoryMaximumValue = source.DynamicMemory.Maximum;
                target.DynamicMemoryBufferValue = source.DynamicMemory.Buffer;
                target.DynamicMemoryPriorityValue = source.DynamicMemory.Priority;

			}  
			target.BootFromCdValue = source.BootFromCD;
			target.NumLockValue = source.NumLockEnabled;
			target.OperatingSystemTemplate = source.OperatingSystemTemplate;
			target.AvailabilitySets = AsAutoMapper716(source.AvailabilitySets);
			return target;
		}

		public static VirtualMachineTemplateUi? ToVirtualMachineTemplateUi(VirtualMachine? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = ToVirtualMachineTemplateUiCore(source);
			target.DisableSecureBootValue = Safe(() => !source.SecureBootEnabled);
			return target;
			
		}
				
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineSnapshotUi? ToVirtualMachineSnapshotUi(global::TalleRex.Providers.Base.Virtualization.VirtualMachineSnapshot? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineSnapshotUi();
			target.Id = source.Id;
			target.Name = source.Name;
			target.ParentId = source.ParentId;
			return target;
		}

		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi? ToNetworkAdapterIPAddressUi(global::TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterIPAddress? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.NetworkAdapterIPAddressUi();
			target.AddressId = source.AddressId;
			target.IPAddress = source.IPAddress;
			target.NatAddress = source.NATAddress;
			target.IsPrimary = source.IsPrimary;
			target.SubnetMask = source.SubnetMask;
			target.SubnetMaskCidr = source.SubnetMaskCidr;
			target.DefaultGateway = source.DefaultGateway;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VmReplicationUi? ToVmReplicationUi(global::TalleRex.Providers.Base.Virtualization.Replication.VmReplication? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VmReplicationUi();
			target.Thumbprint = source.Thumbprint;
			target.VhdToReplicate = AsAutoMapper716(source.VhdToReplicate);
			target.ReplicaFrequency = (global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.ReplicaFrequencyUi?)(source.ReplicaFrequency);
			target.AdditionalRecoveryPoints = source.AdditionalRecoveryPoints;
			target.VssSnapshotFrequencyHour = source.VSSSnapshotFrequencyHour;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Providers.Base.Virtualization.Replication.VmReplication? ToVmReplication(global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VmReplicationUi? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Providers.Base.Virtualization.Replication.VmReplication();
			target.Thumbprint = source.Thumbprint;
			target.VhdToReplicate = AsAutoMapper724(source.VhdToReplicate);
			target.ReplicaFrequency = AsAutoMapper122(source.ReplicaFrequency);
			target.AdditionalRecoveryPoints = source.AdditionalRecoveryPoints;
			target.VSSSnapshotFrequencyHour = source.VssSnapshotFrequencyHour;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.ReplicationDetailInfoUi? ToReplicationDetailInfoUi(global::TalleRex.Providers.Base.Virtualization.Replication.ReplicationDetailInfo? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.ReplicationDetailInfoUi();
			target.PrimaryServerName = source.PrimaryServerName;
			target.ReplicaServerName = source.ReplicaServerName;
			target.LastSynhronizedAt = source.LastSynhronizedAt;
			target.Health = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ReplicationHealthUi)(source.Health);
			target.State = (global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.ReplicationStateUi)(source.State);
			target.Mode = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.VmReplicationModeUi)(source.Mode);
			target.HealthDetails = source.HealthDetails;
			target.FromTime = source.FromTime;
			target.ToTime = source.ToTime;
			target.AverageSize = source.AverageSize;
			target.MaximumSize = source.MaximumSize;
			target.AverageLatency = source.AverageLatency;
			target.Errors = source.Errors;
			target.PendingSize = source.PendingSize;
			target.SuccessfulReplications = source.SuccessfulReplications;
			target.MissedReplicationCount = source.MissedReplicationCount;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi? ToVirtualHardDiskInfoUi(global::TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualHardDiskInfoUi();
			target.Path = source.Path;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.CertificateInfoUi? ToCertificateInfoUi(global::TalleRex.Providers.Base.Virtualization.Replication.CertificateInfo? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.CertificateInfoUi();
			target.Thumbprint = source.Thumbprint;
			target.Title = source.Title;
			return target;
		}
		
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineTemplateRow? ToVirtualMachineTemplateRow(global::TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.VirtualMachineTemplateRow();
			target.Id = source.Id;
			target.Name = source.Name;
			return target;
		}

		public static List<global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.HostingAddonListItem> ToHostingAddonListItemList(global::System.Data.IDataReader reader)
			=> ReadRows<HostingAddonListItem>(reader);

		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		[return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
		public static global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.PrivateIpAddressUi? ToPrivateIpAddressUi(global::TalleRex.EnterpriseServer.Base.Virtualization.PrivateIPAddress? source)
		{
			if (source == null)
			{
				return null;
			}

			var target = new global::TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines.PrivateIpAddressUi();
			target.IpAddress = source.IPAddress;
			target.ItemId = source.ItemId;
			target.ItemName = source.ItemName;
			target.IsPrimary = source.IsPrimary;
			return target;
		}

		private static VmTemplate ConstructVmTemplate(VirtualMachineTemplateUi src)
        {
            var target = new VmTemplate();
            var param = target[VmTemplateParameterKey.Generation]; 
                       param.Value =  $"{(int)src.Generation.GetValueOrDefault(GenerationType.V1)}";
                       
            target[VmTemplateParameterKey.CpuCores].Value  =  $"{src.CpuCores}";                  
            target[VmTemplateParameterKey.RamSize].Value = $"{src.RamSize}";                     
            target[VmTemplateParameterKey.HddSize].Value = $"{src.HddSize}";                    
            target[VmTemplateParameterKey.HddIoPsMin].Value = $"{src.HddIoPsMinValue}";
            target[VmTemplateParameterKey.HddIoPsMin].AllowUserControl = src.HddIoPsMinAllowUserControl;
            target[VmTemplateParameterKey.HddIoPsMax].Value =  $"{src.HddIoPsMaxValue}";
            target[VmTemplateParameterKey.HddIoPsMax].AllowUserControl = src.HddIoPsMaxAllowUserControl;            
            target[VmTemplateParameterKey.DynamicMemoryEnabled].Value = $"{src.DynamicMemoryEnabledValue}";
            target[VmTemplateParameterKey.DynamicMemoryEnabled].AllowUserControl = src.DynamicMemoryEnabledAllowUserControl;
            target[VmTemplateParameterKey.DynamicMemoryMinimum].Value = $"{src.DynamicMemoryMinimumValue}";
            target[VmTemplateParameterKey.DynamicMemoryMinimum].AllowUserControl = src.DynamicMemoryMinimumAllowUserControl;
            target[VmTemplateParameterKey.DynamicMemoryMaximum].Value = $"{src.DynamicMemoryMaximumValue}";
            target[VmTemplateParameterKey.DynamicMemoryMaximum].AllowUserControl = src.DynamicMemoryMaximumAllowUserControl;
            target[VmTemplateParameterKey.DynamicMemoryBuffer].Value = $"{src.DynamicMemoryBufferValue}";
            target[VmTemplateParameterKey.DynamicMemoryBuffer].AllowUserControl = src.DynamicMemoryBufferAllowUserControl;
            target[VmTemplateParameterKey.DynamicMemoryPriority].Value = $"{src.DynamicMemoryPriorityValue}";
            target[VmTemplateParameterKey.DynamicMemoryPriority].AllowUserControl = src.DynamicMemoryPriorityAllowUserControl;
            target[VmTemplateParameterKey.Snapshots].Value = $"{src.SnapshotsValue}";
            target[VmTemplateParameterKey.Snapshots].AllowUserControl = src.SnapshotsAllowUserControl;
            target[VmTemplateParameterKey.DvdInstalled].Value = $"{src.DvdInstalledValue}";
            target[VmTemplateParameterKey.DvdInstalled].AllowUserControl = src.DvdInstalledAllowUserControl;
            target[VmTemplateParameterKey.BootFromCd].Value = $"{src.BootFromCdValue}";
            target[VmTemplateParameterKey.BootFromCd].AllowUserControl = src.BootFromCdAllowUserControl;
            target[VmTemplateParameterKey.NumLock].Value =  $"{src.NumLockValue}";
            target[VmTemplateParameterKey.NumLock].AllowUserControl = src.NumLockAllowUserControl;
            target[VmTemplateParameterKey.DisableSecureBoot].Value =  $"{src.DisableSecureBootValue}";
            target[VmTemplateParameterKey.DisableSecureBoot].AllowUserControl = src.DisableSecureBootAllowUserControl;
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Voice.PbxTenantUi? ToPbxTenantUi(global::TalleRex.EnterpriseServer.Base.PBX.PbxTenant? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Voice.PbxTenantUi();
            target.Id = source.Id;
            target.TenantCode = StringAsIs(source.TenantCode);
            target.TenantName = StringAsIs(source.TenantName);
            target.ExtensionStart = source.ExtensionStart;
            target.ExtensionEnd = source.ExtensionEnd;
            target.IsDisabled = source.IsDisabled;
            target.IsImportCandidate = source.IsImportCandidate;
            target.OrgItemId = source.OrgItemId;
            target.OrgName = source.OrgName;
            target.TeamsAppLinked = source.TeamsAppLinked;
            target.AlertEmail = source.AlertEmail;
            target.Note = source.Note;
            target.ExpirationDate = source.ExpirationDate;
            target.MaxExtensions = source.MaxExtensions;
            target.MaxChannels = source.MaxChannels;
            target.MaxInboundChannels = source.MaxInboundChannels;
            target.MaxOutboundChannels = source.MaxOutboundChannels;
            target.MaxAnyChannels = source.MaxAnyChannels;
            target.MaxVirtualExtensions = source.MaxVirtualExtensions;
            target.MaxExternalAgents = source.MaxExternalAgents;
            target.MaxFaxChannels = source.MaxFaxChannels;
            target.MaxIvrs = source.MaxIvrs;
            target.MaxHunts = source.MaxHunts;
            target.MaxConferences = source.MaxConferences;
            target.MaxQueues = source.MaxQueues;
            target.MaxDisas = source.MaxDisas;
            target.MaxVoicemails = source.MaxVoicemails;
            target.MaxCampaigns = source.MaxCampaigns;
            target.MaxDids = source.MaxDids;
            target.MaxMediaFiles = source.MaxMediaFiles;
            target.MaxConditions = source.MaxConditions;
            target.MaxPagings = source.MaxPagings;
            target.MaxFlows = source.MaxFlows;
            target.MaxCustoms = source.MaxCustoms;
            target.MaxFeatures = source.MaxFeatures;
            target.MaxShortNumbers = source.MaxShortNumbers;
            target.MaxCallerIdBlacklist = source.MaxCallerIdBlacklist;
            target.MaxAgiScripts = source.MaxAgiScripts;
            target.MaxConduits = source.MaxConduits;
            target.MaxPhonebooks = source.MaxPhonebooks;
            target.MaxProvisioning = source.MaxProvisioning;
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.EnterpriseServer.Base.PBX.PbxTenant? ToPbxTenant(global::TalleRex.Core.WebPortal.Dto.Voice.PbxTenantUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.EnterpriseServer.Base.PBX.PbxTenant();
            target.Id = source.Id;
            target.TenantCode = source.TenantCode;
            target.TenantName = source.TenantName;
            target.ExtensionStart = IntOrDefault(source.ExtensionStart);
            target.ExtensionEnd = IntOrDefault(source.ExtensionEnd);
            target.IsDisabled = source.IsDisabled;
            target.IsImportCandidate = source.IsImportCandidate;
            target.MaxExtensions = source.MaxExtensions;
            target.MaxChannels = source.MaxChannels;
            target.MaxInboundChannels = source.MaxInboundChannels;
            target.MaxOutboundChannels = source.MaxOutboundChannels;
            target.MaxAnyChannels = source.MaxAnyChannels;
            target.MaxVirtualExtensions = source.MaxVirtualExtensions;
            target.MaxExternalAgents = source.MaxExternalAgents;
            target.MaxFaxChannels = source.MaxFaxChannels;
            target.MaxIvrs = source.MaxIvrs;
            target.MaxHunts = source.MaxHunts;
            target.MaxConferences = source.MaxConferences;
            target.MaxQueues = source.MaxQueues;
            target.MaxDisas = source.MaxDisas;
            target.MaxVoicemails = source.MaxVoicemails;
            target.MaxCampaigns = source.MaxCampaigns;
            target.MaxDids = source.MaxDids;
            target.MaxMediaFiles = source.MaxMediaFiles;
            target.MaxConditions = source.MaxConditions;
            target.MaxPagings = source.MaxPagings;
            target.MaxFlows = source.MaxFlows;
            target.MaxCustoms = source.MaxCustoms;
            target.MaxFeatures = source.MaxFeatures;
            target.MaxShortNumbers = source.MaxShortNumbers;
            target.MaxCallerIdBlacklist = source.MaxCallerIdBlacklist;
            target.MaxAgiScripts = source.MaxAgiScripts;
            target.MaxConduits = source.MaxConduits;
            target.MaxPhonebooks = source.MaxPhonebooks;
            target.MaxProvisioning = source.MaxProvisioning;
            target.OrgItemId = source.OrgItemId;
            target.OrgName = source.OrgName;
            target.TeamsAppLinked = source.TeamsAppLinked;
            target.AlertEmail = source.AlertEmail;
            target.Note = source.Note;
            target.ExpirationDate = source.ExpirationDate;
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.EnterpriseServer.Base.PBX.PbxTenant? ToPbxTenant(global::TalleRex.Core.WebPortal.Dto.Voice.PbxTenantEditUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.EnterpriseServer.Base.PBX.PbxTenant();
            target.Id = source.Id;
            target.TenantCode = source.TenantCode;
            target.TenantName = source.TenantName;
            target.ExtensionStart = source.ExtensionStart;
            target.ExtensionEnd = source.ExtensionEnd;
            target.IsDisabled = source.IsDisabled;
            target.MaxExtensions = source.MaxExtensions;
            target.MaxChannels = source.MaxChannels;
            target.MaxInboundChannels = source.MaxInboundChannels;
            target.MaxOutboundChannels = source.MaxOutboundChannels;
            target.MaxAnyChannels = source.MaxAnyChannels;
            target.MaxVirtualExtensions = source.MaxVirtualExtensions;
            target.MaxExternalAgents = source.MaxExternalAgents;
            target.MaxFaxChannels = source.MaxFaxChannels;
            target.MaxIvrs = source.MaxIvrs;
            target.MaxHunts = source.MaxHunts;
            target.MaxConferences = source.MaxConferences;
            target.MaxQueues = source.MaxQueues;
            target.MaxDisas = source.MaxDisas;
            target.MaxVoicemails = source.MaxVoicemails;
            target.MaxCampaigns = source.MaxCampaigns;
            target.MaxDids = source.MaxDids;
            target.MaxMediaFiles = source.MaxMediaFiles;
            target.MaxConditions = source.MaxConditions;
            target.MaxPagings = source.MaxPagings;
            target.MaxFlows = source.MaxFlows;
            target.MaxCustoms = source.MaxCustoms;
            target.MaxFeatures = source.MaxFeatures;
            target.MaxShortNumbers = source.MaxShortNumbers;
            target.MaxCallerIdBlacklist = source.MaxCallerIdBlacklist;
            target.MaxAgiScripts = source.MaxAgiScripts;
            target.MaxConduits = source.MaxConduits;
            target.MaxPhonebooks = source.MaxPhonebooks;
            target.MaxProvisioning = source.MaxProvisioning;
            target.OrgItemId = source.OrgItemId;
            target.AlertEmail = source.AlertEmail;
            target.Note = source.Note;
            target.ExpirationDate = source.ExpirationDate;
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Voice.PbxAvailableOrgUi? ToPbxAvailableOrgUi(global::TalleRex.EnterpriseServer.Base.PBX.PbxAvailableOrg? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Voice.PbxAvailableOrgUi();
            target.OrgItemId = source.OrgItemId;
            target.Name = StringAsIs(source.Name);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static global::TalleRex.Core.WebPortal.Dto.Voice.PbxTeamsAppUi? ToPbxTeamsAppUiCore(global::TalleRex.EnterpriseServer.Base.PBX.PbxTeamsAppInfo? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Voice.PbxTeamsAppUi();
            target.PbxTenantId = source.PbxTenantId;
            target.AzureTenantId = source.AzureTenantId;
            target.ApplicationClientId = StringAsIs(source.ApplicationClientId);
            target.DisplayName = source.DisplayName;
            target.SecretExpirationUtc = source.SecretExpirationUtc;
            target.MissingPermissions = AsAutoMapper691(source.MissingPermissions);
            return target;
        }

        public static global::TalleRex.Core.WebPortal.Dto.Voice.PbxTeamsAppUi? ToPbxTeamsAppUi(global::TalleRex.EnterpriseServer.Base.PBX.PbxTeamsAppInfo? source)
        {
            if (source == null) return null;
            var target = ToPbxTeamsAppUiCore(source);
            target.ComplianceStatus = Safe(() => source.ComplianceStatus.ToString());
            return target;
        }
	}
}
