# Stand-in for the MicrosoftTeams PowerShell module (Microsoft's cloud), for running the Teams jobs of the Microsoft
# Online provider (its TeamsRunspaceCache imports MicrosoftTeams and calls Connect-MicrosoftTeams with the tenant
# application's certificate) off the cloud. It answers only the cmdlets that the provider's Teams user and user plan
# paths call: Connect-/Disconnect-MicrosoftTeams, Get-CsOnlineUser, and for each policy kind Get-, New-, Set- and
# Grant-<kind> (a list setting given as @{add=..}/@{remove=..} is added to or taken from), Set-CsOnlinePstnUsage,
# New-CsVoiceNormalizationRule and New-CsTeamsEmergencyNumber; and the direct routing that the voice PBX's tenant page
# makes and reads back: New-/Get-CsOnlinePSTNGateway, New-/Get-CsOnlineVoiceRoute and Get-CsOnlinePstnUsage.
# One tenant: TenantId is taken and ignored. Users, policies, gateways and routes are kept in a JSON file:
# TEAMS_STUB_DATA, else teams.json beside this module; its Users (UserPrincipalName, DisplayName, ObjectId,
# SipAddress, LineUri) are the tenant's Teams users, written there by whoever plays the tenant.

# Policy kinds; a user's property of a kind is its name without 'Cs'. Those of $ObjectKinds show on a user as
# an object with Name and Authority, the others as the policy's name.
$Kinds = 'CsCallingLineIdentity', 'CsTeamsCallingPolicy', 'CsTeamsCallParkPolicy', 'CsTeamsChannelsPolicy',
    'CsTeamsMeetingBroadcastPolicy', 'CsTeamsMeetingPolicy', 'CsTeamsMessagingPolicy', 'CsTeamsUpdateManagementPolicy',
    'CsTeamsEmergencyCallingPolicy', 'CsTenantDialPlan', 'CsOnlineVoiceRoutingPolicy', 'CsTeamsEmergencyCallRoutingPolicy'
$ObjectKinds = 'CsTeamsCallingPolicy', 'CsTeamsEmergencyCallingPolicy', 'CsTenantDialPlan', 'CsOnlineVoiceRoutingPolicy',
    'CsTeamsEmergencyCallRoutingPolicy'
# The list settings of a kind, empty in a new policy.
$ListSettings = @{ CsTenantDialPlan = 'NormalizationRules'; CsOnlineVoiceRoutingPolicy = 'OnlinePstnUsages'
    CsTeamsEmergencyCallRoutingPolicy = 'EmergencyNumbers' }
$script:Connected = $false

function Get-StorePath {
    if ($env:TEAMS_STUB_DATA) { $env:TEAMS_STUB_DATA } else { Join-Path $PSScriptRoot 'teams.json' }
}

function Read-Store {
    $path = Get-StorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ Users = @($data.Users | Where-Object { $_ }); Policies = @($data.Policies | Where-Object { $_ })
        PstnUsages = @($data.PstnUsages | Where-Object { $_ }); Gateways = @($data.Gateways | Where-Object { $_ })
        VoiceRoutes = @($data.VoiceRoutes | Where-Object { $_ }) }
}

function Save-Store($store) {
    ConvertTo-Json -Depth 6 -InputObject @{ Users = @($store.Users); Policies = @($store.Policies); PstnUsages = @($store.PstnUsages)
        Gateways = @($store.Gateways); VoiceRoutes = @($store.VoiceRoutes) } |
        Set-Content -Path (Get-StorePath)
}

function Assert-Connected {
    if (-not $script:Connected) { throw 'You must call the Connect-MicrosoftTeams cmdlet before calling any other cmdlets.' }
}

# Named arguments of a plain function ($args: '-Name:' or '-Name' then its value; a name with none is a switch).
function ConvertFrom-Arguments([object[]]$Arguments) {
    $named = [ordered]@{}
    for ($i = 0; $i -lt $Arguments.Count; $i++) {
        if ($Arguments[$i] -is [string] -and $Arguments[$i] -match '^-(\w+):?$') {
            $name = $Matches[1]
            if ($i + 1 -lt $Arguments.Count -and -not ($Arguments[$i + 1] -is [string] -and $Arguments[$i + 1] -match '^-\w+:?$')) {
                $named[$name] = $Arguments[++$i]
            } else { $named[$name] = $true }
        } elseif (-not $named.Contains('Identity')) { $named['Identity'] = $Arguments[$i] }
    }
    $named
}

function Connect-MicrosoftTeams {
    param([System.Security.Cryptography.X509Certificates.X509Certificate2]$Certificate, [string]$ApplicationId, [string]$TenantId)
    if (-not $Certificate -or -not $ApplicationId -or -not $TenantId) { throw 'Connect-MicrosoftTeams: Certificate, ApplicationId and TenantId are required.' }
    $script:Connected = $true
    [pscustomobject]@{ Account = $ApplicationId; TenantId = $TenantId; Environment = 'AzureCloud' }
}

function Disconnect-MicrosoftTeams { $script:Connected = $false }

# A user as Get-CsOnlineUser shows it.
function Out-User($user) {
    $out = [ordered]@{ Identity = $user.ObjectId; ObjectId = $user.ObjectId; UserPrincipalName = $user.UserPrincipalName
        DisplayName = $user.DisplayName; SipAddress = $user.SipAddress; LineUri = $user.LineUri }
    foreach ($kind in $Kinds) {
        $name = $user.($kind.Substring(2))
        $out[$kind.Substring(2)] = if (-not $name) { $null }
            elseif ($ObjectKinds -contains $kind) { @{ Name = $name; Authority = 'Tenant' } }
            else { $name }
    }
    [pscustomobject]$out
}

function Get-CsOnlineUser {
    param([string]$Identity)
    Assert-Connected
    $users = (Read-Store).Users
    if ($Identity) {
        $users = @($users | Where-Object { $_.ObjectId -eq $Identity -or $_.UserPrincipalName -eq $Identity })
        if (-not $users) { Write-Error "Management object not found for identity '$Identity'."; return }
    }
    foreach ($user in $users) { Out-User $user }
}

# Get-<kind> -Identity: Global always is; another name only once it is made. Without -Identity: Global and those made.
function Get-TeamsPolicy([string]$Kind, [string]$Identity) {
    Assert-Connected
    if (-not $Identity) {
        [pscustomobject]@{ Identity = 'Global' }
        foreach ($policy in (Read-Store).Policies | Where-Object { $_.Kind -eq $Kind }) { $policy.Settings | Add-Member -PassThru -Force Identity "Tag:$($policy.Name)" }
        return
    }
    $name = $Identity -replace '^Tag:', ''
    $policy = (Read-Store).Policies | Where-Object { $_.Kind -eq $Kind -and $_.Name -eq $name } | Select-Object -First 1
    if ($policy) { $policy.Settings | Add-Member -PassThru -Force Identity "Tag:$name" }
    elseif ($name -eq 'Global') { [pscustomobject]@{ Identity = 'Global' } }
    else { Write-Error "Cannot get policy '$name' of $Kind, because it does not exist." }
}

# New-<kind> and Set-<kind>: the settings given; a list setting given as @{add=..} or @{remove=..} changes the list.
function Set-TeamsPolicy([string]$Kind, [bool]$New, [object[]]$Arguments) {
    Assert-Connected
    $named = ConvertFrom-Arguments $Arguments
    $name = "$($named['Identity'])" -replace '^Tag:', ''
    $named.Remove('Identity')
    $store = Read-Store
    $policy = $store.Policies | Where-Object { $_.Kind -eq $Kind -and $_.Name -eq $name } | Select-Object -First 1
    if ($New -and $policy) { Write-Error "A policy '$name' of $Kind already exists."; return }
    if (-not $New -and -not $policy) { Write-Error "Cannot set policy '$name' of $Kind, because it does not exist."; return }
    if (-not $policy) {
        $policy = [pscustomobject]@{ Kind = $Kind; Name = $name; Settings = [pscustomobject]@{} }
        if ($ListSettings[$Kind]) { $policy.Settings | Add-Member $ListSettings[$Kind] @() }
        $store.Policies = @($store.Policies) + $policy
    }
    foreach ($key in $named.Keys) {
        $value = $named[$key]
        if ($key -in 'WhatIf', 'Confirm', 'Force') { continue }
        if ($value -is [hashtable]) {
            $list = @($policy.Settings.$key | Where-Object { $_ })
            foreach ($item in @($value['remove'])) {
                if ($null -ne $item) { $json = ConvertTo-Json -Compress -Depth 3 $item; $list = @($list | Where-Object { (ConvertTo-Json -Compress -Depth 3 $_) -ne $json }) }
            }
            foreach ($item in @($value['add'])) { if ($null -ne $item) { $list += $item } }
            $value = $list
        }
        $policy.Settings | Add-Member -Force $key $value
    }
    Save-Store $store
}

# Grant-<kind> -Identity <user> -PolicyName <name>: an empty name takes the user back to Global.
function Grant-TeamsPolicy([string]$Kind, [string]$Identity, [string]$PolicyName, [switch]$WhatIf) {
    Assert-Connected
    $store = Read-Store
    $user = $store.Users | Where-Object { $_.UserPrincipalName -eq $Identity -or $_.ObjectId -eq $Identity } | Select-Object -First 1
    if (-not $user) { Write-Error "Management object not found for identity '$Identity'."; return }
    if ($PolicyName -and -not ($store.Policies | Where-Object { $_.Kind -eq $Kind -and $_.Name -eq $PolicyName })) {
        Write-Error "Cannot grant policy '$PolicyName' of $Kind, because it does not exist."; return
    }
    if ($WhatIf) { return }
    $user | Add-Member -Force $Kind.Substring(2) $(if ($PolicyName) { $PolicyName } else { $null })
    Save-Store $store
}

foreach ($kind in $Kinds) {
    Set-Item "function:script:Get-$kind" ([scriptblock]::Create("param([string]`$Identity) Get-TeamsPolicy '$kind' `$Identity"))
    Set-Item "function:script:New-$kind" ([scriptblock]::Create("Set-TeamsPolicy '$kind' `$true `$args"))
    Set-Item "function:script:Set-$kind" ([scriptblock]::Create("Set-TeamsPolicy '$kind' `$false `$args"))
    Set-Item "function:script:Grant-$kind" ([scriptblock]::Create("param([string]`$Identity, [string]`$PolicyName, [switch]`$WhatIf) Grant-TeamsPolicy '$kind' `$Identity `$PolicyName -WhatIf:`$WhatIf"))
}

function Set-CsOnlinePstnUsage {
    param([hashtable]$Usage, [string]$Identity)
    Assert-Connected
    $store = Read-Store
    $store.PstnUsages = @(@($store.PstnUsages) + @($Usage['add']) | Where-Object { $_ -and $_ -notin @($Usage['remove']) } | Select-Object -Unique)
    Save-Store $store
}

function New-CsVoiceNormalizationRule {
    param([string]$Parent, [string]$Description, [string]$Pattern, [string]$Translation, [string]$Name,
        [bool]$IsInternalExtension, [switch]$InMemory)
    [pscustomobject]@{ Name = $Name; Description = $Description; Pattern = $Pattern; Translation = $Translation; IsInternalExtension = $IsInternalExtension }
}

function New-CsTeamsEmergencyNumber {
    param([string]$EmergencyDialString, [string]$EmergencyDialMask, [string]$OnlinePSTNUsage)
    [pscustomobject]@{ EmergencyDialString = $EmergencyDialString; EmergencyDialMask = $EmergencyDialMask; OnlinePstnUsage = $OnlinePSTNUsage }
}

# The tenant-wide (Global) list of PSTN usages that Set-CsOnlinePstnUsage keeps.
function Get-CsOnlinePstnUsage {
    param([string]$Identity = 'Global')
    Assert-Connected
    if ($Identity -ne 'Global') { Write-Error "Cannot find PSTN usage '$Identity'."; return }
    [pscustomobject]@{ Identity = 'Global'; Usage = @((Read-Store).PstnUsages) }
}

# A gateway is known by its FQDN (its Identity); the settings not given take the service's defaults.
function New-CsOnlinePSTNGateway {
    param([Parameter(Mandatory)][string]$Identity, [int]$SipSignalingPort, [bool]$ForwardPai = $false,
        [bool]$ForwardCallHistory = $false, [bool]$Enabled = $false, [int]$MaxConcurrentSessions, [bool]$SendSipOptions = $true,
        [bool]$MediaBypass = $false, [int]$FailoverTimeSeconds = 10, [string]$FailoverResponseCodes = '408,503,504',
        [string]$GatewaySiteId, [bool]$PidfLoSupported = $false, [bool]$GenerateRingingWhileLocatingUser = $true)
    Assert-Connected
    $store = Read-Store
    if ($store.Gateways | Where-Object { $_.Identity -eq $Identity }) { Write-Error "Gateway '$Identity' already exists."; return }
    if (-not $SipSignalingPort) { Write-Error 'SipSignalingPort is required.'; return }
    $gateway = [pscustomobject]@{ Identity = $Identity; Fqdn = $Identity; SipSignalingPort = $SipSignalingPort; Enabled = $Enabled
        ForwardPai = $ForwardPai; ForwardCallHistory = $ForwardCallHistory; MaxConcurrentSessions = $MaxConcurrentSessions
        SendSipOptions = $SendSipOptions; MediaBypass = $MediaBypass; BypassMode = 'None'; FailoverTimeSeconds = $FailoverTimeSeconds
        FailoverResponseCodes = $FailoverResponseCodes; GatewaySiteId = $GatewaySiteId; PidfLoSupported = $PidfLoSupported
        GenerateRingingWhileLocatingUser = $GenerateRingingWhileLocatingUser }
    $store.Gateways = @($store.Gateways) + $gateway
    Save-Store $store
    $gateway
}

function Get-CsOnlinePSTNGateway {
    param([string]$Identity)
    Assert-Connected
    $gateways = (Read-Store).Gateways
    if ($Identity) {
        $gateways = @($gateways | Where-Object { $_.Identity -eq $Identity })
        if (-not $gateways) { Write-Error "Gateway '$Identity' is not found."; return }
    }
    $gateways
}

# A route sends the numbers that match its pattern to its gateways (each one of the tenant's) for its usages.
function New-CsOnlineVoiceRoute {
    param([Parameter(Mandatory)][string]$Identity, [string]$NumberPattern = '.*', [string[]]$OnlinePstnGatewayList,
        [int]$Priority, [string[]]$OnlinePstnUsages, [string]$Description)
    Assert-Connected
    $store = Read-Store
    if ($store.VoiceRoutes | Where-Object { $_.Identity -eq $Identity }) { Write-Error "Voice route '$Identity' already exists."; return }
    foreach ($gateway in @($OnlinePstnGatewayList)) {
        if (-not ($store.Gateways | Where-Object { $_.Identity -eq $gateway })) { Write-Error "Gateway '$gateway' is not found."; return }
    }
    try { [void][regex]::new($NumberPattern) } catch { Write-Error "NumberPattern '$NumberPattern' is not a valid regular expression."; return }
    $route = [pscustomobject]@{ Identity = $Identity; Name = $Identity; NumberPattern = $NumberPattern; Priority = $Priority
        Description = $Description; OnlinePstnUsages = @($OnlinePstnUsages); OnlinePstnGatewayList = @($OnlinePstnGatewayList) }
    $store.VoiceRoutes = @($store.VoiceRoutes) + $route
    Save-Store $store
    $route
}

function Get-CsOnlineVoiceRoute {
    param([string]$Identity)
    Assert-Connected
    $routes = (Read-Store).VoiceRoutes
    if ($Identity) {
        $routes = @($routes | Where-Object { $_.Identity -eq $Identity })
        if (-not $routes) { Write-Error "Voice route '$Identity' is not found."; return }
    }
    $routes
}

Export-ModuleMember -Function *-*
