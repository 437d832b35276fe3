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
# Group A's cmdlets (recipients: mailboxes, contacts, dynamic lists, send-as, inbox rules, mobile devices, retention) are at the end.

function Get-StorePath {
    if ($env:EXO_STUB_DATA) { $env:EXO_STUB_DATA } else { Join-Path $PSScriptRoot 'exchangeonline.json' }
}

function Read-Store {
    $path = Get-StorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ TenantId = $data.TenantId; Mailboxes = @($data.Mailboxes | Where-Object { $_ })
        Groups = @($data.Groups | Where-Object { $_ }); Contacts = @($data.Contacts | Where-Object { $_ })
        Objects = $data.Objects
        RecipientItems = @($data.RecipientItems | Where-Object { $_ }) }
}

function Save-Store($store) {
    ConvertTo-Json -Depth 5 -InputObject @{ TenantId = $store.TenantId; Mailboxes = @($store.Mailboxes); Groups = @($store.Groups)
        Contacts = @($store.Contacts)
        Objects = $store.Objects
        RecipientItems = @($store.RecipientItems) } |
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
        ProhibitSendReceiveQuota = '50 GB (53,687,091,200 bytes)'; ArchiveDatabase = $m.ArchiveDatabase
        RetentionPolicy = $(if ($m.PSObject.Properties['RetentionPolicy']) { $m.RetentionPolicy } else { 'Default MRM Policy' })
        RoleAssignmentPolicy = 'Default Role Assignment Policy'; AddressBookPolicy = $m.AddressBookPolicy
        AutoExpandingArchiveEnabled = [bool]$m.AutoExpandingArchiveEnabled; ExchangeGuid = $m.Guid; ForwardingAddress = $m.ForwardingAddress
        ForwardingSmtpAddress = $m.ForwardingSmtpAddress; DeliverToMailboxAndForward = [bool]$m.DeliverToMailboxAndForward
        MessageCopyForSentAsEnabled = $false; MessageCopyForSendOnBehalfEnabled = $false
        MailTip = "$($m.MailTip)"; GrantSendOnBehalfTo = @($m.GrantSendOnBehalfTo | Where-Object { $_ }) }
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
        [bool]$DeliverToMailboxAndForward, [switch]$WhatIf, [string[]]$GrantSendOnBehalfTo, [switch]$Confirm)
    process {
        $store = Read-Store
        $m = Find-One $store.Mailboxes $Identity
        if ($WhatIf) { return }
        Set-MailFlow $m $PSBoundParameters
        $fields = @{}
        foreach ($key in 'RetentionPolicy', 'AddressBookPolicy') {
            $name = $PSBoundParameters[$key]
            $known = if ($key -eq 'RetentionPolicy') { @(Get-RetentionPolicy).Name } else { $script:Policies[$key] }
            if ($name -and $known -notcontains $name) { throw "The operation couldn't be performed because object '$name' couldn't be found." }
        }
        # Forwarding: to a recipient of the tenant (kept by its address) or an outside SMTP address; null clears it.
        if ($ForwardingAddress) { $PSBoundParameters['ForwardingAddress'] = (Get-Recipient $ForwardingAddress).PrimarySmtpAddress }
        foreach ($key in 'ForwardingAddress', 'ForwardingSmtpAddress') { if ($PSBoundParameters.ContainsKey($key) -and -not $PSBoundParameters[$key]) { $PSBoundParameters[$key] = $null } }
        foreach ($key in 'HiddenFromAddressListsEnabled', 'MailTip', 'RetentionPolicy', 'AddressBookPolicy', 'ForwardingAddress',
            'ForwardingSmtpAddress', 'DeliverToMailboxAndForward', 'GrantSendOnBehalfTo') {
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
        $store = Read-Store
        $m = Find-One (@($store.Mailboxes) + @($store.RecipientItems | Where-Object { $_.Kind -eq 'MailUser' })) $Identity
        [pscustomobject]@{ Identity = $m.Name; Name = $m.Name; DisplayName = $m.DisplayName; UserPrincipalName = $m.UserPrincipalName
            FirstName = "$($m.FirstName)"; LastName = "$($m.LastName)"; Initials = "$($m.Initials)" }
    }
}

function Out-Group($g) {
    [pscustomobject]@{ Identity = $g.Name; Name = $g.Name; DisplayName = $g.DisplayName; Alias = $g.Alias
        PrimarySmtpAddress = $g.PrimarySmtpAddress; WindowsEmailAddress = $g.PrimarySmtpAddress; EmailAddresses = @($g.EmailAddresses)
        RecipientTypeDetails = $g.RecipientTypeDetails; Guid = $g.Guid; ExchangeObjectId = $g.Guid
        DistinguishedName = "CN=$($g.Name),OU=Groups"; ManagedBy = @($g.ManagedBy)
        HiddenFromAddressListsEnabled = [bool]$g.HiddenFromAddressListsEnabled; GrantSendOnBehalfTo = @($g.GrantSendOnBehalfTo | Where-Object { $_ }) } | Add-MailFlow $g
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
        [bool]$RequireSenderAuthenticationEnabled, [string[]]$GrantSendOnBehalfTo)
    $store = Read-Store
    $group = Find-One $store.Groups $Identity
    Set-MailFlow $group $PSBoundParameters
    foreach ($key in 'DisplayName', 'HiddenFromAddressListsEnabled', 'ManagedBy', 'GrantSendOnBehalfTo' | Where-Object { $PSBoundParameters.ContainsKey($_) }) {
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
    param([Parameter(Position = 0, ValueFromPipeline)][string]$Identity, [string[]]$RecipientTypeDetails, [string]$Filter)
    process {
    $store = Read-Store
    $all = @($store.Mailboxes) + @($store.Groups) + @($store.Contacts | ForEach-Object { $_ | Add-Member RecipientTypeDetails MailContact -PassThru -Force })
    $all += @($store.RecipientItems | Where-Object { $_.Kind -in 'DynamicDistributionGroup', 'MailUser' })
    $found = if ($Identity) { @(Find-One $all $Identity) } else { $all }
    foreach ($r in $found | Where-Object { (-not $RecipientTypeDetails -or $RecipientTypeDetails -contains $_.RecipientTypeDetails) -and (Test-Filter $_ $Filter) }) {
        [pscustomobject]@{ Identity = $r.Name; Id = $r.Name; Name = $r.Name; DisplayName = $r.DisplayName; Alias = $r.Alias
            PrimarySmtpAddress = $r.PrimarySmtpAddress; WindowsEmailAddress = $r.PrimarySmtpAddress
            RecipientType = $(if ($r.RecipientTypeDetails -like '*Mailbox') { 'UserMailbox' } else { $r.RecipientTypeDetails })
            RecipientTypeDetails = $r.RecipientTypeDetails }
    }
    }
}

# A mail contact with its mail flow as the provider reads it (accepted and rejected senders by address).
function Get-MailContact {
    param([Parameter(Position = 0)][string]$Identity, [string]$Filter)
    $contacts = (Read-Store).Contacts | Where-Object { Test-Filter ([pscustomobject]@{ ExternalEmailAddress = $_.PrimarySmtpAddress }) $Filter }
    foreach ($c in $(if ($Identity) { @(Find-One $contacts $Identity) } else { $contacts })) {
    [pscustomobject]@{ Identity = $c.Name; Name = $c.Name; DisplayName = $c.DisplayName; PrimarySmtpAddress = $c.PrimarySmtpAddress
        ExternalEmailAddress = "SMTP:$($c.PrimarySmtpAddress)" } | Add-MailFlow $c
    }
}

# The contact's mail flow under the names that the provider sends; each sender must be a recipient of the tenant.
function Set-MailContact {
    param([Parameter(Position = 0, Mandatory)][string]$Identity, [string[]]$AcceptAccounts, [string[]]$RejectAccounts,
        [bool]$RequireSenderAuthenticationEnabled, [bool]$HiddenFromAddressLists, [int]$UseMapiRichTextFormat)
    $store = Read-Store
    $contact = Find-One $store.Contacts $Identity
    Set-MailFlow $contact $PSBoundParameters
    foreach ($key in 'HiddenFromAddressLists', 'UseMapiRichTextFormat' | Where-Object { $PSBoundParameters.ContainsKey($_) }) {
        $contact | Add-Member -NotePropertyName $key -NotePropertyValue $PSBoundParameters[$key] -Force
    }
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
# RecommendedPolicyType 'Standard') and OrganizationConfig and AdminAuditLogConfig, which start as a new tenant's. The cmdlets of these kinds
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
$MailFlowSingletons = @{ OrganizationConfig = @{ IsDehydrated = $false; OAuth2ClientProfileEnabled = $true; RejectDirectSend = $false }
    AdminAuditLogConfig = @{ UnifiedAuditLogIngestionEnabled = $false; AdminAuditLogAgeLimit = '90.00:00:00' } }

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
# A journal rule is also made by the journaling add page.
Set-Item "function:script:New-JournalRule" $MailFlowCommand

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
function Get-AdminAuditLogConfig { Get-MailFlowSingleton 'AdminAuditLogConfig' }
function Set-AdminAuditLogConfig { Set-MailFlowSingleton 'AdminAuditLogConfig' $args }

# ---- Group A: recipients (mailboxes, contacts, mail users, dynamic lists, send-as, inbox rules, mobile devices, public folders, retention) ----
# Kept in the store's RecipientItems, each with its Kind: DynamicDistributionGroup, RetentionPolicyTag, RetentionPolicy (the
# tenant's 'Default MRM Policy' among them), InboxRule (with its Mailbox), RecipientPermission (send-as: Identity, Trustee),
# and, put in the file by whoever plays the tenant, MailUser, PublicFolder and ActiveSyncDevice (a mobile device, e.g.
# { "Kind": "ActiveSyncDevice", "Identity": "ann\\ExchangeActiveSyncDevices\\iPhone§A1", "Mailbox": "ann", "DeviceID": "A1",
# "DeviceType": "iPhone", "DeviceModel": "iPhone 15", "FirstSyncTime": "2026-01-05T08:00:00Z", "LastSuccessSync": "..." }).
# New contacts go to the store's Contacts.

# Named arguments of a plain function ($args: '-Name:' or '-Name' then its value; a name with none is a switch); values as
# plain data (a switch as a bool, a list as an array).
function ConvertFrom-RecipientArguments([object[]]$Arguments) {
    $named = [ordered]@{}
    for ($i = 0; $i -lt $Arguments.Count; $i++) {
        if ($Arguments[$i] -is [string] -and $Arguments[$i] -match '^-(\w+):?$') {
            $name = $Matches[1]
            $value = $true
            if ($i + 1 -lt $Arguments.Count -and -not ($Arguments[$i + 1] -is [string] -and $Arguments[$i + 1] -match '^-\w+:?$')) { $value = $Arguments[++$i] }
            if ($null -ne $value) { $value = $value.PSObject.BaseObject }
            if ($value -is [System.Management.Automation.SwitchParameter]) { $value = $value.IsPresent }
            elseif ($value -is [System.Collections.IEnumerable] -and $value -isnot [string] -and $value -isnot [hashtable]) { $value = @($value | ForEach-Object { "$_" }) }
            $named[$name] = $value
        } elseif (-not $named.Contains('Identity')) { $named['Identity'] = $Arguments[$i] }
    }
    $named
}

$script:NotFound = "The operation couldn't be performed because object '{0}' couldn't be found."

# The items of a kind (a tenant's retention policies start with its default one).
function Get-KindItems($store, [string]$Kind) {
    if ($Kind -eq 'RetentionPolicy' -and -not ($store.RecipientItems | Where-Object { $_.Kind -eq $Kind -and $_.Name -eq 'Default MRM Policy' })) {
        $store.RecipientItems = @($store.RecipientItems) + [pscustomobject]@{ Kind = $Kind; Guid = '6f1d2a3b-0c4e-4d5f-8a6b-7c8d9e0f1a2b'
            Id = '6f1d2a3b-0c4e-4d5f-8a6b-7c8d9e0f1a2b'; Identity = 'Default MRM Policy'; Name = 'Default MRM Policy'; Tags = @() }
    }
    @($store.RecipientItems | Where-Object { $_.Kind -eq $Kind })
}

function Find-Item($items, [string]$Identity) {
    $found = $items | Where-Object { $Identity -and @($_.Identity, $_.Id, $_.Guid, $_.Name, $_.Alias, $_.PrimarySmtpAddress) -contains $Identity } | Select-Object -First 1
    if (-not $found) { throw ($script:NotFound -f $Identity) }
    $found
}

# Any recipient of the tenant: mailbox, group, contact, dynamic distribution group or mail user.
function Find-Recipient($store, [string]$Identity) {
    Find-One (@($store.Mailboxes) + @($store.Groups) + @($store.Contacts) + @(Get-KindItems $store DynamicDistributionGroup) + @(Get-KindItems $store MailUser)) $Identity
}

function Test-NameTaken($store, [string]$Name, [string]$Address) {
    $all = @($store.Mailboxes) + @($store.Groups) + @($store.Contacts) + @(Get-KindItems $store DynamicDistributionGroup) + @(Get-KindItems $store MailUser)
    if ($Name -and ($all | Where-Object { $_.Name -eq $Name })) { throw "The name ""$Name"" is already being used. Please try another name." }
    if ($Address -and ($all | Where-Object { $_.PrimarySmtpAddress -eq $Address -or @($_.EmailAddresses) -contains "smtp:$Address" })) {
        throw "The proxy address ""SMTP:$Address"" is already being used."
    }
}

# An item as its Get- cmdlet shows it: its fields, lists as the ArrayList that multi-valued properties come as.
function Out-Item($item) {
    $out = [ordered]@{}
    foreach ($p in $item.PSObject.Properties | Where-Object { $_.Name -ne 'Kind' }) {
        $out[$p.Name] = if ($p.Value -is [array]) { , [System.Collections.ArrayList]@($p.Value) } else { $p.Value }
    }
    [pscustomobject]$out
}

# The given fields set on an item (Name renames its Identity too); the call's own switches are not fields.
function Set-ItemFields($item, $named) {
    foreach ($key in @($named.Keys) | Where-Object { $_ -notin 'Identity', 'Confirm', 'Force', 'WhatIf', 'Mailbox' }) {
        $item | Add-Member -NotePropertyName $key -NotePropertyValue $named[$key] -Force
        if ($key -eq 'Name') { $item | Add-Member -NotePropertyName Identity -NotePropertyValue $named[$key] -Force }
    }
}

# Kinds kept as plain objects: Get- (one by identity, or all) for those of $GetKinds; New- by name, Set- and Remove- by identity
# for those of $ItemKinds.
$GetKinds = 'DynamicDistributionGroup', 'RetentionPolicyTag', 'RetentionPolicy', 'MailUser'
$ItemKinds = 'DynamicDistributionGroup', 'RetentionPolicyTag', 'RetentionPolicy'

function Get-KindItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-RecipientArguments $Arguments
    $items = Get-KindItems (Read-Store) $Kind
    foreach ($item in $(if ($named.Identity) { @(Find-Item $items $named.Identity) } else { $items })) { Out-Item $item }
}

function New-KindItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-RecipientArguments $Arguments
    $store = Read-Store
    if (-not $named.Name) { throw "Cannot validate argument on parameter 'Name'. The argument is null or empty." }
    if ((Get-KindItems $store $Kind) | Where-Object { $_.Name -eq $named.Name }) { throw "The object '$($named.Name)' already exists." }
    $guid = [guid]::NewGuid().ToString()
    $item = [pscustomobject]@{ Kind = $Kind; Guid = $guid; Id = $guid; Identity = $named.Name; Name = $named.Name }
    if ($Kind -eq 'DynamicDistributionGroup') {
        Test-NameTaken $store $named.Name $named.PrimarySmtpAddress
        foreach ($key in 'RecipientType', 'RecipientTypeDetails') { $item | Add-Member $key 'DynamicDistributionGroup' }
        $item | Add-Member EmailAddresses @(if ($named.PrimarySmtpAddress) { "SMTP:$($named.PrimarySmtpAddress)" })
        $item | Add-Member GrantSendOnBehalfTo @()
    }
    if ($Kind -eq 'RetentionPolicy') { foreach ($tag in @($named.Tags | Where-Object { $_ })) { $null = Find-Item (Get-KindItems $store RetentionPolicyTag) $tag } }
    Set-ItemFields $item $named
    $store.RecipientItems = @($store.RecipientItems) + $item
    Save-Store $store
    Out-Item $item
}

function Set-KindItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-RecipientArguments $Arguments
    $store = Read-Store
    $item = Find-Item (Get-KindItems $store $Kind) $named.Identity
    if ($named.Name -and $named.Name -ne $item.Name -and ((Get-KindItems $store $Kind) | Where-Object { $_.Name -eq $named.Name })) { throw "The object '$($named.Name)' already exists." }
    if ($Kind -eq 'RetentionPolicy') { foreach ($tag in @($named.Tags | Where-Object { $_ })) { $null = Find-Item (Get-KindItems $store RetentionPolicyTag) $tag } }
    # A group's addresses: @{Add=..}/@{Remove=..} as secondary ones; PrimarySmtpAddress makes one the primary.
    $addresses = [System.Collections.Generic.List[string]]@($item.EmailAddresses | Where-Object { $_ })
    if ($named.EmailAddresses -is [hashtable]) {
        foreach ($a in @($named.EmailAddresses['Add'])) { if ($a) { Test-NameTaken $store $null $a; $addresses.Add("smtp:$a") } }
        foreach ($a in @($named.EmailAddresses['Remove'])) { if ($a) { $addresses.RemoveAll([Predicate[string]] { param($x) ($x -replace '^smtp:', '') -eq $a }) | Out-Null } }
        $named.Remove('EmailAddresses')
        $item | Add-Member EmailAddresses @($addresses) -Force
    }
    if ($named.PrimarySmtpAddress) {
        $primary = $named.PrimarySmtpAddress
        $item | Add-Member EmailAddresses @(@("SMTP:$primary") + @($addresses | Where-Object { ($_ -replace '^smtp:', '') -ne $primary } | ForEach-Object { $_ -creplace '^SMTP:', 'smtp:' })) -Force
        $item | Add-Member PrimarySmtpAddress $primary -Force
        $named.Remove('PrimarySmtpAddress')
    }
    Set-ItemFields $item $named
    Save-Store $store
}

function Remove-KindItem([string]$Kind, [object[]]$Arguments) {
    $named = ConvertFrom-RecipientArguments $Arguments
    $store = Read-Store
    $item = Find-Item (Get-KindItems $store $Kind) $named.Identity
    $store.RecipientItems = @($store.RecipientItems | Where-Object { $_ -ne $item })
    Save-Store $store
}

# (bound to this module, so that they reach its private functions)
$module = $ExecutionContext.SessionState.Module
foreach ($readKind in $GetKinds) {
    Set-Item "function:script:Get-$readKind" $module.NewBoundScriptBlock([scriptblock]::Create("Get-KindItem '$readKind' `$args"))
}
foreach ($kind in $ItemKinds) {
    Set-Item "function:script:New-$kind" $module.NewBoundScriptBlock([scriptblock]::Create("New-KindItem '$kind' `$args"))
    Set-Item "function:script:Set-$kind" $module.NewBoundScriptBlock([scriptblock]::Create("Set-KindItem '$kind' `$args"))
    Set-Item "function:script:Remove-$kind" $module.NewBoundScriptBlock([scriptblock]::Create("Remove-KindItem '$kind' `$args"))
}

# Mailboxes: their archive, auto-reply, folders' sizes and signature.
function Set-MailboxFields([string]$Identity, [hashtable]$Fields) {
    $store = Read-Store
    $m = Find-One $store.Mailboxes $Identity
    foreach ($key in $Fields.Keys) { $m | Add-Member -NotePropertyName $key -NotePropertyValue $Fields[$key] -Force }
    Save-Store $store
}

function Enable-Mailbox {
    param([Parameter(Position = 0)][string]$Identity, [switch]$Archive, [switch]$AutoExpandingArchive)
    $m = Find-One (Read-Store).Mailboxes $Identity
    if ($AutoExpandingArchive) {
        if (-not $m.ArchiveDatabase) { throw "The archive of mailbox '$Identity' isn't enabled." }
        Set-MailboxFields $Identity @{ AutoExpandingArchiveEnabled = $true }
    } elseif ($Archive) {
        if ($m.ArchiveDatabase) { throw "The mailbox '$Identity' already has an archive." }
        Set-MailboxFields $Identity @{ ArchiveDatabase = "$($m.Name)-archive"; ArchiveGuid = [guid]::NewGuid().ToString() }
    }
}

function Disable-Mailbox {
    param([Parameter(Position = 0)][string]$Identity, [switch]$Archive, [switch]$Confirm)
    $m = Find-One (Read-Store).Mailboxes $Identity
    if (-not $m.ArchiveDatabase) { throw "The mailbox '$Identity' has no archive." }
    Set-MailboxFields $Identity @{ ArchiveDatabase = $null; ArchiveGuid = $null; AutoExpandingArchiveEnabled = $false }
}

function Get-MailboxAutoReplyConfiguration {
    param([Parameter(Position = 0)][string]$Identity)
    $m = Find-One (Read-Store).Mailboxes $Identity
    [pscustomobject]@{ Identity = $m.Name; AutoReplyState = $(if ($m.AutoReplyState) { $m.AutoReplyState } else { 'Disabled' })
        StartTime = $(if ($m.AutoReplyStartTime) { [datetime]$m.AutoReplyStartTime } else { $null })
        EndTime = $(if ($m.AutoReplyEndTime) { [datetime]$m.AutoReplyEndTime } else { $null })
        InternalMessage = "$($m.AutoReplyInternalMessage)"; ExternalMessage = "$($m.AutoReplyExternalMessage)" }
}

function Set-MailboxAutoReplyConfiguration {
    param([Parameter(Position = 0)][string]$Identity, [ValidateSet('Disabled', 'Enabled', 'Scheduled')][string]$AutoReplyState,
        [string]$InternalMessage, [string]$ExternalMessage, $StartTime, $EndTime)
    $fields = @{}
    foreach ($key in 'AutoReplyState', 'InternalMessage', 'ExternalMessage', 'StartTime', 'EndTime' | Where-Object { $PSBoundParameters.ContainsKey($_) }) {
        $value = $PSBoundParameters[$key]
        $fields[$(if ($key -eq 'AutoReplyState') { $key } else { "AutoReply$key" })] = if ($value -is [datetime]) { $value.ToString('o') } else { $value }
    }
    Set-MailboxFields $Identity $fields
}

# A mailbox's folder of a scope (Calendar, Contacts, ...); the recoverable items' size is the mailbox's RecoverableItemsSize
# in bytes (0 when unset), the others' 0.
function Get-MailboxFolderStatistics {
    param([Parameter(Position = 0)][string]$Identity, [Parameter(Mandatory)][string]$FolderScope)
    $m = Find-One (Read-Store).Mailboxes $Identity
    $bytes = if ($FolderScope -eq 'RecoverableItems') { [long]$m.RecoverableItemsSize } else { 0 }
    $name = if ($FolderScope -eq 'RecoverableItems') { 'Recoverable Items' } else { $FolderScope }
    [pscustomobject]@{ Identity = "$($m.Name)\$name"; Name = $name; FolderPath = "/$name"
        FolderAndSubfolderSize = [string]::Format([cultureinfo]::InvariantCulture, '{0:0.##} MB ({1:N0} bytes)', $bytes / 1MB, $bytes) }
}

function Set-MailboxMessageConfiguration {
    param([Parameter(Position = 0)][string]$Identity, [bool]$AutoAddSignature, [bool]$AutoAddSignatureOnReply,
        [bool]$AutoAddSignatureOnMobile, [string]$SignatureHtml, [string]$SignatureText)
    $fields = @{}
    foreach ($key in $PSBoundParameters.Keys | Where-Object { $_ -ne 'Identity' }) { $fields[$key] = $PSBoundParameters[$key] }
    Set-MailboxFields $Identity $fields
}

# Contacts: made from a name and an external address, their address book fields read and changed, removed.
function New-MailContact {
    param([string]$Name, [string]$ExternalEmailAddress)
    $store = Read-Store
    $address = $ExternalEmailAddress -replace '^smtp:', ''
    Test-NameTaken $store $Name $address
    $contact = [pscustomobject]@{ Name = $Name; DisplayName = $Name; Alias = ($Name -replace '[^\w.-]', ''); PrimarySmtpAddress = $address
        Guid = [guid]::NewGuid().ToString() }
    $store.Contacts = @($store.Contacts) + $contact
    Save-Store $store
    Get-MailContact $Name
}

$script:ContactFields = 'DisplayName', 'FirstName', 'Initials', 'LastName', 'StreetAddress', 'City', 'StateOrProvince', 'PostalCode',
    'CountryOrRegion', 'Title', 'Company', 'Department', 'Office', 'Phone', 'Fax', 'HomePhone', 'MobilePhone', 'Pager', 'WebPage', 'Notes', 'Manager'

function Get-Contact {
    param([Parameter(Position = 0)][string]$Identity)
    $c = Find-One (Read-Store).Contacts $Identity
    $out = [ordered]@{ Identity = $c.Name; Id = $c.Name; Name = $c.Name; Alias = $c.Alias; PrimarySmtpAddress = $c.PrimarySmtpAddress
        WindowsEmailAddress = $c.PrimarySmtpAddress; RecipientType = 'MailContact'; RecipientTypeDetails = 'MailContact'
        HiddenFromAddressLists = [bool]$c.HiddenFromAddressLists; UseMapiRichTextFormat = $(if ($null -ne $c.UseMapiRichTextFormat) { [int]$c.UseMapiRichTextFormat } else { 2 }) }
    foreach ($key in $script:ContactFields) { $out[$key] = $c.$key }
    [pscustomobject]$out
}

function Set-Contact {
    $named = ConvertFrom-RecipientArguments $args
    $store = Read-Store
    $contact = Find-One $store.Contacts $named.Identity
    if ($named.Manager) { $named.Manager = (Find-Recipient $store $named.Manager).Name }
    foreach ($key in $script:ContactFields | Where-Object { $named.Contains($_) }) {
        $contact | Add-Member -NotePropertyName $key -NotePropertyValue $named[$key] -Force
    }
    Save-Store $store
}

function Remove-MailContact {
    param([Parameter(Position = 0)][string]$Identity, [switch]$Confirm)
    $store = Read-Store
    $contact = Find-One $store.Contacts $Identity
    $store.Contacts = @($store.Contacts | Where-Object { $_ -ne $contact })
    Save-Store $store
}

function Remove-DistributionGroup {
    param([Parameter(Position = 0)][string]$Identity, [switch]$BypassSecurityGroupManagerCheck, [switch]$Confirm)
    $store = Read-Store
    $group = Find-One $store.Groups $Identity
    $store.Groups = @($store.Groups | Where-Object { $_ -ne $group })
    Save-Store $store
}

# Send-as: a trustee (kept by its principal name, else address) on a recipient (kept by its name).
function Get-RecipientPermission {
    param([Parameter(Position = 0)][string]$Identity, [string]$Trustee, [string[]]$AccessRights, $ResultSize)
    $store = Read-Store
    $perms = Get-KindItems $store RecipientPermission
    if ($Identity) { $name = (Find-Recipient $store $Identity).Name; $perms = $perms | Where-Object { $_.Identity -eq $name } }
    if ($Trustee) { $t = Find-Recipient $store $Trustee; $perms = $perms | Where-Object { @($t.UserPrincipalName, $t.PrimarySmtpAddress) -contains $_.Trustee } }
    foreach ($p in $perms) {
        $t = Find-Recipient $store $p.Trustee
        [pscustomobject]@{ Identity = $p.Identity; Trustee = $p.Trustee; TrusteeSidString = $t.Guid; AccessRights = @('SendAs'); AccessControlType = 'Allow'; IsInherited = $false }
    }
}

function Set-RecipientPermission([string]$Identity, [string]$Trustee, [string[]]$AccessRights, [bool]$Add) {
    if (@($AccessRights) -ne 'SendAs') { throw "Cannot bind parameter 'AccessRights'. Only SendAs can be given." }
    $store = Read-Store
    $name = (Find-Recipient $store $Identity).Name
    $t = Find-Recipient $store $Trustee
    $key = if ($t.UserPrincipalName) { $t.UserPrincipalName } else { $t.PrimarySmtpAddress }
    $rest = @($store.RecipientItems | Where-Object { -not ($_.Kind -eq 'RecipientPermission' -and $_.Identity -eq $name -and $_.Trustee -eq $key) })
    if (-not $Add -and $rest.Count -eq @($store.RecipientItems).Count) { throw "The send-as permission of '$Trustee' on '$Identity' couldn't be found." }
    $store.RecipientItems = $rest + @(if ($Add) { [pscustomobject]@{ Kind = 'RecipientPermission'; Identity = $name; Trustee = $key } })
    Save-Store $store
}

function Add-RecipientPermission {
    param([Parameter(Position = 0)][string]$Identity, [string]$Trustee, [string[]]$AccessRights, [switch]$Confirm)
    Set-RecipientPermission $Identity $Trustee $AccessRights $true
}

function Remove-RecipientPermission {
    param([Parameter(Position = 0)][string]$Identity, [string]$Trustee, [string[]]$AccessRights, [switch]$Confirm)
    Set-RecipientPermission $Identity $Trustee $AccessRights $false
}

# Inbox rules of a mailbox: identity '<mailbox>\<number>', priority in the order made, on when made.
$script:RuleSizes = 'WithinSizeRangeMaximum', 'WithinSizeRangeMinimum', 'ExceptIfWithinSizeRangeMaximum', 'ExceptIfWithinSizeRangeMinimum'

function Get-MailboxRules($store, [string]$Mailbox) {
    $name = (Find-One $store.Mailboxes $Mailbox).Name
    @(Get-KindItems $store InboxRule | Where-Object { $_.Mailbox -eq $name } | Sort-Object { [int]$_.Priority })
}

function Find-InboxRule($store, $named) {
    $rule = Get-MailboxRules $store $named.Mailbox | Where-Object { @($_.Identity, ($_.Identity -split '\\')[-1], $_.Name) -contains $named.Identity } | Select-Object -First 1
    if (-not $rule) { throw ($script:NotFound -f $named.Identity) }
    $rule
}

function Out-InboxRule($rule) {
    $out = Out-Item $rule
    foreach ($key in $script:RuleSizes | Where-Object { $rule.$_ }) {
        $out.$key = [string]::Format([cultureinfo]::InvariantCulture, '{0:0.##} KB ({1:N0} bytes)', [long]$rule.$key / 1KB, [long]$rule.$key)
    }
    $out
}

function Get-InboxRule {
    $named = ConvertFrom-RecipientArguments $args
    $store = Read-Store
    foreach ($rule in $(if ($named.Identity) { @(Find-InboxRule $store $named) } else { Get-MailboxRules $store $named.Mailbox })) { Out-InboxRule $rule }
}

function New-InboxRule {
    $named = ConvertFrom-RecipientArguments $args
    $store = Read-Store
    $rules = Get-MailboxRules $store $named.Mailbox
    if ($rules | Where-Object { $_.Name -eq $named.Name }) { throw "An inbox rule with the name '$($named.Name)' already exists." }
    if ($named.WhatIf -eq $true) { return }
    $number = 1 + (@($store.RecipientItems | Where-Object { $_.Kind -eq 'InboxRule' } | ForEach-Object { [long](($_.Identity -split '\\')[-1]) }) + 0 | Measure-Object -Maximum).Maximum
    $rule = [pscustomobject]@{ Kind = 'InboxRule'; Mailbox = (Find-One $store.Mailboxes $named.Mailbox).Name; Priority = $rules.Count + 1; Enabled = $true }
    Set-ItemFields $rule $named
    $rule | Add-Member Identity "$($rule.Mailbox)\$number" -Force
    $store.RecipientItems = @($store.RecipientItems) + $rule
    Save-Store $store
    Out-InboxRule $rule
}

function Set-InboxRuleFields($named, [hashtable]$Fields) {
    $store = Read-Store
    $rule = Find-InboxRule $store $named
    if ($named.WhatIf -eq $true) { return }
    if ($named.Name -and $named.Name -ne $rule.Name -and ((Get-MailboxRules $store $named.Mailbox) | Where-Object { $_.Name -eq $named.Name })) {
        throw "An inbox rule with the name '$($named.Name)' already exists."
    }
    $identity = $rule.Identity
    Set-ItemFields $rule $named
    foreach ($key in $Fields.Keys) { $rule | Add-Member -NotePropertyName $key -NotePropertyValue $Fields[$key] -Force }
    $rule | Add-Member Identity $identity -Force
    Save-Store $store
}

function Set-InboxRule { Set-InboxRuleFields (ConvertFrom-RecipientArguments $args) @{} }

function Enable-InboxRule { Set-InboxRuleFields (ConvertFrom-RecipientArguments $args) @{ Enabled = $true } }

function Disable-InboxRule { Set-InboxRuleFields (ConvertFrom-RecipientArguments $args) @{ Enabled = $false } }

function Remove-InboxRule {
    $named = ConvertFrom-RecipientArguments $args
    $store = Read-Store
    $rule = Find-InboxRule $store $named
    $store.RecipientItems = @($store.RecipientItems | Where-Object { $_ -ne $rule })
    Save-Store $store
}

# Mobile devices: listed by mailbox or read by identity; a wipe asked (or its request cancelled) is recorded on the device.
function Get-ActiveSyncDeviceStatistics {
    param([Parameter(Position = 0)][string]$Identity, [string]$Mailbox, [switch]$ShowRecoveryPassword)
    $store = Read-Store
    $devices = Get-KindItems $store ActiveSyncDevice
    $devices = if ($Identity) { @(Find-Item $devices $Identity) } else { $name = (Find-One $store.Mailboxes $Mailbox).Name; $devices | Where-Object { $_.Mailbox -eq $name } }
    $date = { param($v) if ($v) { [datetime]$v } else { $null } }
    foreach ($d in $devices) {
        $out = [ordered]@{ Identity = $d.Identity; LastPingHeartbeat = $(if ($null -ne $d.LastPingHeartbeat) { [uint32]$d.LastPingHeartbeat } else { $null })
            RecoveryPassword = $(if ($ShowRecoveryPassword) { $d.RecoveryPassword } else { $null }) }
        foreach ($key in 'FirstSyncTime', 'LastPolicyUpdateTime', 'LastSyncAttemptTime', 'LastSuccessSync', 'DeviceWipeSentTime', 'DeviceWipeRequestTime', 'DeviceWipeAckTime') { $out[$key] = & $date $d.$key }
        foreach ($key in 'DeviceType', 'DeviceID', 'DeviceUserAgent', 'DeviceModel', 'DeviceIMEI', 'DeviceFriendlyName', 'DeviceOS', 'DeviceOSLanguage', 'DevicePhoneNumber') { $out[$key] = $(if ($null -ne $d.$key) { [string]$d.$key } else { $null }) }
        [pscustomobject]$out
    }
}

function Clear-ActiveSyncDevice {
    param([Parameter(Position = 0)][string]$Identity, [switch]$Cancel, [switch]$Confirm)
    $store = Read-Store
    $device = Find-Item (Get-KindItems $store ActiveSyncDevice) $Identity
    $device | Add-Member DeviceWipeRequestTime $(if ($Cancel) { $null } else { [datetime]::UtcNow.ToString('o') }) -Force
    if ($Cancel) { $device | Add-Member DeviceWipeSentTime $null -Force }
    Save-Store $store
}

function Remove-ActiveSyncDevice {
    param([Parameter(Position = 0)][string]$Identity, [switch]$Confirm)
    $store = Read-Store
    $device = Find-Item (Get-KindItems $store ActiveSyncDevice) $Identity
    $store.RecipientItems = @($store.RecipientItems | Where-Object { $_ -ne $device })
    Save-Store $store
}

# Public folders: those under the root, as put in the store.
function Get-PublicFolder {
    param([Parameter(Position = 0)][string]$Identity = '\', [switch]$GetChildren)
    $folders = Get-KindItems (Read-Store) PublicFolder
    $found = if ($GetChildren) { $folders | Where-Object { $_.ParentPath -eq $Identity } } else { @(Find-Item $folders $Identity) }
    foreach ($f in $found) {
        [pscustomobject]@{ Name = $f.Name; Identity = $f.Identity; ParentPath = $f.ParentPath; MailEnabled = [bool]$f.MailEnabled; MailRecipientGuid = $f.MailRecipientGuid }
    }
}

# A mailbox's full access and folder permissions, as the store's RecipientItems hold them (Kind MailboxPermission: Identity
# <mailbox name>, User, AccessRights; Kind MailboxFolderPermission: Identity '<mailbox name>:\<folder>', User, AccessRights).
function Get-MailboxPermission {
    param([Parameter(Position = 0)][string]$Identity)
    $store = Read-Store
    $name = (Find-One $store.Mailboxes $Identity).Name
    foreach ($p in Get-KindItems $store MailboxPermission | Where-Object { $_.Identity -eq $name }) {
        [pscustomobject]@{ Identity = $p.Identity; User = $p.User; AccessRights = @($p.AccessRights); IsInherited = $false; Deny = $false }
    }
}

function Get-MailboxFolderPermission {
    param([Parameter(Position = 0)][string]$Identity)
    $store = Read-Store
    $mailbox, $folder = $Identity -split ':\\', 2
    $path = "$((Find-One $store.Mailboxes $mailbox).Name):\$folder"
    foreach ($p in Get-KindItems $store MailboxFolderPermission | Where-Object { $_.Identity -eq $path }) {
        [pscustomobject]@{ Identity = $p.Identity; FolderName = $folder; User = $p.User; AccessRights = @($p.AccessRights) }
    }
}
