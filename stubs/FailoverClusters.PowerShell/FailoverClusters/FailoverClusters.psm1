# Stand-in for the FailoverClusters PowerShell module (Windows Server failover clustering), for running the ElraLia
# 2016 provider's Storage Spaces Direct paths off Windows: a cluster's groups (its file server roles, as the cluster's
# file names them: Groups, each with its GroupType and OwnerNode) and resources (a volume's disk, which the Storage
# stand-in's New-Volume makes "Cluster Virtual Disk (<volume>)"), read, moved to a group and renamed. The cluster is
# kept in the JSON file that the Storage stand-in keeps it in: S2D_STUB_DATA, else s2d.json beside that module. A name
# not there is an error written (not thrown).

function Get-S2DStorePath {
    if ($env:S2D_STUB_DATA) { $env:S2D_STUB_DATA } else { Join-Path $PSScriptRoot '../../Storage.PowerShell/Storage/s2d.json' }
}

function Read-ClusterStore {
    $path = Get-S2DStorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    foreach ($k in 'Groups', 'Resources') { if (-not $data[$k]) { $data[$k] = @{} } }
    $data
}

function Save-ClusterStore($store) {
    ConvertTo-Json -Depth 8 -InputObject $store | Set-Content -Path (Get-S2DStorePath)
}

function Write-ClusterError([string]$Message) {
    $PSCmdlet.WriteError([Management.Automation.ErrorRecord]::new([Exception]::new($Message), 'ClusterObjectNotFound', 'ObjectNotFound', $null))
}

function Get-ClusterGroup {
    [CmdletBinding()]
    param([string]$Name = '*', [string]$Cluster)
    $found = @((Read-ClusterStore).Groups.Values | Where-Object { $_.Name -like $Name } | Sort-Object { $_.Name })
    if (-not $found -and $Name -notmatch '\*') { Write-ClusterError "The cluster group '$Name' was not found."; return }
    foreach ($g in $found) {
        [pscustomobject]@{ Name = $g.Name; GroupType = $g.GroupType; OwnerNode = $g.OwnerNode; State = $(if ($g.State) { $g.State } else { 'Online' }) }
    }
}

# A resource as Get-ClusterResource gives it: setting its Name renames it in the cluster's file. A .NET type, since the
# provider reads the properties after its runspace is gone (a script property could not be read there).
$ResourceType = @'
namespace TalleRexStandIn
{
    public class ClusterResource
    {
        private string _name;
        public string StorePath { get; set; }
        public string OwnerGroup { get; set; }
        public string ResourceType { get; set; }
        public string State { get; set; }
        public ClusterResource(string storePath, string name) { StorePath = storePath; _name = name; }
        public string Name
        {
            get { return _name; }
            set
            {
                var store = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(StorePath));
                var resources = store["Resources"].AsObject();
                if (resources.ContainsKey(value)) throw new System.InvalidOperationException("A cluster resource named '" + value + "' already exists.");
                var resource = resources[_name];
                resources.Remove(_name);
                resource["Name"] = value;
                resources[value] = resource;
                System.IO.File.WriteAllText(StorePath, store.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
                _name = value;
            }
        }
    }
}
'@

function Get-ClusterResource {
    [CmdletBinding()]
    param([string]$Name = '*', [string]$Cluster)
    $found = @((Read-ClusterStore).Resources.Values | Where-Object { $_.Name -like $Name } | Sort-Object { $_.Name })
    if (-not $found -and $Name -notmatch '\*') { Write-ClusterError "The cluster resource '$Name' was not found."; return }
    if (-not ('TalleRexStandIn.ClusterResource' -as [type])) { Add-Type -TypeDefinition $ResourceType -ReferencedAssemblies System.Text.Json, System.Runtime, System.Collections, System.IO.FileSystem }
    foreach ($r in $found) {
        $o = [TalleRexStandIn.ClusterResource]::new((Get-S2DStorePath), $r.Name)
        $o.OwnerGroup = $r.OwnerGroup; $o.ResourceType = $r.ResourceType; $o.State = $(if ($r.State) { $r.State } else { 'Online' })
        $o
    }
}

function Move-ClusterResource {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$Group, [string]$Cluster)
    $store = Read-ClusterStore
    $r = $store.Resources[$Name]
    if (-not $r) { Write-ClusterError "The cluster resource '$Name' was not found."; return }
    if (-not $store.Groups[$Group]) { Write-ClusterError "The cluster group '$Group' was not found."; return }
    $r.OwnerGroup = $Group
    Save-ClusterStore $store
    [pscustomobject]@{ Name = $r.Name; OwnerGroup = $Group; ResourceType = $r.ResourceType; State = $r.State }
}
