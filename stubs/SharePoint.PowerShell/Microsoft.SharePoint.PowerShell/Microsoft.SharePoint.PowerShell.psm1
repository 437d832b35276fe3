# Stand-in for SharePoint Server's PowerShell cmdlets (Microsoft.SharePoint.PowerShell, on a SharePoint farm server),
# with the local accounts cmdlets (Microsoft.PowerShell.LocalAccounts, Windows only) of the server's users and groups,
# for running the SharePoint provider (HostedSharePointServer) off a farm. It answers only the cmdlets and parameters
# that the provider calls. The farm (site collections, web applications, solutions, the server's users and groups)
# is kept in a JSON file: SHAREPOINT_STUB_DATA, else sharepoint.json beside this module. A site collection's content
# is its record: its storage is the size of that record, its backup file that record. A Get- cmdlet that finds
# nothing writes a (non-terminating) error, as SharePoint's do; the other cmdlets throw.

function Get-StorePath {
    if ($env:SHAREPOINT_STUB_DATA) { $env:SHAREPOINT_STUB_DATA } else { Join-Path $PSScriptRoot 'sharepoint.json' }
}

function Read-Store {
    $path = Get-StorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    foreach ($key in 'Sites', 'WebApplications', 'Solutions', 'Users', 'Groups') { if (-not $data[$key]) { $data[$key] = @{} } }
    if (-not $data['Languages']) { $data['Languages'] = @(1033) }
    $data
}

function Save-Store($store) {
    ConvertTo-Json -Depth 8 -InputObject $store | Set-Content -Path (Get-StorePath)
}

function Get-Key([string]$Url) { $Url.TrimEnd('/').ToLowerInvariant() }

function Find-Site($store, [string]$Identity) {
    $s = $store.Sites[(Get-Key $Identity)]
    if (-not $s) { throw "Cannot find an SPSite object with Id or Url: $Identity." }
    $s
}

function Get-Storage($s) {
    $copy = @{} + $s
    $copy.Remove('Storage')
    [System.Text.Encoding]::UTF8.GetByteCount((ConvertTo-Json -Depth 5 -Compress -InputObject $copy))
}

function Out-Site($s) {
    [pscustomobject]@{
        Url = $s.Url
        Owner = [pscustomobject]@{ UserLogin = $s.OwnerLogin; DisplayName = $s.OwnerName; Email = $s.OwnerEmail }
        RootWeb = [pscustomobject]@{ Title = $s.Title; Description = $s.Description; Language = [int]$s.Language }
        Quota = [pscustomobject]@{ StorageMaximumLevel = [long]$s.MaxSize; StorageWarningLevel = [long]$s.WarningSize }
        Usage = [pscustomobject]@{ Storage = [long](Get-Storage $s) }
        UserAccountDirectoryPath = $s.UserAccountDirectoryPath
    }
}

function Get-SPWebTemplate {
    [CmdletBinding()] param()
    foreach ($l in (Read-Store).Languages) { [pscustomobject]@{ Name = 'STS#0'; Title = 'Team Site'; LocaleId = [int]$l } }
}

function Get-SPSite {
    [CmdletBinding()] param([string]$Identity, [string]$Limit)
    $store = Read-Store
    if ($Identity) {
        $s = $store.Sites[(Get-Key $Identity)]
        if (-not $s) { Write-Error "Cannot find an SPSite object with Id or Url: $Identity."; return }
        return Out-Site $s
    }
    $store.Sites.Values | Sort-Object { $_.Url } | ForEach-Object { Out-Site $_ }
}

function New-SPSite {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Url, [Parameter(Mandatory)][string]$OwnerAlias, [string]$OwnerEmail, [string]$Name,
        [string]$Description, [int]$Language = 1033, [string]$Template)
    $store = Read-Store
    $key = Get-Key $Url
    if ($store.Sites[$key]) { throw "Another site already exists at $Url. Delete this site before attempting to create a new site with the same URL." }
    if ($store.Languages -notcontains $Language) { throw "The language $Language is not installed on the farm." }
    $s = @{ Url = $Url.TrimEnd('/'); OwnerLogin = $OwnerAlias; OwnerName = $OwnerAlias; OwnerEmail = $OwnerEmail; Title = $Name
        Description = $Description; Language = $Language; Template = $Template; MaxSize = 0; WarningSize = 0; UserAccountDirectoryPath = '' }
    $store.Sites[$key] = $s
    Save-Store $store
    Out-Site $s
}

function Set-SPSite {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Identity, [Nullable[long]]$MaxSize, [Nullable[long]]$WarningSize, [string]$UserAccountDirectoryPath)
    $store = Read-Store
    $s = Find-Site $store $Identity
    $max = if ($PSBoundParameters.ContainsKey('MaxSize')) { $MaxSize } else { [long]$s.MaxSize }
    $warn = if ($PSBoundParameters.ContainsKey('WarningSize')) { $WarningSize } else { [long]$s.WarningSize }
    if ($max -gt 0 -and $warn -gt $max) { throw 'The warning size must not be larger than the maximum size.' }
    if ($max -gt 0 -and (Get-Storage $s) -gt $max) { throw "The site collection $Identity already uses more than $max bytes." }
    $s.MaxSize = $max; $s.WarningSize = $warn
    if ($PSBoundParameters.ContainsKey('UserAccountDirectoryPath')) { $s.UserAccountDirectoryPath = $UserAccountDirectoryPath }
    Save-Store $store
}

function Remove-SPSite {
    [CmdletBinding(SupportsShouldProcess)] param([Parameter(Mandatory)][string]$Identity)
    $store = Read-Store
    $null = Find-Site $store $Identity
    $store.Sites.Remove((Get-Key $Identity))
    Save-Store $store
}

function Backup-SPSite {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Identity, [Parameter(Mandatory)][string]$Path, [switch]$Force)
    $s = Find-Site (Read-Store) $Identity
    if ((Test-Path $Path) -and -not $Force) { throw "The file $Path exists." }
    ConvertTo-Json -Depth 5 -InputObject @{ SiteBackup = $s } | Set-Content -Path $Path
}

function Restore-SPSite {
    [CmdletBinding(SupportsShouldProcess)] param([Parameter(Mandatory)][string]$Identity, [Parameter(Mandatory)][string]$Path, [switch]$Force)
    $backup = (Get-Content $Path -Raw | ConvertFrom-Json -AsHashtable).SiteBackup
    if (-not $backup) { throw "The file $Path is not a site collection backup." }
    $store = Read-Store
    $key = Get-Key $Identity
    if ($store.Sites[$key] -and -not $Force) { throw "Another site already exists at $Identity. Use -Force to overwrite it." }
    $backup.Url = $Identity.TrimEnd('/')
    $store.Sites[$key] = $backup
    Save-Store $store
}

function New-SPWebApplication {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$Url, [string]$ApplicationPool, [int]$Port)
    $store = Read-Store
    $key = Get-Key $Url
    if ($store.WebApplications[$key]) { throw "A web application already exists at $Url." }
    $store.WebApplications[$key] = @{ Name = $Name; Url = $Url.TrimEnd('/'); ApplicationPool = $ApplicationPool }
    Save-Store $store
    [pscustomobject]@{ Name = $Name; Url = $Url }
}

function Remove-SPWebApplication {
    [CmdletBinding(SupportsShouldProcess)] param([Parameter(Mandatory)][string]$Identity, [switch]$RemoveContentDatabases, [switch]$DeleteIISSite)
    $store = Read-Store
    $key = Get-Key $Identity
    if (-not $store.WebApplications[$key]) { throw "Cannot find an SPWebApplication object with Url: $Identity." }
    $store.WebApplications.Remove($key)
    if ($RemoveContentDatabases) {
        foreach ($k in @($store.Sites.Keys)) { if ($k -eq $key -or $k.StartsWith("$key/")) { $store.Sites.Remove($k) } }
    }
    foreach ($sol in $store.Solutions.Values) { $sol.Deployed = @($sol.Deployed | Where-Object { (Get-Key $_) -ne $key }) }
    Save-Store $store
}

function Out-Solution($sol) { [pscustomobject]@{ Name = $sol.Name; DeployedWebApplications = [string[]]@($sol.Deployed) } }

function Get-SPSolution {
    [CmdletBinding()] param([string]$Identity)
    $store = Read-Store
    if ($Identity) {
        $sol = $store.Solutions[$Identity.ToLowerInvariant()]
        if (-not $sol) { Write-Error "Cannot find an SPSolution object with Id or Name: $Identity."; return }
        return Out-Solution $sol
    }
    $store.Solutions.Values | ForEach-Object { Out-Solution $_ }
}

function Add-SPSolution {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$LiteralPath)
    if (-not (Test-Path $LiteralPath)) { throw "The solution file $LiteralPath is not found." }
    $store = Read-Store
    $name = Split-Path $LiteralPath -Leaf
    if ($store.Solutions[$name.ToLowerInvariant()]) { throw "A solution with the same name $name already exists in the solution store." }
    $store.Solutions[$name.ToLowerInvariant()] = @{ Name = $name; Deployed = @() }
    Save-Store $store
    Out-Solution $store.Solutions[$name.ToLowerInvariant()]
}

function Find-WebApplication($store, [string]$Url) {
    if (-not $store.WebApplications[(Get-Key $Url)]) { throw "Cannot find an SPWebApplication object with Url: $Url." }
}

function Install-SPSolution {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Identity, [string]$WebApplication, [switch]$GACDeployment)
    $store = Read-Store
    $sol = $store.Solutions[$Identity.ToLowerInvariant()]
    if (-not $sol) { throw "Cannot find an SPSolution object with Id or Name: $Identity." }
    Find-WebApplication $store $WebApplication
    if (@($sol.Deployed) -contains $WebApplication.TrimEnd('/')) { throw "The solution $Identity is already deployed to $WebApplication." }
    $sol.Deployed = @($sol.Deployed) + $WebApplication.TrimEnd('/')
    Save-Store $store
}

function Uninstall-SPSolution {
    [CmdletBinding(SupportsShouldProcess)] param([Parameter(Mandatory)][string]$Identity, [string]$WebApplication)
    $store = Read-Store
    $sol = $store.Solutions[$Identity.ToLowerInvariant()]
    if (-not $sol) { throw "Cannot find an SPSolution object with Id or Name: $Identity." }
    $sol.Deployed = @($sol.Deployed | Where-Object { (Get-Key $_) -ne (Get-Key $WebApplication) })
    Save-Store $store
}

function Remove-SPSolution {
    [CmdletBinding(SupportsShouldProcess)] param([Parameter(Mandatory)][string]$Identity)
    $store = Read-Store
    $sol = $store.Solutions[$Identity.ToLowerInvariant()]
    if (-not $sol) { throw "Cannot find an SPSolution object with Id or Name: $Identity." }
    if (@($sol.Deployed).Count -gt 0) { throw "The solution $Identity is deployed; retract it first." }
    $store.Solutions.Remove($Identity.ToLowerInvariant())
    Save-Store $store
}

function Find-Account($table, [string]$Name, [string]$Kind) {
    $a = $table[$Name.ToLowerInvariant()]
    if (-not $a) { throw "$Kind $Name was not found." }
    $a
}

function Get-LocalUser {
    [CmdletBinding()] param([string]$Name)
    $store = Read-Store
    $users = @(if ($Name) { $store.Users[$Name.ToLowerInvariant()] } else { $store.Users.Values })
    if ($Name -and -not $users[0]) { Write-Error "User $Name was not found."; return }
    $users | ForEach-Object { [pscustomobject]@{ Name = $_.Name; FullName = $_.FullName; Description = $_.Description } }
}

function New-LocalUser {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name, [string]$FullName, [string]$Description, [securestring]$Password, [switch]$NoPassword)
    $store = Read-Store
    if ($store.Users[$Name.ToLowerInvariant()] -or $store.Groups[$Name.ToLowerInvariant()]) { throw "The name $Name is already in use." }
    if (-not $Password -and -not $NoPassword) { throw 'A password or -NoPassword is required.' }
    $store.Users[$Name.ToLowerInvariant()] = @{ Name = $Name; FullName = $FullName; Description = $Description; HasPassword = [bool]$Password }
    Save-Store $store
}

function Set-LocalUser {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name, [string]$FullName, [string]$Description, [securestring]$Password)
    $store = Read-Store
    $u = Find-Account $store.Users $Name 'User'
    if ($PSBoundParameters.ContainsKey('FullName')) { $u.FullName = $FullName }
    if ($PSBoundParameters.ContainsKey('Description')) { $u.Description = $Description }
    if ($Password) { $u.HasPassword = $true }
    Save-Store $store
}

function Remove-LocalUser {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name)
    $store = Read-Store
    $null = Find-Account $store.Users $Name 'User'
    $store.Users.Remove($Name.ToLowerInvariant())
    foreach ($g in $store.Groups.Values) { $g.Members = @($g.Members | Where-Object { $_ -ne $Name }) }
    Save-Store $store
}

function Get-LocalGroup {
    [CmdletBinding()] param([string]$Name)
    $store = Read-Store
    $groups = @(if ($Name) { $store.Groups[$Name.ToLowerInvariant()] } else { $store.Groups.Values })
    if ($Name -and -not $groups[0]) { Write-Error "Group $Name was not found."; return }
    $groups | ForEach-Object { [pscustomobject]@{ Name = $_.Name; Description = $_.Description } }
}

function New-LocalGroup {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name, [string]$Description)
    $store = Read-Store
    if ($store.Users[$Name.ToLowerInvariant()] -or $store.Groups[$Name.ToLowerInvariant()]) { throw "The name $Name is already in use." }
    $store.Groups[$Name.ToLowerInvariant()] = @{ Name = $Name; Description = $Description; Members = @() }
    Save-Store $store
}

function Set-LocalGroup {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name, [string]$Description)
    $store = Read-Store
    (Find-Account $store.Groups $Name 'Group').Description = $Description
    Save-Store $store
}

function Remove-LocalGroup {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Name)
    $store = Read-Store
    $null = Find-Account $store.Groups $Name 'Group'
    $store.Groups.Remove($Name.ToLowerInvariant())
    Save-Store $store
}

function Get-LocalGroupMember {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Group)
    @((Find-Account (Read-Store).Groups $Group 'Group').Members) | Where-Object { $_ } | ForEach-Object { [pscustomobject]@{ Name = $_ } }
}

function Add-LocalGroupMember {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Group, [Parameter(Mandatory)][string[]]$Member)
    $store = Read-Store
    $g = Find-Account $store.Groups $Group 'Group'
    foreach ($m in $Member) {
        $null = Find-Account $store.Users $m 'User'
        if (@($g.Members) -contains $m) { throw "$m is already a member of group $Group." }
        $g.Members = @($g.Members) + $m
    }
    Save-Store $store
}

function Remove-LocalGroupMember {
    [CmdletBinding()] param([Parameter(Mandatory)][string]$Group, [Parameter(Mandatory)][string[]]$Member)
    $store = Read-Store
    $g = Find-Account $store.Groups $Group 'Group'
    $g.Members = @($g.Members | Where-Object { $Member -notcontains $_ })
    Save-Store $store
}
