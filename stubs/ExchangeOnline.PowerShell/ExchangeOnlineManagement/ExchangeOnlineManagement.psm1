# Stand-in for the ExchangeOnlineManagement PowerShell module (Microsoft's Exchange Online cmdlets, which sign in to
# Microsoft's own address), for running the Microsoft Online provider's Exchange Online jobs off-line. It answers only
# the cmdlets and parameters that the provider's mailbox list, mail tip, addresses, address book flag and kind, mailbox features
# (policies, protocols), mailbox statistics, distribution group list, create, member and general settings, and contact, mailbox and
# distribution group mail flow paths call, with the
# properties that the provider reads. Connect-ExchangeOnline takes the
# certificate, app id and organization and checks nothing. Mailboxes and groups are kept in a JSON file:
# EXO_STUB_DATA, else exchangeonline.json beside this module ({ "TenantId": "...", "Mailboxes": [ { "Name", "DisplayName",
# "UserPrincipalName", "RecipientTypeDetails", ... } ], "Groups": [], "Contacts": [ { "Name", "DisplayName", "PrimarySmtpAddress" } ] }).
# The mail flow and protection cmdlets (transport and journal rules, connectors, protection policies and rules) keep
# their objects in the same file's Objects: see their section at the end.

function Get-StorePath {
    if ($env:EXO_STUB_DATA) { $env:EXO_STUB_DATA } else { Join-Path $PSScriptRoot 'exchangeonline.json' }
}

function Read-Store {
    $path = Get-StorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ TenantId = $data.TenantId; Mailboxes = @($data.Mailboxes | Where-Object { $_ })
        Groups = @($data.Groups | Where-Object { $_ }); Contacts = @($data.Contacts | Where-Object { $_ })
        Objects = $data.Objects }
}

function Save-Store($store) {
    ConvertTo-Json -Depth 5 -InputObject @{ TenantId = $store.TenantId; Mailboxes = @($store.Mailboxes); Groups = @($store.Groups)
        Contacts = @($store.Contacts)
        Objects = $store.Objects } |
        Set-Content -Path (Get-StorePath)
}

# Whether the recipient is the one named: by name, alias, principal name, address or id.
function Test-Named($item, [string]$Identity) {
    $Identity -and @($item.Name, $item.Alias, $item.UserPrincipalName, $item.PrimarySmtpAddress, $item.Guid,
        $item.ExternalDirectoryObjectId) -contains $Identity
}

function Find-One($items, [string]$Identity) {
    $found = $items | Where-Object { Test-Named $_ $Identity } | Select-Object -First 1
    if (-not $found) { throw "The operation couldn't be performed because object '$Identity' couldn't be found." }
    $found
}

# The one-term filters the provider sends: {Property -eq 'value'}, {Property -like 'pattern'}, either under -not(...)
# (an address list matches any of its entries).
function Test-Filter($item, [string]$Filter) {
    if (-not $Filter) { return $true }
    if ($Filter -match "^\s*-not\s*\((.*)\)\s*$") { return -not (Test-Filter $item $Matches[1]) }
    if ($Filter -notmatch "(\w+)\s+-(eq|like)\s+'([^']*)'") { throw "Filter '$Filter' is not understood by the stand-in." }
    if ($Matches[2] -eq 'eq') { @($item.($Matches[1])) -contains $Matches[3] } else { [bool](@($item.($Matches[1])) -like $Matches[3]) }
}

function Connect-ExchangeOnline {
    param($Certificate, [string]$AppId, [string]$Organization, [string[]]$CommandName, [switch]$SkipLoadingCmdletHelp,
        [switch]$ShowBanner)
    $script:Connection = [pscustomobject]@{ ConnectionId = [guid]::NewGuid(); TenantID = (Read-Store).TenantId
        Organization = $Organization; AppId = $AppId; CertificateAuthentication = $true; TokenStatus = 'Active'
        TokenExpiryTimeUTC = [datetime]::UtcNow.AddHours(1).ToString('o') }
}

function Disconnect-ExchangeOnline {
    param([string]$ConnectionId, [bool]$Confirm)
    $script:Connection = $null
}

function Get-ConnectionInformation {
    if ($script:Connection) { $script:Connection }
}

# A mailbox as Get-Mailbox shows it.
function Out-Mailbox($m) {
    $out = [ordered]@{ Identity = $m.Name; Name = $m.Name; Alias = $m.Alias; DisplayName = $m.DisplayName
        UserPrincipalName = $m.UserPrincipalName; PrimarySmtpAddress = $m.PrimarySmtpAddress
        WindowsEmailAddress = $m.PrimarySmtpAddress; EmailAddresses = @($m.EmailAddresses)
        RecipientTypeDetails = $m.RecipientTypeDetails; Guid = $m.Guid; ExchangeObjectId = $m.Guid
        ExternalDirectoryObjectId = $m.ExternalDirectoryObjectId; WhenCreated = $(if ($m.WhenCreated) { [datetime]$m.WhenCreated } else { $null })
        HiddenFromAddressListsEnabled = [bool]$m.HiddenFromAddressListsEnabled; LitigationHoldEnabled = $false
        MaxSendSize = '35 MB (36,700,160 bytes)'; MaxReceiveSize = '36 MB (37,748,736 bytes)'
        ProhibitSendReceiveQuota = '50 GB (53,687,091,200 bytes)'; ArchiveDatabase = $null
        RetentionPolicy = $(if ($m.PSObject.Properties['RetentionPolicy']) { $m.RetentionPolicy } else { 'Default MRM Policy' })
        RoleAssignmentPolicy = 'Default Role Assignment Policy'; AddressBookPolicy = $m.AddressBookPolicy
        AutoExpandingArchiveEnabled = $false; ExchangeGuid = $m.Guid; ForwardingAddress = $m.ForwardingAddress
        ForwardingSmtpAddress = $m.ForwardingSmtpAddress; DeliverToMailboxAndForward = [bool]$m.DeliverToMailboxAndForward
        MessageCopyForSentAsEnabled = $false; MessageCopyForSendOnBehalfEnabled = $false
        MailTip = "$($m.MailTip)" }
    [pscustomobject]$out | Add-MailFlow $m
}

function Get-Mailbox {
    param([Parameter(Position = 0, ValueFromPipelineByPropertyName)][string]$Identity, $ResultSize, [string]$Filter)
    process {
        $store = Read-Store
        $mailboxes = if ($Identity) { @(Find-One $store.Mailboxes $Identity) } else { $store.Mailboxes }
        foreach ($m in $mailboxes | Where-Object { Test-Filter $_ $Filter }) { Out-Mailbox $m }
    }
}

# A mailbox's used size as Get-MailboxStatistics shows it: the store's TotalItemSize (ArchiveItemSize for -Archive) in bytes, 0 when unset.
function Get-MailboxStatistics {
    param([Parameter(Position = 0, ValueFromPipelineByPropertyName)][string]$Identity, [switch]$Archive)
    $m = Find-One (Read-Store).Mailboxes $Identity
    $bytes = [long]$(if ($Archive) { $m.ArchiveItemSize } else { $m.TotalItemSize })
    [pscustomobject]@{ Identity = $m.Name; DisplayName = $m.DisplayName
        TotalItemSize = [string]::Format([cultureinfo]::InvariantCulture, '{0:0.##} MB ({1:N0} bytes)', $bytes / 1MB, $bytes)
        LastLogonTime = $(if ($m.LastLogonTime) { [datetime]$m.LastLogonTime } else { $null }); LastLogoffTime = $null }
}

# Mailbox kinds of Set-Mailbox -Type as Get-Mailbox's RecipientTypeDetails shows them.
$script:MailboxKinds = @{ Regular = 'UserMailbox'; Shared = 'SharedMailbox'; Room = 'RoomMailbox'; Equipment = 'EquipmentMailbox' }

function Set-Mailbox {
    param([Parameter(Position = 0, ValueFromPipelineByPropertyName)][string]$Identity, [bool]$HiddenFromAddressListsEnabled,
        [string]$MailTip, [string]$Type, [string]$RetentionPolicy, [string]$AddressBookPolicy, [bool]$LitigationHoldEnabled,
        [hashtable]$EmailAddresses, [string]$WindowsEmailAddress, [string[]]$AcceptAccounts, [string[]]$RejectAccounts,
        [bool]$RequireSenderAuthenticationEnabled, [string]$ForwardingAddress, [string]$ForwardingSmtpAddress,
        [bool]$DeliverToMailboxAndForward, [switch]$WhatIf)
    process {
        $store = Read-Store
        $m = Find-One $store.Mailboxes $Identity
        if ($WhatIf) { return }
        Set-MailFlow $m $PSBoundParameters
        $fields = @{}
        foreach ($key in 'RetentionPolicy', 'AddressBookPolicy') {
            $name = $PSBoundParameters[$key]
            if ($name -and $script:Policies[$key] -notcontains $name) { throw "The operation couldn't be performed because object '$name' couldn't be found." }
        }
        # Forwarding: to a recipient of the tenant (kept by its address) or an outside SMTP address; null clears it.
        if ($ForwardingAddress) { $PSBoundParameters['ForwardingAddress'] = (Get-Recipient $ForwardingAddress).PrimarySmtpAddress }
        foreach ($key in 'ForwardingAddress', 'ForwardingSmtpAddress') { if ($PSBoundParameters.ContainsKey($key) -and -not $PSBoundParameters[$key]) { $PSBoundParameters[$key] = $null } }
        foreach ($key in 'HiddenFromAddressListsEnabled', 'MailTip', 'RetentionPolicy', 'AddressBookPolicy', 'ForwardingAddress',
            'ForwardingSmtpAddress', 'DeliverToMailboxAndForward') {
            if ($PSBoundParameters.ContainsKey($key)) { $fields[$key] = $PSBoundParameters[$key] }
        }
        if ($Type) {
            if (-not $script:MailboxKinds.ContainsKey($Type)) { throw "Cannot convert value '$Type' to a mailbox type." }
            $fields['RecipientTypeDetails'] = $script:MailboxKinds[$Type]
        }
        # Proxy addresses: @{Add=..} as secondary smtp: addresses, @{Remove=..} by address (with or without the prefix);
        # WindowsEmailAddress makes the address the primary SMTP: one, the former primary staying as a secondary.
        $addresses = [System.Collections.Generic.List[string]]@($m.EmailAddresses | Where-Object { $_ })
        $bare = { param($a) ([string]$a) -replace '^smtp:', '' }
        if (-not $EmailAddresses) { $EmailAddresses = @{} }
        foreach ($a in @($EmailAddresses['Add'])) { if ($a -and -not ($addresses | Where-Object { (& $bare $_) -eq (& $bare $a) })) { $addresses.Add("smtp:$(& $bare $a)") } }
        foreach ($a in @($EmailAddresses['Remove'])) { if ($a) { $addresses.RemoveAll([Predicate[string]] { param($x) (& $bare $x) -eq (& $bare $a) }) | Out-Null } }
        if ($WindowsEmailAddress) {
            $addresses = [System.Collections.Generic.List[string]]@(@("SMTP:$WindowsEmailAddress") + @($addresses | Where-Object { (& $bare $_) -ne $WindowsEmailAddress } | ForEach-Object { $_ -creplace '^SMTP:', 'smtp:' }))
            $fields['PrimarySmtpAddress'] = $WindowsEmailAddress
        }
        if ($PSBoundParameters.ContainsKey('EmailAddresses') -or $WindowsEmailAddress) { $fields['EmailAddresses'] = @($addresses) }
        foreach ($key in $fields.Keys) { $m | Add-Member -NotePropertyName $key -NotePropertyValue $fields[$key] -Force }
        Save-Store $store
    }
}

# The tenant's policies (a new tenant has one role assignment and one retention policy, and no address book policy).
$script:Policies = @{ RoleAssignmentPolicy = @('Default Role Assignment Policy'); RetentionPolicy = @('Default MRM Policy')
    AddressBookPolicy = @() }

function Get-RoleAssignmentPolicy { foreach ($name in $script:Policies.RoleAssignmentPolicy) { [pscustomobject]@{ Id = $name; Name = $name } } }

function Get-RetentionPolicy { foreach ($name in $script:Policies.RetentionPolicy) { [pscustomobject]@{ Id = $name; Name = $name } } }

function Get-AddressBookPolicy { foreach ($name in $script:Policies.AddressBookPolicy) { [pscustomobject]@{ Id = $name; Name = $name } } }

# The mail protocols of a mailbox, all on until Set-CASMailbox turns one off.
$script:Protocols = 'OWAEnabled', 'ImapEnabled', 'PopEnabled', 'MapiEnabled', 'OWAforDevicesEnabled', 'ActiveSyncEnabled'

function Get-CASMailbox {
    param([Parameter(Position = 0)][string]$Identity)
    $m = Find-One (Read-Store).Mailboxes $Identity
    $out = [ordered]@{ Identity = $m.Name; Name = $m.Name; PrimarySmtpAddress = $m.PrimarySmtpAddress }
    foreach ($key in $script:Protocols) { $out[$key] = $null -eq $m.$key -or [bool]$m.$key }
    [pscustomobject]$out
}

function Set-CASMailbox {
    param([Parameter(Position = 0)][string]$Identity, [bool]$OWAEnabled, [bool]$ImapEnabled, [bool]$PopEnabled, [bool]$MapiEnabled,
        [bool]$OWAforDevicesEnabled, [bool]$ActiveSyncEnabled)
    $store = Read-Store
    $m = Find-One $store.Mailboxes $Identity
    foreach ($key in $script:Protocols | Where-Object { $PSBoundParameters.ContainsKey($_) }) {
        $m | Add-Member -NotePropertyName $key -NotePropertyValue $PSBoundParameters[$key] -Force
    }
    Save-Store $store
}

function Get-User {
    param([Parameter(Position = 0, ValueFromPipelineByPropertyName)][string]$Identity)
    process {
        $m = Find-One (Read-Store).Mailboxes $Identity
        [pscustomobject]@{ Identity = $m.Name; Name = $m.Name; DisplayName = $m.DisplayName; UserPrincipalName = $m.UserPrincipalName
            FirstName = "$($m.FirstName)"; LastName = "$($m.LastName)"; Initials = "$($m.Initials)" }
    }
}

function Out-Group($g) {
    [pscustomobject]@{ Identity = $g.Name; Name = $g.Name; DisplayName = $g.DisplayName; Alias = $g.Alias
        PrimarySmtpAddress = $g.PrimarySmtpAddress; WindowsEmailAddress = $g.PrimarySmtpAddress; EmailAddresses = @($g.EmailAddresses)
        RecipientTypeDetails = $g.RecipientTypeDetails; Guid = $g.Guid; ExchangeObjectId = $g.Guid
        DistinguishedName = "CN=$($g.Name),OU=Groups"; ManagedBy = @($g.ManagedBy)
        HiddenFromAddressListsEnabled = [bool]$g.HiddenFromAddressListsEnabled } | Add-MailFlow $g
}

function Get-DistributionGroup {
    param([Parameter(Position = 0)][string]$Identity, $ResultSize, [string]$RecipientTypeDetails, [string]$Filter, [string]$Anr)
    $store = Read-Store
    $groups = if ($Identity) { @(Find-One $store.Groups $Identity) } else { $store.Groups }
    # The provider names the kinds as its DistributionGroupType does (Distribution, Mail_Enabled_Security_Group).
    $kind = if (-not $RecipientTypeDetails) { $null } elseif ($RecipientTypeDetails -like '*Distribution*') { 'MailUniversalDistributionGroup' } else { 'MailUniversalSecurityGroup' }
    $groups = $groups | Where-Object { (-not $kind -or $_.RecipientTypeDetails -eq $kind) -and (Test-Filter $_ $Filter) -and
        (-not $Anr -or $_.Name -like "$Anr*" -or $_.DisplayName -like "$Anr*" -or $_.PrimarySmtpAddress -like "$Anr*") }
    $size = if ($ResultSize -as [int]) { [int]$ResultSize } else { [int]::MaxValue }
    foreach ($g in @($groups) | Select-Object -First $size) { Out-Group $g }
}

function New-DistributionGroup {
    param([Parameter(Mandatory)][string]$Name, [string]$DisplayName, [string]$PrimarySmtpAddress, [string[]]$ManagedBy,
        [string]$Type = 'Distribution')
    $store = Read-Store
    if ($PrimarySmtpAddress -and ($store.Groups + $store.Mailboxes | Where-Object { Test-Named $_ $PrimarySmtpAddress })) {
        throw "The proxy address ""SMTP:$PrimarySmtpAddress"" is already being used."
    }
    $group = [pscustomobject]@{ Name = $Name; DisplayName = $(if ($DisplayName) { $DisplayName } else { $Name })
        Alias = ($PrimarySmtpAddress -split '@')[0]; PrimarySmtpAddress = $PrimarySmtpAddress; EmailAddresses = @("SMTP:$PrimarySmtpAddress")
        RecipientTypeDetails = $(if ($Type -eq 'Security') { 'MailUniversalSecurityGroup' } else { 'MailUniversalDistributionGroup' })
        Guid = [guid]::NewGuid().ToString(); ManagedBy = @($ManagedBy | Where-Object { $_ }); Members = @() }
    $store.Groups = @($store.Groups) + $group
    Save-Store $store
    Out-Group $group
}

function Set-DistributionGroup {
    param([Parameter(Position = 0, Mandatory)][string]$Identity, [string]$DisplayName, [bool]$HiddenFromAddressListsEnabled,
        [string[]]$ManagedBy, [switch]$BypassSecurityGroupManagerCheck, [string[]]$AcceptAccounts, [string[]]$RejectAccounts,
        [bool]$RequireSenderAuthenticationEnabled)
    $store = Read-Store
    $group = Find-One $store.Groups $Identity
    Set-MailFlow $group $PSBoundParameters
    foreach ($key in 'DisplayName', 'HiddenFromAddressListsEnabled', 'ManagedBy' | Where-Object { $PSBoundParameters.ContainsKey($_) }) {
        $group | Add-Member -NotePropertyName $key -NotePropertyValue $PSBoundParameters[$key] -Force
    }
    Save-Store $store
}

# A group as Get-Group shows it (the directory side of a distribution group, holding its notes).
function Get-Group {
    param([Parameter(Position = 0, Mandatory)][string]$Identity)
    $g = Find-One (Read-Store).Groups $Identity
    [pscustomobject]@{ Identity = $g.Name; Name = $g.Name; DisplayName = $g.DisplayName; WindowsEmailAddress = $g.PrimarySmtpAddress
        ManagedBy = @($g.ManagedBy); Notes = "$($g.Notes)"; RecipientTypeDetails = $g.RecipientTypeDetails }
}

function Set-Group {
    param([Parameter(Position = 0, Mandatory)][string]$Identity, [string]$Notes)
    $store = Read-Store
    $group = Find-One $store.Groups $Identity
    if ($PSBoundParameters.ContainsKey('Notes')) { $group | Add-Member -NotePropertyName Notes -NotePropertyValue $Notes -Force }
    Save-Store $store
}

function Get-DistributionGroupMember {
    param([Parameter(Position = 0, Mandatory)][string]$Identity, $ResultSize)
    $store = Read-Store
    foreach ($member in @((Find-One $store.Groups $Identity).Members)) {
        $m = $store.Mailboxes | Where-Object { Test-Named $_ $member } | Select-Object -First 1
        if ($m) { Out-Mailbox $m } else { [pscustomobject]@{ Identity = $member; Name = $member; PrimarySmtpAddress = $member } }
    }
}

function Set-GroupMembers([string]$Identity, [string]$Member, [scriptblock]$Change) {
    $store = Read-Store
    $group = Find-One $store.Groups $Identity
    $address = (Find-One $store.Mailboxes $Member).PrimarySmtpAddress
    $group | Add-Member -NotePropertyName Members -NotePropertyValue @(& $Change @($group.Members) $address) -Force
    Save-Store $store
}

function Add-DistributionGroupMember {
    param([Parameter(Mandatory)][string]$Identity, [Parameter(Mandatory)][string]$Member, [switch]$BypassSecurityGroupManagerCheck,
        [switch]$Confirm)
    Set-GroupMembers $Identity $Member { param($members, $address) @($members | Where-Object { $_ -ne $address }) + $address }
}

function Remove-DistributionGroupMember {
    param([Parameter(Mandatory)][string]$Identity, [Parameter(Mandatory)][string]$Member, [switch]$BypassSecurityGroupManagerCheck,
        [switch]$Confirm)
    Set-GroupMembers $Identity $Member { param($members, $address) @($members | Where-Object { $_ -ne $address }) }
}

# Recipients as Get-Recipient shows them: the store's mailboxes, groups and contacts, one by its identity or those of the
# kinds asked for that pass the filter.
function Get-Recipient {
    param([Parameter(Position = 0)][string]$Identity, [string[]]$RecipientTypeDetails, [string]$Filter)
    $store = Read-Store
    $all = @($store.Mailboxes) + @($store.Groups) + @($store.Contacts | ForEach-Object { $_ | Add-Member RecipientTypeDetails MailContact -PassThru -Force })
    $found = if ($Identity) { @(Find-One $all $Identity) } else { $all }
    foreach ($r in $found | Where-Object { (-not $RecipientTypeDetails -or $RecipientTypeDetails -contains $_.RecipientTypeDetails) -and (Test-Filter $_ $Filter) }) {
        [pscustomobject]@{ Identity = $r.Name; Id = $r.Name; Name = $r.Name; DisplayName = $r.DisplayName; Alias = $r.Alias
            PrimarySmtpAddress = $r.PrimarySmtpAddress; WindowsEmailAddress = $r.PrimarySmtpAddress
            RecipientType = $(if ($r.RecipientTypeDetails -like '*Mailbox') { 'UserMailbox' } else { $r.RecipientTypeDetails })
            RecipientTypeDetails = $r.RecipientTypeDetails }
    }
}

# A mail contact with its mail flow as the provider reads it (accepted and rejected senders by address).
function Get-MailContact {
    param([Parameter(Position = 0, Mandatory)][string]$Identity)
    $c = Find-One (Read-Store).Contacts $Identity
    [pscustomobject]@{ Identity = $c.Name; Name = $c.Name; DisplayName = $c.DisplayName; PrimarySmtpAddress = $c.PrimarySmtpAddress
        ExternalEmailAddress = "SMTP:$($c.PrimarySmtpAddress)" } | Add-MailFlow $c
}

# The contact's mail flow under the names that the provider sends; each sender must be a recipient of the tenant.
function Set-MailContact {
    param([Parameter(Position = 0, Mandatory)][string]$Identity, [string[]]$AcceptAccounts, [string[]]$RejectAccounts,
        [bool]$RequireSenderAuthenticationEnabled)
    $store = Read-Store
    Set-MailFlow (Find-One $store.Contacts $Identity) $PSBoundParameters
    Save-Store $store
}

# A recipient's mail flow as the provider reads it (accepted and rejected senders by address), on its output object.
function Add-MailFlow {
    param([Parameter(Position = 0)]$r, [Parameter(ValueFromPipeline)]$out)
    process {
        $out | Add-Member -NotePropertyMembers ([ordered]@{ AcceptAccounts = @($r.AcceptAccounts | Where-Object { $_ })
            RejectAccounts = @($r.RejectAccounts | Where-Object { $_ }); RequireSenderAuthenticationEnabled = [bool]$r.RequireSenderAuthenticationEnabled }) -PassThru
    }
}

# A recipient's mail flow under the names that the provider sends (Set-Mailbox, Set-DistributionGroup, Set-MailContact);
# each sender must be a recipient of the tenant and is kept by its address.
function Set-MailFlow($r, $bound) {
    foreach ($key in 'AcceptAccounts', 'RejectAccounts', 'RequireSenderAuthenticationEnabled' | Where-Object { $bound.ContainsKey($_) }) {
        $value = $bound[$key]
        if ($key -ne 'RequireSenderAuthenticationEnabled') {
            $value = @($value | Where-Object { $_ } | ForEach-Object { (Get-Recipient $_).PrimarySmtpAddress })
        }
        $r | Add-Member -NotePropertyName $key -NotePropertyValue $value -Force
    }
}

# ---- Group C: Security & Compliance labels and label policies ----
# Connect-IPPSSession opens the Security & Compliance session (the certificate, app id and organization taken, nothing
# checked) in which the provider's sensitivity label paths run Get-/New-/Set-/Remove-Label and Get-/New-/Set-LabelPolicy.
# That session is a store of its own: IPPS_STUB_DATA, else ippssession.json beside this module ({ "Labels": [ { "Name",
# "DisplayName", "Tooltip", "ImmutableId", "ParentId", "Priority", "PendingDeletion", ... } ], "LabelPolicies": [ { "Name",
# "Labels", "Comment", "ExchangeLocation" } ] }). A label with "PendingDeletion" is one removed in the compliance portal
# that the service has not yet taken away (written there by whoever plays the tenant): it is listed and can be removed,
# but it can't be a parent nor be published.

function Get-IppsStorePath {
    if ($env:IPPS_STUB_DATA) { $env:IPPS_STUB_DATA } else { Join-Path $PSScriptRoot 'ippssession.json' }
}

function Read-IppsStore {
    $path = Get-IppsStorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ Labels = @($data.Labels | Where-Object { $_ }); LabelPolicies = @($data.LabelPolicies | Where-Object { $_ }) }
}

function Save-IppsStore($store) {
    ConvertTo-Json -Depth 5 -InputObject @{ Labels = @($store.Labels); LabelPolicies = @($store.LabelPolicies) } |
        Set-Content -Path (Get-IppsStorePath)
}

function Connect-IPPSSession {
    param($Certificate, [string]$AppId, [string]$Organization, [string[]]$CommandName)
    if (-not $Certificate -or -not $AppId -or -not $Organization) { throw 'Connect-IPPSSession: Certificate, AppId and Organization are required.' }
    $script:IppsOrganization = $Organization
}

function Assert-IppsSession {
    if (-not $script:IppsOrganization) { throw 'You must call Connect-IPPSSession before calling any other cmdlet.' }
}

# A label by its name or its id (with or without dashes).
function Find-Label($store, [string]$Identity) {
    $store.Labels | Where-Object { $_.Name -eq $Identity -or $_.ImmutableId -eq $Identity -or ($_.ImmutableId -replace '-') -eq ($Identity -replace '-') } |
        Select-Object -First 1
}

function Get-Label {
    param([string]$Identity)
    Assert-IppsSession
    $store = Read-IppsStore
    if ($Identity) {
        $label = Find-Label $store $Identity
        if (-not $label) { Write-Error "The label '$Identity' couldn't be found."; return }
        return $label
    }
    $store.Labels | Sort-Object { [int]$_.Priority }
}

function New-Label {
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$DisplayName, [Parameter(Mandatory)][string]$Tooltip,
        [string]$ParentId, [string]$Comment)
    Assert-IppsSession
    $store = Read-IppsStore
    if (Find-Label $store $Name) { Write-Error "A label named '$Name' already exists."; return }
    if ($ParentId) {
        $parent = Find-Label $store $ParentId
        if (-not $parent) { Write-Error "The parent label '$ParentId' couldn't be found."; return }
        if ($parent.PendingDeletion) { Write-Error "InvalidParentLabelInModernLabelSchemeException: the parent label '$($parent.Name)' is pending deletion."; return }
        if ($parent.ParentId) { Write-Error "The label '$($parent.Name)' is a sublabel and can't have sublabels."; return }
        $ParentId = $parent.ImmutableId
    }
    $priority = ($store.Labels | ForEach-Object { [int]$_.Priority } | Measure-Object -Maximum).Maximum
    $id = [guid]::NewGuid().ToString()
    $label = [pscustomobject]@{ Name = $Name; DisplayName = $DisplayName; Tooltip = $Tooltip; Comment = $Comment; ImmutableId = $id
        Guid = $id; ParentId = $(if ($ParentId) { $ParentId } else { $null }); Priority = $(if ($null -eq $priority) { 0 } else { $priority + 1 }) }
    $store.Labels = @($store.Labels) + $label
    Save-IppsStore $store
    $label
}

# The label's content marking (footer) and encryption settings, as given.
function Set-Label {
    param([Parameter(Mandatory)][string]$Identity, [string]$DisplayName, [string]$Tooltip,
        [bool]$ApplyContentMarkingFooterEnabled, [string]$ApplyContentMarkingFooterText, [int]$ApplyContentMarkingFooterFontSize,
        [string]$ApplyContentMarkingFooterFontColor, [string]$ApplyContentMarkingFooterAlignment, [int]$ApplyContentMarkingFooterMargin,
        [bool]$EncryptionEnabled, [string]$EncryptionProtectionType, [bool]$EncryptionDoNotForward, [bool]$EncryptionPromptUser,
        [string]$EncryptionRightsDefinitions, [string]$EncryptionContentExpiredOnDateInDaysOrNever, [int]$EncryptionOfflineAccessDays)
    Assert-IppsSession
    $store = Read-IppsStore
    $label = Find-Label $store $Identity
    if (-not $label) { Write-Error "The label '$Identity' couldn't be found."; return }
    foreach ($key in $PSBoundParameters.Keys | Where-Object { $_ -ne 'Identity' }) {
        $label | Add-Member -Force -NotePropertyName $key -NotePropertyValue $PSBoundParameters[$key]
    }
    Save-IppsStore $store
}

function Remove-Label {
    param([Parameter(Mandatory)][string]$Identity, [bool]$Confirm)
    Assert-IppsSession
    $store = Read-IppsStore
    $label = Find-Label $store $Identity
    if (-not $label) { Write-Error "The label '$Identity' couldn't be found."; return }
    if ($store.Labels | Where-Object { $_.ParentId -eq $label.ImmutableId }) { Write-Error "The label '$($label.Name)' has sublabels; remove them first."; return }
    $store.Labels = @($store.Labels | Where-Object { $_ -ne $label })
    foreach ($policy in $store.LabelPolicies) { $policy.Labels = @($policy.Labels | Where-Object { $_ -ne $label.Name }) }
    Save-IppsStore $store
}

# The labels named that can't be published (not in the tenant, or pending deletion), as one LabelNotExistsException.
function Assert-Publishable($store, [string[]]$Labels) {
    $missing = @($Labels | Where-Object { $l = Find-Label $store $_; -not $l -or $l.PendingDeletion })
    if ($missing) { throw "LabelNotExistsException: these labels don't exist or are pending deletion: '$($missing -join ' ')'" }
}

function Get-LabelPolicy {
    param([string]$Identity)
    Assert-IppsSession
    $policies = (Read-IppsStore).LabelPolicies
    if ($Identity) {
        $policies = @($policies | Where-Object { $_.Name -eq $Identity })
        if (-not $policies) { Write-Error "The label policy '$Identity' couldn't be found."; return }
    }
    $policies
}

function New-LabelPolicy {
    param([Parameter(Mandatory)][string]$Name, [string[]]$Labels, [string]$Comment, [string[]]$ExchangeLocation)
    Assert-IppsSession
    $store = Read-IppsStore
    if ($store.LabelPolicies | Where-Object { $_.Name -eq $Name }) { Write-Error "A label policy named '$Name' already exists."; return }
    try { Assert-Publishable $store $Labels } catch { Write-Error $_.Exception.Message; return }
    $policy = [pscustomobject]@{ Name = $Name; Guid = [guid]::NewGuid().ToString(); Labels = @($Labels | ForEach-Object { (Find-Label $store $_).Name })
        Comment = $Comment; ExchangeLocation = @($ExchangeLocation) }
    $store.LabelPolicies = @($store.LabelPolicies) + $policy
    Save-IppsStore $store
    $policy
}

# Labels added to the policy; one that it publishes already is refused.
function Set-LabelPolicy {
    param([Parameter(Mandatory)][string]$Identity, [string[]]$AddLabels, [string]$Comment)
    Assert-IppsSession
    $store = Read-IppsStore
    $policy = $store.LabelPolicies | Where-Object { $_.Name -eq $Identity } | Select-Object -First 1
    if (-not $policy) { Write-Error "The label policy '$Identity' couldn't be found."; return }
    try { Assert-Publishable $store $AddLabels } catch { Write-Error $_.Exception.Message; return }
    $names = @($AddLabels | ForEach-Object { (Find-Label $store $_).Name })
    $published = @($names | Where-Object { @($policy.Labels) -contains $_ })
    if ($published) { Write-Error "The labels '$($published -join ' ')' are already published in the policy '$($policy.Name)'."; return }
    $policy.Labels = @($policy.Labels) + $names
    if ($PSBoundParameters.ContainsKey('Comment')) { $policy.Comment = $Comment }
    Save-IppsStore $store
}

# ---- Group B: mail flow and protection (transport/journal rules, connectors, tenant configuration, protection policies and rules, quarantine, allow/block lists) ----
# Objects of these kinds are kept in the store's Objects, by kind ({ "Objects": { "TransportRule": [ {...} ], ... } }). Each
# holds the parameters that made or last changed it, as named, with its Name, Identity (= Name) and Guid; a rule kind
# holds State ('Enabled'/'Disabled'). Lists come back as multi-valued properties (an ArrayList whose text is its items
# joined by spaces, as the provider reads both), a *SizeOver number as a byte-quantified size. What the tenant holds by
# itself, or gets from elsewhere than these jobs, is read from the store as seeded there: the kinds of $MailFlowSeeded
# (journal rules with Name, JournalEmailAddress, Recipient, Scope and Enabled among them), the standard preset policies
# (AntiPhishPolicy, HostedContentFilterPolicy, MalwareFilterPolicy, SafeLinksPolicy and SafeAttachmentPolicy objects with
# RecommendedPolicyType 'Standard') and OrganizationConfig, which starts as a new tenant's. The cmdlets of these kinds
# that no job calls (README) are not answered.

# A multi-valued property: a list that reads as its items joined by spaces.
class MultiValuedProperty : System.Collections.ArrayList {
    MultiValuedProperty([object[]]$items) { foreach ($i in $items) { [void]$this.Add($i) } }
    [string] ToString() { return ($this.ToArray() -join ' ') }
}

# Kinds listed, made and changed by their Get-/New-/Set- cmdlets; those of $MailFlowRemovable also removed (no job of the
# provider removes the others: README), those of $MailFlowRuleKinds also switched on and off (Enable-/Disable-).
$MailFlowKinds = 'TransportRule', 'InboundConnector', 'OutboundConnector', 'AntiPhishPolicy', 'MalwareFilterPolicy',
    'HostedContentFilterPolicy', 'SafeLinksPolicy', 'SafeLinksRule', 'ATPProtectionPolicyRule', 'EOPProtectionPolicyRule'
$MailFlowRemovable = 'TransportRule', 'JournalRule', 'InboundConnector'
$MailFlowRuleKinds = 'TransportRule', 'SafeLinksRule', 'ATPProtectionPolicyRule', 'EOPProtectionPolicyRule'
# Kinds that the tenant fills by itself: Get- only, from the store.
$MailFlowSeeded = 'JournalRule', 'SafeAttachmentPolicy', 'DkimSigningConfig', 'RMSTemplate', 'DataClassification', 'MessageClassification',
    'OMEConfiguration'
# The policies that a rule of a kind names: each must exist.
$MailFlowRuleRefs = @{ SafeLinksRule = @{ SafeLinksPolicy = 'SafeLinksPolicy' }
    EOPProtectionPolicyRule = @{ AntiPhishPolicy = 'AntiPhishPolicy'; HostedContentFilterPolicy = 'HostedContentFilterPolicy'; MalwareFilterPolicy = 'MalwareFilterPolicy' }
    ATPProtectionPolicyRule = @{ SafeAttachmentPolicy = 'SafeAttachmentPolicy'; SafeLinksPolicy = 'SafeLinksPolicy' } }
# The lists that the service shows empty on an object of a kind that has none of them set.
$MailFlowEmptyLists = @{ InboundConnector = 'SenderDomains', 'SenderIPAddresses', 'EFSkipIPs', 'EFUsers'
    OutboundConnector = 'SmartHosts', 'RecipientDomains' }
# A new tenant's configuration objects.
$MailFlowSingletons = @{ OrganizationConfig = @{ IsDehydrated = $false; OAuth2ClientProfileEnabled = $true; RejectDirectSend = $false } }

function Get-MailFlowItems($store, [string]$Kind) { @($store.Objects.$Kind | Where-Object { $_ }) }

function Set-MailFlowItems($store, [string]$Kind, $items) {
    if (-not $store.Objects) { $store.Objects = [pscustomobject]@{} }
    $store.Objects | Add-Member -Force -NotePropertyName $Kind -NotePropertyValue @($items)
}

function Find-MailFlowItem($store, [string]$Kind, [string]$Identity) {
    $found = Get-MailFlowItems $store $Kind | Where-Object { $Identity -and @($_.Identity, $_.Name, $_.Guid) -contains $Identity } | Select-Object -First 1
    if (-not $found) { throw "The operation couldn't be performed because object '$Identity' couldn't be found on 'stand-in.prod.outlook.com'." }
    $found
}

# Named arguments of a plain function ($args: '-Name:' or '-Name' then its value; a name with none is a switch).
function ConvertFrom-MailFlowArguments([object[]]$Arguments) {
    $named = [ordered]@{}
    for ($i = 0; $i -lt $Arguments.Count; $i++) {
        if ($Arguments[$i] -is [string] -and $Arguments[$i] -match '^-(\w+):?$') {
            $name = $Matches[1]
            if ($i + 1 -lt $Arguments.Count -and -not ($Arguments[$i + 1] -is [string] -and $Arguments[$i + 1] -match '^-\w+:?$')) {
                $named[$name] = $Arguments[++$i]
            } else { $named[$name] = $true }
        } elseif (-not $named.Contains('Identity')) { $named['Identity'] = $Arguments[$i] }
    }
    foreach ($key in @($named.Keys)) {
        $value = $named[$key]
        if ($value -is [System.Management.Automation.SwitchParameter]) { $named[$key] = $value.IsPresent }
        elseif ($value -is [timespan]) { $named[$key] = $value.ToString() }
        elseif ($value -is [datetime]) { $named[$key] = $value.ToUniversalTime().ToString('o') }
        elseif ($value -is [System.Collections.IEnumerable] -and $value -isnot [string]) { $named[$key] = @($value | ForEach-Object { $_ }) }
    }
    foreach ($key in 'Confirm', 'Force', 'WhatIf') { $named.Remove($key) }
    $named
}

# An object as its Get- cmdlet shows it.
function Out-MailFlowItem($item) {
    $out = [ordered]@{}
    foreach ($p in $item.PSObject.Properties) {
        $value = $p.Value
        if ($value -is [System.Collections.IEnumerable] -and $value -isnot [string]) { $value = [MultiValuedProperty]::new(@($value)) }
        elseif ($p.Name -like '*SizeOver' -and $null -ne $value -and ($value -as [long]) -ne $null) {
            $value = [string]::Format([cultureinfo]::InvariantCulture, '{0:0.##} KB ({1:N0} bytes)', [long]$value / 1KB, [long]$value)
        }
        $out[$p.Name] = $value
    }
    [pscustomobject]$out
}

function Get-MailFlowItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $store = Read-Store
    $items = if ($named['Identity']) { @(Find-MailFlowItem $store $Kind $named['Identity']) } else { Get-MailFlowItems $store $Kind }
    foreach ($item in $items) {
        foreach ($list in @($MailFlowEmptyLists[$Kind] | Where-Object { $_ -and $null -eq $item.$_ })) { $item.PSObject.Properties.Remove($list); $item.PSObject.Properties.Add([psnoteproperty]::new($list, @())) }
        Out-MailFlowItem $item
    }
}

# The changed fields of an object; a rule's Enabled is its State, MakeDefault makes it the kind's one default.
function Set-MailFlowFields($store, [string]$Kind, $item, $named) {
    foreach ($ref in @($MailFlowRuleRefs[$Kind].Keys | Where-Object { $_ })) {
        if ($named[$ref]) { $null = Find-MailFlowItem $store $MailFlowRuleRefs[$Kind][$ref] $named[$ref] }
    }
    if ($named.Contains('Name') -and $named['Name'] -ne $item.Name) {
        if (Get-MailFlowItems $store $Kind | Where-Object { $_.Name -eq $named['Name'] }) { throw "An object with the name '$($named['Name'])' already exists ($Kind)." }
        $item | Add-Member -Force Identity $named['Name']
    }
    if ($named.Contains('MakeDefault')) {
        if ($named['MakeDefault']) { foreach ($other in Get-MailFlowItems $store $Kind) { $other | Add-Member -Force IsDefault $false } }
        $named['IsDefault'] = $named['MakeDefault']; $named.Remove('MakeDefault')
    }
    if ($MailFlowRuleKinds -contains $Kind -and $named.Contains('Enabled')) {
        $named['State'] = if ($named['Enabled']) { 'Enabled' } else { 'Disabled' }; $named.Remove('Enabled')
    }
    foreach ($key in @($named.Keys | Where-Object { $_ -ne 'Identity' })) { $item | Add-Member -Force -NotePropertyName $key -NotePropertyValue $named[$key] }
}

function New-MailFlowItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $name = $named['Name']
    if (-not $name) { throw "New-${Kind}: the Name parameter is required." }
    $store = Read-Store
    $items = Get-MailFlowItems $store $Kind
    if ($items | Where-Object { $_.Name -eq $name }) { throw "An object with the name '$name' already exists ($Kind)." }
    $item = [pscustomobject]@{ Name = $name; Identity = $name; Guid = [guid]::NewGuid().ToString(); IsDefault = $false }
    if ($MailFlowRuleKinds -contains $Kind) {
        $item | Add-Member State 'Enabled'
        if (-not $named.Contains('Priority')) { $named['Priority'] = $items.Count }
    }
    elseif ($Kind -like '*Connector' -or $Kind -eq 'JournalRule') { $item | Add-Member Enabled $true }
    Set-MailFlowFields $store $Kind $item $named
    Set-MailFlowItems $store $Kind (@($items) + $item)
    Save-Store $store
    Out-MailFlowItem $item
}

function Set-MailFlowItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $store = Read-Store
    Set-MailFlowFields $store $Kind (Find-MailFlowItem $store $Kind $named['Identity']) $named
    Save-Store $store
}

function Remove-MailFlowItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $store = Read-Store
    $item = Find-MailFlowItem $store $Kind $named['Identity']
    Set-MailFlowItems $store $Kind @(Get-MailFlowItems $store $Kind | Where-Object { $_.Guid -ne $item.Guid })
    Save-Store $store
}

function Set-MailFlowState([string]$Kind, [string]$State, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $store = Read-Store
    (Find-MailFlowItem $store $Kind $named['Identity']) | Add-Member -Force State $State
    Save-Store $store
}

# The functions made for each kind run the module's own helpers: the kind and verb are read from the function's name.
# A refusal (an unknown identity, a taken name) is written as an error record, as the service writes it.
$MailFlowCommand = {
    $verb, $kind = $MyInvocation.MyCommand.Name -split '-', 2
    try {
        switch ($verb) {
            'Get' { Get-MailFlowItem $kind $args }
            'New' { New-MailFlowItem $kind $args }
            'Set' { Set-MailFlowItem $kind $args }
            'Remove' { Remove-MailFlowItem $kind $args }
            default { Set-MailFlowState $kind "${verb}d" $args }
        }
    } catch { Write-Error -Message $_.Exception.Message }
}
foreach ($kind in $MailFlowKinds) {
    Set-Item "function:script:Get-$kind" $MailFlowCommand
    Set-Item "function:script:New-$kind" $MailFlowCommand
    Set-Item "function:script:Set-$kind" $MailFlowCommand
}
foreach ($removable in $MailFlowRemovable) { Set-Item "function:script:Remove-$removable" $MailFlowCommand }
foreach ($rule in $MailFlowRuleKinds) {
    Set-Item "function:script:Enable-$rule" $MailFlowCommand
    Set-Item "function:script:Disable-$rule" $MailFlowCommand
}
foreach ($seeded in $MailFlowSeeded) { Set-Item "function:script:Get-$seeded" $MailFlowCommand }

# The tenant's organization configuration, as the store holds it over a new tenant's.
function Get-MailFlowSingleton([string]$Kind) {
    $out = [ordered]@{ Identity = $Kind }
    foreach ($key in $MailFlowSingletons[$Kind].Keys) { $out[$key] = $MailFlowSingletons[$Kind][$key] }
    foreach ($p in @((Read-Store).Objects.$Kind | Where-Object { $_ }) | ForEach-Object { $_.PSObject.Properties }) { $out[$p.Name] = $p.Value }
    [pscustomobject]$out
}

function Set-MailFlowSingleton([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-MailFlowArguments $Arguments
    $store = Read-Store
    $config = @($store.Objects.$Kind | Where-Object { $_ }) | Select-Object -First 1
    if (-not $config) { $config = [pscustomobject]@{}; Set-MailFlowItems $store $Kind $config }
    foreach ($key in @($named.Keys | Where-Object { $_ -ne 'Identity' })) {
        if (-not $MailFlowSingletons[$Kind].ContainsKey($key)) { throw "A parameter cannot be found that matches parameter name '$key'." }
        $config | Add-Member -Force -NotePropertyName $key -NotePropertyValue $named[$key]
    }
    Save-Store $store
}

function Get-OrganizationConfig { Get-MailFlowSingleton 'OrganizationConfig' }
function Set-OrganizationConfig { Set-MailFlowSingleton 'OrganizationConfig' $args }
