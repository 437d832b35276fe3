# Stand-in for the ActiveDirectory PowerShell module (Windows Server Active Directory, a directory host that is not
# rebuilt here), for running the organization provider (OrganizationProvider) and the RDS provider off Windows. It
# answers only the cmdlets and parameters that those providers' paths call: organizational units (made, found, their
# UPN suffixes, removed with what they hold), users (made, found by identity or filter, attributes replaced and
# cleared, password reset, enabled, disabled, removed; a logon checked through -Credential), groups and their members,
# the objects by logon name, the domain's password policy, an organization's fine-grained password policy applied to
# its group, the computer accounts that the RDS provider moves between OUs, and the group policy objects (GroupPolicy
# module) that the RDS provider makes, links to a collection's OU and gives registry values and permissions, and the
# organization's drive-map GPO (removed with the organization); objects renamed (Rename-ADObject) and policy refreshes recorded. The directory is kept in a JSON file: AD_STUB_DATA, else ad.json beside this module; its objects are
# keyed by distinguished name. A taken logon name, principal name or distinguished name is refused; an identity
# that is not there is an error. A filter takes '*' or clauses "Attribute -eq|-ne|-like 'value'" joined by -and.

function Get-StorePath {
    if ($env:AD_STUB_DATA) { $env:AD_STUB_DATA } else { Join-Path $PSScriptRoot 'ad.json' }
}

# Runs the block on the directory ($args[0]) under a lock, and saves what it changed. Its variables are named apart,
# since the block reads the calling cmdlet's parameters through its scope.
function Use-Store([scriptblock]$Block, [switch]$Save) {
    $__lock = [System.Threading.Mutex]::new($false, 'TalleRexAdStandIn')
    [void]$__lock.WaitOne()
    try {
        $__file = Get-StorePath
        $__store = if (Test-Path $__file) { Get-Content $__file -Raw | ConvertFrom-Json -AsHashtable } else { $null }
        if (-not $__store) { $__store = @{} }
        if (-not $__store.Objects) { $__store.Objects = @{} }
        $__result = & $Block $__store
        if ($Save) { ConvertTo-Json -Depth 8 -InputObject $__store | Set-Content -Path $__file }
        $__result
    }
    finally { $__lock.ReleaseMutex(); $__lock.Dispose() }
}

function Get-Attr($o, [string]$Name) {
    foreach ($k in @($o.Keys)) { if ($k -ieq $Name) { return $o[$k] } }
}

function Set-Attr($o, [string]$Name, $Value) {
    foreach ($k in @($o.Keys)) { if ($k -ieq $Name) { $o.Remove($k) } }
    if ($null -ne $Value) { $o[$Name] = $Value }
}

function Get-Hash([string]$Password) {
    [Convert]::ToHexString([Security.Cryptography.SHA256]::HashData([Text.Encoding]::UTF8.GetBytes($Password)))
}

function Get-Plain($Secure) { [System.Net.NetworkCredential]::new('', $Secure).Password }

function Get-FileTime { [DateTime]::UtcNow.ToFileTimeUtc() }

# The object of the identity: a distinguished name, a logon name (a computer's with or without '$'), a GUID or an
# object that carries its DistinguishedName.
function Find-Object($store, $Identity, [string]$Class) {
    $id = if ($Identity -is [string]) { $Identity } elseif ($Identity.DistinguishedName) { $Identity.DistinguishedName } else { "$Identity" }
    $o = $store.Objects[$id.ToLowerInvariant()]
    if (-not $o) {
        $o = $store.Objects.Values | Where-Object { (Get-Attr $_ 'SamAccountName') -ieq $id -or (Get-Attr $_ 'SamAccountName') -ieq "$id$" -or $_.ObjectGUID -eq $id } |
            Select-Object -First 1
    }
    if (-not $o -or ($Class -and $o.ObjectClass -ne $Class)) { throw "Cannot find an object with identity: '$id' under: '$((Get-Domain $store))'." }
    $o
}

function Get-Domain($store) {
    $dc = $store.Objects.Values | Where-Object { $_.ObjectClass -eq 'organizationalUnit' } | ForEach-Object { $_.DistinguishedName -replace '^.*?(?=DC=)', '' } | Select-Object -First 1
    if ($dc) { $dc } else { 'DC=acme,DC=test' }
}

function Test-Filter($o, [string]$Filter) {
    if (-not $Filter -or $Filter.Trim() -eq '*') { return $true }
    foreach ($clause in ($Filter -split '\s+-and\s+')) {
        if ($clause -notmatch "^\s*\(?\s*(\S+)\s+-(eq|ne|like)\s+'((?:[^']|'')*)'\s*\)?\s*$") { throw "The filter '$Filter' is not understood." }
        $name, $op, $want = $Matches[1], $Matches[2], ($Matches[3] -replace "''", "'")
        $values = @(Get-Attr $o $name | ForEach-Object { "$_" })
        $hit = switch ($op) { 'eq' { $values -contains $want } 'ne' { $values -notcontains $want } 'like' { @($values | Where-Object { $_ -like $want }).Count -gt 0 } }
        if (-not $hit) { return $false }
    }
    $true
}

function Select-Objects($store, [string]$Class, [string]$Filter, [string]$SearchBase, [string]$SearchScope) {
    $base = if ($SearchBase) { $SearchBase.ToLowerInvariant() }
    $store.Objects.GetEnumerator() | Where-Object {
        (-not $Class -or $_.Value.ObjectClass -eq $Class) -and
        (-not $base -or $_.Key -eq $base -or ($_.Key.EndsWith(",$base") -and ($SearchScope -ne 'OneLevel' -or $_.Key.Substring($_.Key.IndexOf(',') + 1) -eq $base))) -and
        (Test-Filter $_.Value $Filter)
    } | ForEach-Object { $_.Value } | Sort-Object { $_.DistinguishedName }
}

# The object as the cmdlets give it: its attributes (not its password), with Enabled, LockedOut and the password's
# expiry computed as the directory does.
function Out-Object($store, $o) {
    $out = [ordered]@{}
    foreach ($k in $o.Keys) { if ($k -notin 'PasswordHash', 'MemberTtl') { $out[$k] = $o[$k] } }
    if ($o.ObjectClass -eq 'user') {
        $out.LockedOut = [bool]$o.LockedOut
        $maxAge = (Get-Policy $store).MaxPasswordAge
        $out['msDS-UserPasswordExpiryTimeComputed'] = if ($o.PasswordNeverExpires -or $o.pwdLastSet -eq '0' -or -not $o.PasswordLastSet) { [long]::MaxValue }
            else { ([DateTime]$o.PasswordLastSet).AddDays($maxAge).ToFileTimeUtc() }
    }
    [pscustomobject]$out
}

function New-Object-In($store, [string]$Class, [string]$Name, [string]$Path, [hashtable]$Attributes) {
    $dn = "$(if ($Class -eq 'organizationalUnit') { 'OU' } else { 'CN' })=$Name,$Path"
    if ($store.Objects[$dn.ToLowerInvariant()]) { throw "An attempt was made to add an object to the directory with a name that is already in use: $dn" }
    $sam = $Attributes.SamAccountName
    if ($sam -and ($store.Objects.Values | Where-Object { (Get-Attr $_ 'SamAccountName') -ieq $sam })) { throw "The specified account already exists: $sam" }
    $upn = $Attributes.UserPrincipalName
    if ($upn -and ($store.Objects.Values | Where-Object { (Get-Attr $_ 'UserPrincipalName') -ieq $upn })) { throw "The specified user principal name is already in use: $upn" }
    $now = [DateTime]::UtcNow.ToString('o')
    $o = @{ ObjectClass = $Class; DistinguishedName = $dn; Name = $Name; ObjectGUID = [guid]::NewGuid().ToString(); whenCreated = $now; whenChanged = $now }
    if ($Class -in 'user', 'group') { $o.objectSid = "S-1-5-21-1004336348-1177238915-682003330-$(1100 + $store.Objects.Count)" }
    foreach ($k in $Attributes.Keys) { if ($null -ne $Attributes[$k]) { $o[$k] = $Attributes[$k] } }
    $store.Objects[$dn.ToLowerInvariant()] = $o
    $o
}

# Writes -Replace/-Add/-Remove/-Clear attribute changes on the object.
function Update-Attributes($o, $Replace, $Add, $Remove, $Clear) {
    if ($Replace) { foreach ($k in @($Replace.Keys)) { Set-Attr $o $k $Replace[$k] } }
    if ($Add) { foreach ($k in @($Add.Keys)) { Set-Attr $o $k @(@(Get-Attr $o $k) + @($Add[$k]) | Where-Object { $null -ne $_ } | Select-Object -Unique) } }
    if ($Remove) { foreach ($k in @($Remove.Keys)) { Set-Attr $o $k @(@(Get-Attr $o $k) | Where-Object { $_ -notin @($Remove[$k]) }) } }
    foreach ($k in @($Clear)) { if ($k) { Set-Attr $o $k $null } }
    $o.whenChanged = [DateTime]::UtcNow.ToString('o')
}

# Removes the objects at or below the name, and their memberships.
function Remove-Objects($store, [string]$Dn, [switch]$Recursive) {
    $key = $Dn.ToLowerInvariant()
    $gone = @($store.Objects.Keys | Where-Object { $_ -eq $key -or $_.EndsWith(",$key") })
    if (-not $Recursive -and $gone.Count -gt 1) { throw "The directory service can perform the requested operation only on a leaf object: $Dn" }
    foreach ($k in $gone) { $store.Objects.Remove($k) }
    foreach ($g in $store.Objects.Values) { if ($g.member) { $g.member = @(@($g.member) | Where-Object { $gone -notcontains $_.ToLowerInvariant() }) } }
}

function Get-Policy($store) {
    $p = @{ MinPasswordLength = 7; ComplexityEnabled = $true; PasswordHistoryCount = 24; MaxPasswordAge = 42; MinPasswordAge = 1; LockoutThreshold = 0; LockoutDuration = 10; LockoutObservationWindow = 10 }
    if ($store.PasswordPolicy) { foreach ($k in $store.PasswordPolicy.Keys) { $p[$k] = $store.PasswordPolicy[$k] } }
    $p
}

# ---------------------------------------------------------------- organizational units

function Get-ADOrganizationalUnit {
    [CmdletBinding()]
    param([string]$Filter, [string]$Identity, [string]$SearchBase, [string]$SearchScope, [string[]]$Properties)
    Use-Store {
        param($store)
        if ($Identity) { Out-Object $store (Find-Object $store $Identity 'organizationalUnit') }
        else { Select-Objects $store 'organizationalUnit' $Filter $SearchBase $SearchScope | ForEach-Object { Out-Object $store $_ } }
    }
}

function New-ADOrganizationalUnit {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$Path, [bool]$ProtectedFromAccidentalDeletion = $true)
    Use-Store -Save { param($store) $null = New-Object-In $store 'organizationalUnit' $Name $Path @{ ProtectedFromAccidentalDeletion = $ProtectedFromAccidentalDeletion } }
}

function Set-ADOrganizationalUnit {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Identity, [hashtable]$Add, [hashtable]$Remove, [hashtable]$Replace, [string[]]$Clear)
    Use-Store -Save { param($store) Update-Attributes (Find-Object $store $Identity 'organizationalUnit') $Replace $Add $Remove $Clear }
}

function Remove-ADOrganizationalUnit {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)][string]$Identity, [switch]$Recursive)
    Use-Store -Save {
        param($store)
        $ou = Find-Object $store $Identity 'organizationalUnit'
        if ($ou.ProtectedFromAccidentalDeletion) { throw "Access is denied: $($ou.DistinguishedName) is protected from accidental deletion." }
        Remove-Objects $store $ou.DistinguishedName -Recursive:$Recursive
    }
}

# ---------------------------------------------------------------- users

function New-ADUser {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [string]$SamAccountName, [string]$UserPrincipalName, [string]$DisplayName, [Parameter(Mandatory)][string]$Path,
        [securestring]$AccountPassword, [bool]$Enabled = $false, [bool]$PasswordNeverExpires = $false, [bool]$CannotChangePassword = $false, [string]$LogonWorkstations)
    Use-Store -Save {
        param($store)
        $now = [DateTime]::UtcNow.ToString('o')
        $null = New-Object-In $store 'user' $Name $Path @{ SamAccountName = $(if ($SamAccountName) { $SamAccountName } else { $Name }); UserPrincipalName = $UserPrincipalName
            displayName = $DisplayName; Enabled = ($Enabled -and $AccountPassword); PasswordNeverExpires = $PasswordNeverExpires; CannotChangePassword = $CannotChangePassword
            userWorkstations = $LogonWorkstations; PasswordHash = $(if ($AccountPassword) { Get-Hash (Get-Plain $AccountPassword) }); PasswordLastSet = $now; pwdLastSet = "$(Get-FileTime)" }
    }
}

function Get-ADUser {
    [CmdletBinding()]
    param([string]$Identity, [string]$Filter, [string]$SearchBase, [string[]]$Properties, [pscredential]$Credential)
    Use-Store {
        param($store)
        if ($Credential) {
            # The directory answers only to a valid logon (principal name or logon name, the password, an enabled account).
            $who = $Credential.UserName
            $logon = $store.Objects.Values | Where-Object { $_.ObjectClass -eq 'user' -and ((Get-Attr $_ 'UserPrincipalName') -ieq $who -or (Get-Attr $_ 'SamAccountName') -ieq ($who -replace '^.*\\', '')) } | Select-Object -First 1
            if (-not $logon -or -not $logon.Enabled -or $logon.PasswordHash -ne (Get-Hash $Credential.GetNetworkCredential().Password)) { throw 'The server has rejected the client credentials.' }
        }
        if ($Identity) { Out-Object $store (Find-Object $store $Identity 'user') }
        else { Select-Objects $store 'user' $Filter $SearchBase | ForEach-Object { Out-Object $store $_ } }
    }
}

function Set-ADUser {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity, [hashtable]$Replace, [hashtable]$Add, [hashtable]$Remove, [string[]]$Clear, [string]$UserPrincipalName,
        [Nullable[bool]]$PasswordNeverExpires, [Nullable[bool]]$ChangePasswordAtLogon)
    Use-Store -Save {
        param($store)
        $u = Find-Object $store $Identity 'user'
        if ($UserPrincipalName -and ($store.Objects.Values | Where-Object { $_ -ne $u -and (Get-Attr $_ 'UserPrincipalName') -ieq $UserPrincipalName })) {
            throw "The specified user principal name is already in use: $UserPrincipalName"
        }
        Update-Attributes $u $Replace $Add $Remove $Clear
        if ($UserPrincipalName) { $u.UserPrincipalName = $UserPrincipalName }
        if ($null -ne $PasswordNeverExpires) { $u.PasswordNeverExpires = $PasswordNeverExpires }
        if ($null -ne $ChangePasswordAtLogon) { $u.pwdLastSet = if ($ChangePasswordAtLogon) { '0' } else { "$(Get-FileTime)" } }
    }
}

function Remove-ADUser {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)]$Identity)
    Use-Store -Save { param($store) Remove-Objects $store (Find-Object $store $Identity 'user').DistinguishedName }
}

function Set-ADAccountPassword {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity, [switch]$Reset, [Parameter(Mandatory)][securestring]$NewPassword)
    Use-Store -Save {
        param($store)
        $u = Find-Object $store $Identity 'user'
        $u.PasswordHash = Get-Hash (Get-Plain $NewPassword)
        $u.PasswordLastSet = [DateTime]::UtcNow.ToString('o')
        $u.pwdLastSet = "$(Get-FileTime)"
    }
}

function Enable-ADAccount {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity)
    Use-Store -Save {
        param($store)
        $u = Find-Object $store $Identity
        if (-not $u.PasswordHash) { throw 'Unable to update the password. The value provided for the new password does not meet the length, complexity, or history requirements of the domain.' }
        $u.Enabled = $true
    }
}

function Disable-ADAccount {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity)
    Use-Store -Save { param($store) (Find-Object $store $Identity).Enabled = $false }
}

function Unlock-ADAccount {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity)
    Use-Store -Save { param($store) (Find-Object $store $Identity).LockedOut = $false }
}

# ---------------------------------------------------------------- groups

function New-ADGroup {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [string]$SamAccountName, [Parameter(Mandatory)][string]$GroupScope, [string]$GroupCategory = 'Security', [Parameter(Mandatory)][string]$Path)
    Use-Store -Save {
        param($store)
        $null = New-Object-In $store 'group' $Name $Path @{ SamAccountName = $(if ($SamAccountName) { $SamAccountName } else { $Name }); GroupScope = $GroupScope; GroupCategory = $GroupCategory; member = @() }
    }
}

function Get-ADGroup {
    [CmdletBinding()]
    param([string]$Identity, [string]$Filter, [string]$SearchBase, [string[]]$Properties, [switch]$ShowMemberTimeToLive)
    Use-Store {
        param($store)
        $groups = if ($Identity) { Find-Object $store $Identity 'group' } else { Select-Objects $store 'group' $Filter $SearchBase }
        foreach ($g in @($groups)) {
            $out = Out-Object $store $g
            if ($ShowMemberTimeToLive -and $g.MemberTtl) {
                $out.member = @(@($g.member) | ForEach-Object {
                    $until = $g.MemberTtl[$_.ToLowerInvariant()]
                    if ($until) { "<TTL=$([int]([DateTime]$until - [DateTime]::UtcNow).TotalSeconds)>,$_" } else { $_ } })
            }
            $out
        }
    }
}

function Set-ADGroup {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity, [hashtable]$Replace, [hashtable]$Add, [hashtable]$Remove, [string[]]$Clear)
    Use-Store -Save { param($store) Update-Attributes (Find-Object $store $Identity 'group') $Replace $Add $Remove $Clear }
}

function Remove-ADGroup {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)]$Identity)
    Use-Store -Save { param($store) Remove-Objects $store (Find-Object $store $Identity 'group').DistinguishedName }
}

function Add-ADGroupMember {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity, [Parameter(Mandatory)][object[]]$Members, [Nullable[TimeSpan]]$MemberTimeToLive)
    Use-Store -Save {
        param($store)
        $g = Find-Object $store $Identity 'group'
        foreach ($m in $Members) {
            $dn = (Find-Object $store $m).DistinguishedName
            if (@($g.member) -notcontains $dn) { $g.member = @(@($g.member) + $dn) }
            if ($MemberTimeToLive) {
                if (-not $g.MemberTtl) { $g.MemberTtl = @{} }
                $g.MemberTtl[$dn.ToLowerInvariant()] = [DateTime]::UtcNow.Add($MemberTimeToLive).ToString('o')
            }
        }
    }
}

function Remove-ADGroupMember {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)]$Identity, [Parameter(Mandatory)][object[]]$Members)
    Use-Store -Save {
        param($store)
        $g = Find-Object $store $Identity 'group'
        foreach ($m in $Members) {
            $dn = (Find-Object $store $m).DistinguishedName
            $g.member = @(@($g.member) | Where-Object { $_ -ine $dn })
            if ($g.MemberTtl) { $g.MemberTtl.Remove($dn.ToLowerInvariant()) }
        }
    }
}

function Get-ADGroupMember {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity)
    Use-Store {
        param($store)
        foreach ($dn in @((Find-Object $store $Identity 'group').member)) {
            $m = $store.Objects[$dn.ToLowerInvariant()]
            if ($m) { [pscustomobject]@{ DistinguishedName = $m.DistinguishedName; Name = $m.Name; SamAccountName = $m.SamAccountName; objectClass = $m.ObjectClass; ObjectGUID = $m.ObjectGUID } }
        }
    }
}

function Get-ADPrincipalGroupMembership {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity)
    Use-Store {
        param($store)
        $dn = (Find-Object $store $Identity).DistinguishedName
        $store.Objects.Values | Where-Object { $_.ObjectClass -eq 'group' -and @($_.member) -contains $dn } | Sort-Object { $_.Name } | ForEach-Object { Out-Object $store $_ }
    }
}

# ---------------------------------------------------------------- any object, the domain

function Get-ADObject {
    [CmdletBinding()]
    param([string]$Filter, [string]$Identity, [string]$SearchBase, [string[]]$Properties)
    Use-Store {
        param($store)
        if ($Identity) { Out-Object $store (Find-Object $store $Identity) }
        else { Select-Objects $store $null $Filter $SearchBase | ForEach-Object { Out-Object $store $_ } }
    }
}

function Get-ADDefaultDomainPasswordPolicy {
    [CmdletBinding()]
    param()
    Use-Store {
        param($store)
        $p = Get-Policy $store
        [pscustomobject]@{ MinPasswordLength = $p.MinPasswordLength; ComplexityEnabled = $p.ComplexityEnabled; PasswordHistoryCount = $p.PasswordHistoryCount
            MaxPasswordAge = [TimeSpan]::FromDays($p.MaxPasswordAge); MinPasswordAge = [TimeSpan]::FromDays($p.MinPasswordAge); LockoutThreshold = $p.LockoutThreshold
            LockoutDuration = [TimeSpan]::FromMinutes($p.LockoutDuration); LockoutObservationWindow = [TimeSpan]::FromMinutes($p.LockoutObservationWindow) }
    }
}

# A computer's account: NAME (the host name's first label); every host has one, in CN=Computers until it is moved.
function Get-ADComputer {
    [CmdletBinding()]
    param([string]$Identity, [string]$Filter)
    $name = if ($Filter -match "'([^']*)'") { ($Matches[1] -split '\.')[0] } else { $Identity -replace '\$$', '' }
    $dns = if ($Filter) { $Matches[1] }
    $name = $name.ToUpperInvariant()
    Use-Store {
        param($store)
        $c = $store.Objects.Values | Where-Object { $_.ObjectClass -eq 'computer' -and $_.Name -eq $name } | Select-Object -First 1
        $dn = if ($c) { $c.DistinguishedName } else { "CN=$name,CN=Computers" }
        [pscustomobject]@{ Name = $name; SamAccountName = "$name$"; DNSHostName = $dns; DistinguishedName = $dn; ObjectClass = 'computer' }
    }
}

# Moves the object (a computer not yet kept is recorded where it lands), with what is below it and the references to it.
function Move-ADObject {
    [CmdletBinding()]
    param([Parameter(Mandatory, ValueFromPipeline)]$Identity, [Parameter(Mandatory)][string]$TargetPath)
    process {
        $id = $Identity
        Use-Store -Save {
            param($store)
            $dn = if ($id -is [string]) { $id } else { $id.DistinguishedName }
            $key = $dn.ToLowerInvariant()
            if (-not $store.Objects[$key]) {
                if ($id.ObjectClass -ne 'computer') { throw "Cannot find an object with identity: '$dn'." }
                $store.Objects[$key] = @{ ObjectClass = 'computer'; DistinguishedName = $dn; Name = $id.Name; SamAccountName = $id.SamAccountName; ObjectGUID = [guid]::NewGuid().ToString() }
            }
            $new = "$(($dn -split '(?<!\\),', 2)[0]),$TargetPath"
            if ($store.Objects[$new.ToLowerInvariant()]) { throw "An object named $new already exists." }
            foreach ($k in @($store.Objects.Keys | Where-Object { $_ -eq $key -or $_.EndsWith(",$key") })) {
                $o = $store.Objects[$k]
                $store.Objects.Remove($k)
                $o.DistinguishedName = $o.DistinguishedName.Substring(0, $o.DistinguishedName.Length - $dn.Length) + $new
                $store.Objects[$o.DistinguishedName.ToLowerInvariant()] = $o
            }
            foreach ($o in $store.Objects.Values) {
                if ($o.member) { $o.member = @(@($o.member) | ForEach-Object { if ($_ -ieq $dn) { $new } else { $_ } }) }
                if ($o.manager -ieq $dn) { $o.manager = $new }
            }
        }
    }
}

# ---------------------------------------------------------------- fine-grained password policies

# A password settings object, by its name, in the domain's Password Settings Container.
function Find-PasswordPolicy($store, [string]$Identity) {
    $pso = $store.Objects.Values | Where-Object { $_.ObjectClass -eq 'msDS-PasswordSettings' -and ($_.Name -ieq $Identity -or $_.DistinguishedName -ieq $Identity) } | Select-Object -First 1
    if (-not $pso) { throw "Cannot find an object with identity: '$Identity' under: '$((Get-Domain $store))'." }
    $pso
}

function Get-Span($value) { if ($value) { [TimeSpan]"$value" } else { [TimeSpan]::Zero } }

function Out-PasswordPolicy($pso) {
    [pscustomobject]@{ Name = $pso.Name; DistinguishedName = $pso.DistinguishedName; ObjectClass = $pso.ObjectClass; Precedence = $pso.Precedence
        MinPasswordLength = $pso.MinPasswordLength; ComplexityEnabled = $pso.ComplexityEnabled; PasswordHistoryCount = $pso.PasswordHistoryCount
        MaxPasswordAge = (Get-Span $pso.MaxPasswordAge); MinPasswordAge = (Get-Span $pso.MinPasswordAge); LockoutThreshold = [int]$pso.LockoutThreshold
        LockoutDuration = (Get-Span $pso.LockoutDuration); LockoutObservationWindow = (Get-Span $pso.LockoutObservationWindow); AppliesTo = @($pso.AppliesTo) }
}

$PasswordPolicyValues = 'MinPasswordLength', 'ComplexityEnabled', 'PasswordHistoryCount', 'MaxPasswordAge', 'MinPasswordAge', 'LockoutThreshold', 'LockoutDuration', 'LockoutObservationWindow'

function Set-PasswordPolicyValues($pso, [hashtable]$Bound) {
    foreach ($k in $PasswordPolicyValues) {
        if ($Bound.ContainsKey($k)) { $pso[$k] = if ($Bound[$k] -is [TimeSpan]) { $Bound[$k].ToString() } else { $Bound[$k] } }
    }
    # As the directory checks it: a password can't be kept longer than it may live (a maximum of 0 is no maximum).
    $min, $max = (Get-Span $pso.MinPasswordAge), (Get-Span $pso.MaxPasswordAge)
    if ($max -ne [TimeSpan]::Zero -and $min -ge $max) { throw "The minimum password age ($min) must be less than the maximum password age ($max)." }
    $pso.whenChanged = [DateTime]::UtcNow.ToString('o')
}

function Get-ADFineGrainedPasswordPolicy {
    [CmdletBinding()]
    param([string]$Identity, [string]$Filter)
    Use-Store {
        param($store)
        if ($Identity) { Out-PasswordPolicy (Find-PasswordPolicy $store $Identity) }
        else { Select-Objects $store 'msDS-PasswordSettings' $Filter | ForEach-Object { Out-PasswordPolicy $_ } }
    }
}

function New-ADFineGrainedPasswordPolicy {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][int]$Precedence, [int]$MinPasswordLength, [bool]$ComplexityEnabled, [int]$PasswordHistoryCount,
        [TimeSpan]$MaxPasswordAge, [TimeSpan]$MinPasswordAge, [int]$LockoutThreshold, [TimeSpan]$LockoutDuration, [TimeSpan]$LockoutObservationWindow)
    $bound = $PSBoundParameters
    Use-Store -Save {
        param($store)
        $pso = New-Object-In $store 'msDS-PasswordSettings' $Name "CN=Password Settings Container,CN=System,$(Get-Domain $store)" @{ Precedence = $Precedence; AppliesTo = @() }
        Set-PasswordPolicyValues $pso $bound
    }
}

function Set-ADFineGrainedPasswordPolicy {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Identity, [int]$MinPasswordLength, [bool]$ComplexityEnabled, [int]$PasswordHistoryCount,
        [TimeSpan]$MaxPasswordAge, [TimeSpan]$MinPasswordAge, [int]$LockoutThreshold, [TimeSpan]$LockoutDuration, [TimeSpan]$LockoutObservationWindow)
    $bound = $PSBoundParameters
    Use-Store -Save { param($store) Set-PasswordPolicyValues (Find-PasswordPolicy $store $Identity) $bound }
}

function Remove-ADFineGrainedPasswordPolicy {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)][string]$Identity)
    Use-Store -Save { param($store) Remove-Objects $store (Find-PasswordPolicy $store $Identity).DistinguishedName }
}

# Applies the policy to users or groups (by distinguished name or logon name); each must be in the directory.
function Add-ADFineGrainedPasswordPolicySubject {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Identity, [Parameter(Mandatory)][object[]]$Subjects)
    Use-Store -Save {
        param($store)
        $pso = Find-PasswordPolicy $store $Identity
        foreach ($s in $Subjects) {
            $o = Find-Object $store $s
            if ($o.ObjectClass -notin 'user', 'group') { throw "A password policy applies to users and groups only: $($o.DistinguishedName)" }
            if (@($pso.AppliesTo) -notcontains $o.DistinguishedName) { $pso.AppliesTo = @(@($pso.AppliesTo) + $o.DistinguishedName) }
        }
    }
}

# ---------------------------------------------------------------- group policy objects (the GroupPolicy module)

# The domain's GPOs, kept beside its objects (Gpos, by lower-case name): each with its links (OU names) and registry values.
function Find-Gpo($store, [string]$Name) {
    if ($store.Gpos) { $store.Gpos[$Name.ToLowerInvariant()] }
}

function Out-Gpo($store, $g) {
    [pscustomobject]@{ DisplayName = $g.DisplayName; Id = [guid]$g.Id; DomainName = $g.DomainName; Owner = 'Domain Admins'; GpoStatus = 'AllSettingsEnabled'
        CreationTime = [DateTime]$g.CreationTime; ModificationTime = [DateTime]$g.ModificationTime; Description = $null }
}

function Get-GPO {
    [CmdletBinding()]
    param([string]$Name, [switch]$All, [string]$Domain)
    $found = Use-Store {
        param($store)
        if ($All) { @($store.Gpos.Values | Where-Object { $_ } | Sort-Object { $_.DisplayName } | ForEach-Object { Out-Gpo $store $_ }) }
        elseif (Find-Gpo $store $Name) { Out-Gpo $store (Find-Gpo $store $Name) }
    }
    if (-not $All -and -not $found) { Write-Error "A GPO with the name $Name was not found in the domain." -Category ObjectNotFound; return }
    $found
}

function New-GPO {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [string]$Domain, [string]$Comment)
    Use-Store -Save {
        param($store)
        if (-not $store.Gpos) { $store.Gpos = @{} }
        if (Find-Gpo $store $Name) { throw "A GPO with the name $Name already exists in the domain." }
        $now = [DateTime]::Now.ToString('o')
        $domainName = if ($Domain) { $Domain } else { ((Get-Domain $store) -replace 'DC=', '' -replace ',', '.') }
        $g = @{ DisplayName = $Name; Id = [guid]::NewGuid().ToString(); DomainName = $domainName; CreationTime = $now; ModificationTime = $now; Links = @(); Registry = @{} }
        $store.Gpos[$Name.ToLowerInvariant()] = $g
        Out-Gpo $store $g
    }
}

# Links the GPO (by name, or piped from New-GPO/Get-GPO) to an OU of the directory; a second link to the same OU is refused.
function New-GPLink {
    [CmdletBinding()]
    param([Parameter(ValueFromPipelineByPropertyName)][Alias('DisplayName')][string]$Name, [Parameter(Mandatory)][string]$Target, [string]$LinkEnabled = 'Yes', [string]$Domain)
    process {
        $gpoName = $Name
        Use-Store -Save {
            param($store)
            $g = Find-Gpo $store $gpoName
            if (-not $g) { throw "A GPO with the name $gpoName was not found in the domain." }
            $ou = Find-Object $store $Target 'organizationalUnit'
            if (@($g.Links) -contains $ou.DistinguishedName) { throw "The GPO named '$gpoName' is already linked to a Scope of Management with Path '$($ou.DistinguishedName)'." }
            $g.Links = @(@($g.Links) + $ou.DistinguishedName)
            $g.ModificationTime = [DateTime]::Now.ToString('o')
            [pscustomobject]@{ GpoId = [guid]$g.Id; DisplayName = $g.DisplayName; Enabled = ($LinkEnabled -eq 'Yes'); Enforced = $false; Target = $ou.DistinguishedName; Order = @($g.Links).Count }
        }
    }
}

function Set-GPRegistryValue {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$Key, [string]$ValueName, [Parameter(Mandatory)][string]$Type, [Parameter(Mandatory)]$Value)
    Use-Store -Save {
        param($store)
        $g = Find-Gpo $store $Name
        if (-not $g) { throw "A GPO with the name $Name was not found in the domain." }
        if ($Key -notmatch '^(HKLM|HKCU|HKEY_LOCAL_MACHINE|HKEY_CURRENT_USER)\\') { throw "The registry key $Key is not in HKLM or HKCU." }
        $g.Registry["$Key\$ValueName"] = @{ Type = $Type; Value = $Value }
        $g.ModificationTime = [DateTime]::Now.ToString('o')
        Out-Gpo $store $g
    }
}

# Removes the GPO and its links (its SYSVOL folder is the caller's, not the directory's).
function Remove-GPO {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)][string]$Name, [string]$Domain)
    Use-Store -Save {
        param($store)
        if (-not (Find-Gpo $store $Name)) { throw "A GPO with the name $Name was not found in the domain." }
        $store.Gpos.Remove($Name.ToLowerInvariant())
    }
}

# Gives the target (a group, user or computer) a permission level on the GPO; -Replace takes the place of the level it held.
function Set-GPPermission {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$TargetName, [Parameter(Mandatory)][string]$TargetType,
        [Parameter(Mandatory)][ValidateSet('GpoRead', 'GpoApply', 'GpoEdit', 'GpoEditDeleteModifySecurity', 'None')][string]$PermissionLevel, [switch]$Replace)
    Use-Store -Save {
        param($store)
        $g = Find-Gpo $store $Name
        if (-not $g) { throw "A GPO with the name $Name was not found in the domain." }
        if ($TargetType -eq 'Computer') { $TargetName = $TargetName.ToUpperInvariant() }
        elseif ($TargetName -ne 'Authenticated Users') { $null = Find-Object $store $TargetName }
        if (-not $g.Permissions) { $g.Permissions = @{} }
        $held = @($g.Permissions[$TargetName] | Where-Object { $_ })
        $g.Permissions[$TargetName] = if ($PermissionLevel -eq 'None') { @() } elseif ($Replace) { @($PermissionLevel) } else { @($held + $PermissionLevel | Select-Object -Unique) }
        $g.ModificationTime = [DateTime]::Now.ToString('o')
        Out-Gpo $store $g
    }
}

# A refresh of the computer's policies: recorded on the directory (GpUpdates, by computer name) with its time.
function Invoke-GPUpdate {
    [CmdletBinding()]
    param([string]$Computer, [switch]$Force, [int]$RandomDelayInMinutes)
    $name = (($Computer -split '\.')[0]).ToUpperInvariant()
    Use-Store -Save {
        param($store)
        if (-not $store.GpUpdates) { $store.GpUpdates = @{} }
        $store.GpUpdates[$name] = [DateTime]::UtcNow.ToString('o')
    }
}

# Renames the object (its first name part), with what is below it and the references to it.
function Rename-ADObject {
    [CmdletBinding()]
    param([Parameter(Mandatory)]$Identity, [Parameter(Mandatory)][string]$NewName)
    Use-Store -Save {
        param($store)
        $o = Find-Object $store $Identity
        $dn = $o.DistinguishedName
        $rdn, $parent = $dn -split '(?<!\\),', 2
        $new = "$($rdn.Substring(0, $rdn.IndexOf('=') + 1))$($NewName -replace '([,+=\\])', '\$1'),$parent"
        if ($store.Objects[$new.ToLowerInvariant()]) { throw "An attempt was made to add an object to the directory with a name that is already in use: $new" }
        foreach ($k in @($store.Objects.Keys | Where-Object { $_ -eq $dn.ToLowerInvariant() -or $_.EndsWith(",$($dn.ToLowerInvariant())") })) {
            $x = $store.Objects[$k]
            $store.Objects.Remove($k)
            $x.DistinguishedName = $x.DistinguishedName.Substring(0, $x.DistinguishedName.Length - $dn.Length) + $new
            $store.Objects[$x.DistinguishedName.ToLowerInvariant()] = $x
        }
        $o.Name = $NewName
        foreach ($x in $store.Objects.Values) {
            if ($x.member) { $x.member = @(@($x.member) | ForEach-Object { if ($_ -ieq $dn) { $new } else { $_ } }) }
            if ($x.manager -ieq $dn) { $x.manager = $new }
        }
    }
}
