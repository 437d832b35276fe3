/*
 * Runs Hyper-V virtual machine operations through System Center Virtual Machine Manager PowerShell
 * cmdlets where the overrides below replace the inherited HyperV2019 behaviour. Most methods open
 * a short-lived PowerShellManager from CreateScVmmPsManager, run one or more SCVMM cmdlets, map
 * the returned PSObject properties into the provider's models, and dispose the session. The create
 * and update hooks call the base hook first and then apply availability sets.
 * GetVirtualMachineInternal mixes data sources: the VM record and network adapters come from
 * SCVMM, and heartbeat and the remaining values come from a host-level session from GetPsManager.
 */
using System.Collections;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Helpers;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Core.Providers.Virtualization.HyperV
{
    [SupportedOSPlatform("windows")]
    public class HyperVSCVMM : HyperV2019
    {
        /// <summary>
        /// Read from ProviderSettings on each access and passed to ScvmmManager when customer
        /// subnets are set.
        /// </summary>
        private string PortProfileId => ProviderSettings["PortProfileId"];
        
        /// <summary>
        /// Builds a new session bound to the ServerName setting and the VirtualMachineManager
        /// module on every call, so each caller owns the manager and must dispose it, as the using
        /// blocks below do.
        /// </summary>
        private PowerShellManager CreateScVmmPsManager()
        {
            return new PowerShellManager(null, ProviderSettings["ServerName"],
                new[] { "VirtualMachineManager" }, true);
        }

        /// <summary>
        /// Makes a PowerShell single-quoted literal so the value is taken verbatim inside the
        /// script strings built below. PowerShell also accepts the typographic single quotes U+2018
        /// to U+201B as quote delimiters, so they are doubled like the ASCII apostrophe. Example:
        /// O'Brien becomes 'O''Brien', and null becomes ''.
        /// </summary>
        private static string QuotePsLiteral(string? value)
        {
            var escaped = (value ?? string.Empty)
                .Replace("'", "''")
                .Replace("\u2018", "''")
                .Replace("\u2019", "''")
                .Replace("\u201A", "''")
                .Replace("\u201B", "''");
            return "'" + escaped + "'";
        }
        
        /// <summary>
        /// Adds the availability sets, looked up by VM name, after the base lookup, which costs one
        /// extra SCVMM session per call.
        /// </summary>
        public override VirtualMachine GetVirtualMachine(string virtualMachineId)
        {
            var virtualMachine = base.GetVirtualMachine(virtualMachineId);
            virtualMachine.AvailabilitySets = GetVmAvailabilitySets(virtualMachine.Name);
            return virtualMachine;
        }

        /// <summary>
        /// Also reads the guest operating system from SCVMM. The VM must be known to SCVMM: if no
        /// record matches the ID, results is empty and indexing it throws.
        /// </summary>
        public override VirtualMachine GetVirtualMachineEx(string virtualMachineId, VMInfoMode mode)
        {
            var virtualMachine = base.GetVirtualMachineEx(virtualMachineId, mode);
            virtualMachine.AvailabilitySets = GetVmAvailabilitySets(virtualMachine.Name);
            using (var powerShellManager = CreateScVmmPsManager())
            {
                // The script filters every SCVMM VM by VmId in the pipeline, and Select-Object
                // keeps only the OperatingSystem property.
                var command = new Command(
                    $"Get-SCVirtualMachine" +
                    $" | Where-Object {{$_.VmId -Eq {QuotePsLiteral(virtualMachineId)}}}" +
                    $" | Select-Object OperatingSystem", isScript: true);
                var results = powerShellManager.Execute(command);
                virtualMachine.OperatingSystemTemplate = results[0].GetProperty("OperatingSystem").ToString();
                return virtualMachine;
            }
        }

        protected override void OnVmCreated(VirtualMachine virtualMachine)
        {
            base.OnVmCreated(virtualMachine);
            SetAvailabilitySetsForNewVm(virtualMachine);
        }

        /// <summary>
        /// An existing VM has its sets applied directly, so errors propagate. A new VM goes through
        /// SetAvailabilitySetsForNewVm, which skips empty lists and only logs failures.
        /// </summary>
        protected override void OnVmUpdated(VirtualMachine virtualMachine, bool isNew)
        {
            base.OnVmUpdated(virtualMachine, isNew);
            if (isNew)
            {
                SetAvailabilitySetsForNewVm(virtualMachine);
            }
            else
            {
                SetAvailabilitySet(virtualMachine.Name, virtualMachine.AvailabilitySets);
            }
        }

        /// <summary>
        /// Connects to the given server rather than the ServerName setting, using localhost when it
        /// is null or empty. Success means Get-SCVMMServer returned at least one object.
        /// </summary>
        public override bool ConnectToScvmmServer(string server)
        {
            using (var powerShellManager = new PowerShellManager(null, null, new[] { "VirtualMachineManager" }, true))
            {
                var command = new Command("Get-SCVMMServer");
                command.Parameters.Add("ComputerName", string.IsNullOrEmpty(server) ? "localhost" : server);
                return powerShellManager.Execute(command, true).Count > 0;
            }
        }

        /// <summary>
        /// First tries an enum member with the same name, ignoring case, so "Running" maps
        /// directly. Only names with no matching member reach the switch, where "PowerOff" becomes
        /// Off. Any other unmatched text throws with the state as the message, which aborts
        /// MapVmFromVmm and every listing that uses it.
        /// </summary>
        private static VirtualMachineState GetStateByVmmState(string state)
        {
            if (Enum.TryParse(state, ignoreCase: true, out VirtualMachineState result))
            {
                return result;
            }

            return state switch
            {
                "PowerOff" => VirtualMachineState.Off,
                "IncompleteVMConfig" => VirtualMachineState.Unknown,
                _ => throw new InvalidOperationException(state),
            };
        }
        /// <summary>
        /// Converts one Get-SCVirtualMachine result into the provider model; State must be resolved
        /// first because it decides whether uptime is computed.
        /// </summary>
        private static VirtualMachine MapVmFromVmm(System.Management.Automation.PSObject rawVm)
        {
            var vm = new VirtualMachine
            {
                VirtualMachineId = rawVm.GetString("VMId"),
                Name = rawVm.GetString("Name"),
                State = GetStateByVmmState(rawVm.GetProperty("VirtualMachineState").ToString() ?? string.Empty),
                CpuUsage = (int)rawVm.GetInt("PerfCPUUtilization"),
                RamUsage = rawVm.GetInt("PerfMemory"),
                RamSize = rawVm.GetInt("MemoryAssignedMB")
            };

            // Uptime is approximated as the time since SCVMM last modified the VM, and only for
            // running or saved VMs. Example: a ModifiedTime two hours ago gives 7,200,000 ms.
            // Other states leave Uptime unset.
            if (vm.State == VirtualMachineState.Running || vm.State == VirtualMachineState.SavedState)
            {
                var d = rawVm.GetProperty<DateTime>("ModifiedTime");
                vm.Uptime = Convert.ToInt64((DateTime.Now - d).TotalMilliseconds);
            }

            vm.Status = rawVm.GetProperty("Status").ToString();
            vm.Generation = (int)rawVm.GetInt("Generation");
            vm.ProcessorCount = (int)rawVm.GetInt("CPUCount");

            vm.ParentSnapshotId = rawVm.GetString("LastRestoredCheckpointID");
            vm.CreatedDate = rawVm.GetProperty<DateTime>("CreationTime");
            // NotReplicated is passed as the fallback when the ReplicationState property cannot
            // supply a value.
            vm.ReplicationState = rawVm.GetEnum<ReplicationState>("ReplicationState", ReplicationState.NotReplicated);
            vm.Hostname = rawVm.GetString("HostName");
            return vm;
        }

        /// <summary>
        /// Checks the local machine, not the SCVMM server, for the VirtualMachineManager module.
        /// Any exception is logged and reported as not installed rather than rethrown.
        /// </summary>
        public override bool IsInstalled()
        {
            try
            {
                using (var powerShellManager = new PowerShellManager(null, null))
                {
                    var command = new Command("Get-Module", false);
                    command.Parameters.Add("ListAvailable");
                    command.Parameters.Add("Name", "VirtualMachineManager");
                    return powerShellManager.Execute(command, true).Count > 0;
                }
            }
            catch (Exception e)
            {
                HyperVLog.LogError(null, e);
                return false;
            }
        }
        /// <summary>
        /// Lists every VM SCVMM knows about, skipping records whose StatusString is "Missing". One
        /// VM with an unmappable state makes the whole call throw.
        /// </summary>
        public override VirtualMachine[] GetVirtualMachines()
        {
            var vms = new List<VirtualMachine>();
            using (var powerShellManager = CreateScVmmPsManager())
            {
                HyperVLog.LogInfo("Before Get-VM command");
                var command = new Command("Get-SCVirtualMachine");
                var rawVms = powerShellManager.Execute(command);
                HyperVLog.LogInfo("After Get-VM command");
                foreach (var rawVm in rawVms)
                {
                    if (rawVm.GetProperty("StatusString").ToString() != "Missing")
                    {
                        vms.Add(MapVmFromVmm(rawVm));
                        HyperVLog.LogInfo("- end VM -");
                    }
                }
                
                HyperVLog.LogInfo("Finish");
                return vms.ToArray();
            }
        }

        /// <summary>
        /// Host names of all SCVMM-managed hosts; entries are nullable because a property's
        /// ToString may return null.
        /// </summary>
        protected override string?[] GetAllServers()
        {
            var servers = new List<string?>();
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var command = new Command("Get-SCVMHost");
                var rawServers = powerShellManager.Execute(command);
                foreach (var rawServer in rawServers)
                {
                    servers.Add(rawServer.GetProperty("Name").ToString());
                }

                return servers.ToArray();
            }
        }

        /// <summary>
        /// Reads the Hyper-V Dynamic Memory Balancer "Available Memory" counter on the host itself
        /// through a host session, not through SCVMM, and returns 0 when no sample comes back.
        /// </summary>
        private double GetServerAvailableMemory(string serverName)
        {
            using (var psMan = GetPsManagerByServer(serverName))
            {
                var command = new Command("Get-Counter -Counter \"\\Hyper-V Dynamic Memory Balancer(System Balancer)\\Available Memory\" " +
                                          "| Select-Object -ExpandProperty CounterSamples | Select-Object CookedValue", true);
                var result = psMan.Execute(command).FirstOrDefault();
                return result?.GetProperty<double>("CookedValue") ?? 0;
            }
        }

        /// <summary>
        /// Returns at most one host: the one reporting the most available memory. The counters are
        /// read in parallel, each in its own host session. Example: hosts A at 4096 and B at 8192
        /// give ["B"]. No hosts gives an empty array.
        /// </summary>
        public override string[] GetServers()
        {
            var servers = new List<string>();
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var command = new Command("Get-SCVMHost");
                var rawServers = powerShellManager.Execute(command);
                foreach (var rawServer in rawServers)
                {
                    servers.Add(rawServer.GetProperty("Name").ToString());
                }
                return servers.AsParallel().Select(server => new
                    {
                        Server = server,
                        Memory = GetServerAvailableMemory(server)
                    })
                    .OrderByDescending(o => o.Memory)
                    .Take(1)
                    .Select(o => o.Server).ToArray();
            }
        }
        
        /// <summary>
        /// Looks up the VM's host through SCVMM. When no VM matches, it throws instead of returning
        /// null, so Utils.RepeatingRunAttempts, called with 5 and 5000, receives a failure to act
        /// on.
        /// </summary>
        public override string GetVmServer(string virtualMachineId)
        {
            return Utils.RepeatingRunAttempts(5, 5000, () =>
            {
                using (var powerShellManager = CreateScVmmPsManager())
                {
                    var command = new Command(
                        $"Get-SCVirtualMachine" +
                        $" | Where-Object {{$_.VmId -Eq {QuotePsLiteral(virtualMachineId)}}}" +
                        $" | Select-Object HostName", isScript: true);
                    var results = powerShellManager.Execute(command);
                    return results.FirstOrDefault()?.GetProperty("HostName").ToString()
                           ?? throw new InvalidOperationException($"Can't find sever by VM ID {virtualMachineId}");
                } 
            });
        }

        /// <summary>
        /// Read-SCVirtualMachine makes SCVMM refresh its stored properties for the matching VM;
        /// nothing is returned.
        /// </summary>
        protected override void RefreshVm(string virtualMachineId)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var command = new Command(
                    $"Get-SCVirtualMachine" +
                    $" | Where-Object {{$_.VmId -Eq {QuotePsLiteral(virtualMachineId)}}}" +
                    $" | Read-SCVirtualMachine", isScript: true);
                powerShellManager.Execute(command);                       
            }
        }

        public override ScvmmVmTemplate[] GetScvmmTemplates()
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                return new ScvmmManager(powerShellManager).GetVmTemplates();
            }
        }

        /// <summary>
        /// Without a template, the VM is created through the base Hyper-V path with the supplied
        /// host session. With a template, SCVMM creates it on the given server through its own
        /// session, and the supplied manager is not used.
        /// </summary>
        protected override void NewVm(VirtualMachine virtualMachine, string server,
            PowerShellManager powerShellManager)
        {
            ArgumentNullException.ThrowIfNull(virtualMachine, nameof(virtualMachine));
            if (string.IsNullOrEmpty(virtualMachine.ScvmmTemplateId))
            {
                base.NewVm(virtualMachine, server, powerShellManager);
            }
            else
            {
                using (var powerShellManagerScvmm = CreateScVmmPsManager())
                {
                    new ScvmmManager(powerShellManagerScvmm).NewVirtualMachine(server, virtualMachine);
                }
            }
        }

        /// <summary>
        /// When SCVMM has no VM with this ID, a model with only the ID set is returned instead of
        /// throwing.
        /// </summary>
        protected override VirtualMachine GetVirtualMachineInternal(
            string virtualMachineId,
            VMInfoMode mode,
            string? dispatchedServerName, 
            string? dispatchedClusterName)
        {
            using (var powerShellManagerScvmm = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManagerScvmm);
                var vmRaw = scvmmManager.GetVirtualMachineById(virtualMachineId);
                if (vmRaw == null)
                {
                    return new VirtualMachine { VirtualMachineId = virtualMachineId };
                }

                var virtualMachine = MapVmFromVmm(vmRaw);
                using (var psManager = GetPsManager(virtualMachineId))
                {
                    if ((mode & VMInfoMode.WithHeartbeat) != VMInfoMode.WithHeartbeat)
                    {
                        virtualMachine.Heartbeat = VirtualMachineHelper.GetVMHeartBeatStatus(psManager, virtualMachine.Name);
                    }
                    
                    // WithAdapters is cleared so the base step is not asked for adapters; they are
                    // built from SCVMM data below instead.
                    FillAdditionalVmValues(virtualMachine, mode & ~VMInfoMode.WithAdapters, psManager);
                    if ((mode & VMInfoMode.WithAdapters) == VMInfoMode.WithAdapters)
                    {
                        var vmNetworkAdapters = scvmmManager.GetVMVirtualNetworkAdapter(virtualMachine.Name);

                        virtualMachine.Adapters = vmNetworkAdapters.Select(a =>
                        {
                            object ipv4Addresses = a.GetProperty("IPv4Addresses");
                            object ipv6Addresses = a.GetProperty("IPv6Addresses");
                            var ips = ((IEnumerable)((ipv4Addresses as System.Management.Automation.PSObject)?.BaseObject ?? ipv4Addresses))
                                .Cast<string>()
                                .Union(((IEnumerable)((ipv6Addresses as System.Management.Automation.PSObject)?.BaseObject ?? ipv6Addresses)).Cast<string>());
                            // Status is "Ok" only when the adapter is enabled.
                            // DynamicMacAddressEnabled is true only for the exact text "Dynamic".
                            // SwitchName carries the SCVMM VM network name.
                            return new VirtualMachineNetworkAdapter
                            {
                                Name = a.GetString("Name"),
                                Status = a.GetBool("Enabled") ? "Ok" : "Disabled",
                                IPAddresses = string.Join(", ", ips) ?? "",
                                SwitchName = a.GetString("VMNetwork"),
                                MacAddress = a.GetString("MACAddress"),
                                DynamicMacAddressEnabled = a.GetString("MACAddressType") == "Dynamic"
                            };
                        }).ToArray();
                    }
                    return virtualMachine;
                }
            }
        }

        /// <summary>
        /// Uses the PortProfileId setting, so that setting must be present when subnets are
        /// assigned.
        /// </summary>
        public override void SetCustomerSubnets(string customer, SubnetVlan[] subnets)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManager);
                scvmmManager.SetCustomerSubnets(customer, PortProfileId, subnets);
            }
        }

        public override PortProfile[] GetPortProfiles()
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManager);
                return scvmmManager.GetPortProfiles();
            }
        }
        
        public override void SetVirtualNetwork(string customer, string virtualMachineId)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManager);
                scvmmManager.SetVirtualNetwork(customer, virtualMachineId);
            }
        }
        public override VirtualNetworkSubnets[] GetVirtualNetworkSubnets()
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManager);
                return scvmmManager.GetVirtualNetworkSubnets();
            }
        }
        
        public override VirtualNetworkSubnets GetVirtualNetworkSubnetsByName(string name)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var scvmmManager = new ScvmmManager(powerShellManager);
                return scvmmManager.GetVirtualNetworkSubnetsByName(name);
            }
        }

        /// <summary>
        /// Reports that library-ISO DVD operations are available; the overrides below implement
        /// them through the SCVMM library.
        /// </summary>
        public override bool IsExtendedDvdOperationsSupported()
        {
            return true;
        }

        /// <summary>
        /// Only ISOs in the "Normal" state are offered. Their SCVMM ID is the value InsertDvd later
        /// expects.
        /// </summary>
        public override LibraryItem[] GetLibraryIsoImages()
        {
            var command = new Command("Get-SCISO");
            using (var powerShellManager = CreateScVmmPsManager())
            {
                return powerShellManager.Execute(command)
                    .Where(r => r.GetString("State") == "Normal")
                    .Select(r => new LibraryItem
                    {
                        Id = r.GetString("ID"),
                        Path = r.GetString("SharePath"),
                        Name = r.GetString("Name")
                    })
                    .ToArray();
            }
        }

        /// <summary>
        /// The drive is found by VM name and the result is the inserted ISO's SCVMM ID, or null
        /// when no ISO is attached. The ISO object is read dynamically because its type comes from
        /// the SCVMM module.
        /// </summary>
        public override string? GetInsertedDvd(string virtualMachineId, string virtualMachineName)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var drive = GetVmDvdDrive(powerShellManager, virtualMachineName);
                dynamic? iso = drive?.GetProperty<object?>("ISO");
                if (iso == null)
                {
                    return null;
                }
                return iso.ID.ToString();
            }
        }

        /// <summary>
        /// Same lookup as GetInsertedDvd, but returns the ISO's ID, name and share path together.
        /// </summary>
        public override LibraryItem? GetInsertedDvdEx(string virtualMachineName)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var drive = GetVmDvdDrive(powerShellManager, virtualMachineName);
                dynamic? iso = drive?.GetProperty<object?>("ISO");
                if (iso == null)
                {
                    return null;
                }
                return new LibraryItem
                {
                    Id = iso.ID.ToString(),
                    Name = iso.Name,
                    Path = iso.SharePath
                };
            }
        }
        
        /// <summary>
        /// isoPath is used as an SCVMM ISO ID, not a file path. The drive and the ISO are both
        /// resolved before Set-SCVirtualDVDDrive receives the live objects. Errors surface as
        /// exceptions, so the success result means the command returned.
        /// </summary>
        public override JobResult InsertDvd(string virtualMachineId, string virtualMachineName, string isoPath)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var drive = GetVmDvdDrive(powerShellManager, virtualMachineName);
                if (drive == null)
                {
                    throw new InvalidOperationException("There are no DVD for virtual machine Id " + virtualMachineName);
                }

                var iso = GetLibraryIso(powerShellManager, isoPath);
                if (iso == null)
                {
                    throw new InvalidOperationException("There are no ISO image Id " + isoPath + " in library");
                }
                
                var command = new Command("Set-SCVirtualDVDDrive");
                command.Parameters.Add("VirtualDVDDrive", drive);
                command.Parameters.Add("ISO", iso);
                powerShellManager.Execute(command, true);
                return JobHelper.CreateSuccessResult();
            }
        }

        public override JobResult EjectDvd(string virtualMachineId, string virtualMachineName)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var drive = GetVmDvdDrive(powerShellManager, virtualMachineName);
                if (drive == null)
                {
                    throw new InvalidOperationException("There are no DVD for virtual machine " + virtualMachineName);
                }

                // The NoMedia switch detaches whatever is mounted; no ISO lookup is needed.
                var command = new Command("Set-SCVirtualDVDDrive");
                command.Parameters.Add("VirtualDVDDrive", drive);
                command.Parameters.Add("NoMedia", System.Management.Automation.SwitchParameter.Present);
                powerShellManager.Execute(command, true);
                return JobHelper.CreateSuccessResult();
            }
        }

        /// <summary>
        /// Returns the first ISO with this ID, or null when the library has none.
        /// </summary>
        private static System.Management.Automation.PSObject? GetLibraryIso(PowerShellManager powerShellManager, string isoPath)
        {
            var command = new Command("Get-SCISO");
            command.Parameters.Add("ID", isoPath);
            return powerShellManager.Execute(command).FirstOrDefault();
        }
        
        /// <summary>
        /// Never returns null: it throws when the VM or its DVD drive is missing. When a VM has
        /// several drives, the first one returned is used.
        /// </summary>
        private static System.Management.Automation.PSObject GetVmDvdDrive(PowerShellManager powerShellManager, string virtualMachineName)
        {
            var vm = GetVm(powerShellManager, virtualMachineName);
            if (vm == null)
            {
                throw new InvalidOperationException("Virtual machine " + virtualMachineName + " not found");
            }

            var command = new Command("Get-SCVirtualDVDDrive");
            command.Parameters.Add("VM", vm);
            var drive = powerShellManager.Execute(command).FirstOrDefault();
            if (drive == null)
            {
                throw new InvalidOperationException("Can't get DVD drive for virtual machine " + virtualMachineName 
                                                    + " ");
            }
            return drive;
        }

        /// <summary>
        /// Looks the VM up by name; if several SCVMM VMs share the name, the first returned is
        /// used.
        /// </summary>
        private static System.Management.Automation.PSObject? GetVm(PowerShellManager powerShellManager, string virtualMachineName)
        {
            var command = new Command("Get-SCVirtualMachine");
            command.Parameters.Add("Name", virtualMachineName);
            return powerShellManager.Execute(command).FirstOrDefault();
        }
        
        /// <summary>
        /// Each returned availability set name is converted with ToString.
        /// </summary>
        public override string[] GetAvailabilitySets()
        {
            var command = new Command("Get-SCAvailabilitySetName");
            using (var powerShellManager = CreateScVmmPsManager())
            {
                return powerShellManager.Execute(command)
                    .Select(o => o.ToString())
                    .ToArray();
            }
        }

        /// <summary>
        /// Fetches the VM object first because Set-SCVirtualMachine takes the VM itself. The VM
        /// must exist, since an empty result makes indexing throw. sets must not be null because it
        /// is converted to a list.
        /// </summary>
        public override void SetAvailabilitySet(string virtualMachineName, string[] sets)
        {
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var command = new Command("Get-SCVirtualMachine");
                command.Parameters.Add("Name", virtualMachineName);
                
                var setCommand = new Command("Set-SCVirtualMachine");
                setCommand.Parameters.Add("VM", powerShellManager.Execute(command)[0]); 
                setCommand.Parameters.Add("AvailabilitySetNames", sets.ToList());
                powerShellManager.Execute(setCommand);
            }
        }

        /// <summary>
        /// Returns null when the VM is not found or when AvailabilitySetNames is not a
        /// List&lt;string&gt;.
        /// </summary>
        public override string[]? GetVmAvailabilitySets(string virtualMachineName)
        {
            var command = new Command($"Get-SCVirtualMachine -Name {QuotePsLiteral(virtualMachineName)} " +
                                      $"| Select-Object -Property AvailabilitySetNames", isScript: true);
            using (var powerShellManager = CreateScVmmPsManager())
            {
                var results = powerShellManager.Execute(command);
                var result = results.FirstOrDefault();
                return (result?.Properties["AvailabilitySetNames"].Value as List<string>)?.ToArray();
            }
        }

        /// <summary>
        /// Skips null or empty sets. Failures are only logged as a warning, so VM creation still
        /// completes without the sets.
        /// </summary>
        private void SetAvailabilitySetsForNewVm(VirtualMachine virtualMachine)
        {
            if (virtualMachine.AvailabilitySets is {Length: > 0})
            {
                try
                {
                    SetAvailabilitySet(virtualMachine.Name, virtualMachine.AvailabilitySets);
                }
                catch (Exception ex)
                {
                    HyperVLog.LogWarning("Failed to set availability sets:" + ex);
                }
            }
        }
    }
}
