# Stand-in for the SmbShare PowerShell module (a Windows file server's SMB shares), for running off Windows the
# ElraLia 2016 provider's read of its cluster storage path (the ClusterStorage$ share's Path) and a cloud folder's share
# settings. It answers Get-SmbShare by name and Set-SmbShare (access-based enumeration, as the CIM class's number:
# AccessBased 0, Unrestricted 1; encryption) over the shares of the cluster's JSON file (Shares, by name, each with its
# Path), which the Storage stand-in keeps: S2D_STUB_DATA, else s2d.json beside that module. No cmdlet of the provider
# makes a share (it shares with `net share`); a share not there is an error written (not thrown), as Get-SmbShare does.

function Get-S2DStorePath {
    if ($env:S2D_STUB_DATA) { $env:S2D_STUB_DATA } else { Join-Path $PSScriptRoot '../../Storage.PowerShell/Storage/s2d.json' }
}

function Read-SmbStore {
    $path = Get-S2DStorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable }
    if (-not $data) { $data = @{} }
    if (-not $data.Shares) { $data.Shares = @{} }
    $data
}

function Write-NoShare($cmdlet, [string]$Name) {
    $cmdlet.WriteError([Management.Automation.ErrorRecord]::new([Exception]::new("No MSFT_SMBShare objects found with property 'Name' equal to '$Name'."), 'Windows System Error 2,' + $cmdlet.MyInvocation.MyCommand.Name, 'ObjectNotFound', $Name))
}

function Get-SmbShare {
    [CmdletBinding()]
    param([string]$Name = '*')
    $shares = (Read-SmbStore).Shares
    $found = @($shares.GetEnumerator() | Where-Object { $_.Key -like $Name } | Sort-Object { $_.Key })
    if (-not $found -and $Name -notmatch '\*') {
        Write-NoShare $PSCmdlet $Name
        return
    }
    foreach ($e in $found) {
        $s = $e.Value
        [pscustomobject]@{ Name = $e.Key; Path = $s.Path; Description = $s.Description; ShareState = 'Online'
            FolderEnumerationMode = $(if ($null -ne $s.FolderEnumerationMode) { [uint32]$s.FolderEnumerationMode } else { [uint32]1 }); EncryptData = [bool]$s.EncryptData }
    }
}

function Set-SmbShare {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Name, $FolderEnumerationMode, [Nullable[bool]]$EncryptData, [switch]$Force)
    $data = Read-SmbStore
    $share = $data.Shares[$Name]
    if (-not $share) { Write-NoShare $PSCmdlet $Name; return }
    if ($null -ne $FolderEnumerationMode) {
        $share.FolderEnumerationMode = if ("$FolderEnumerationMode" -eq 'AccessBased') { 0 } elseif ("$FolderEnumerationMode" -eq 'Unrestricted') { 1 } else { [int]$FolderEnumerationMode }
    }
    if ($null -ne $EncryptData) { $share.EncryptData = $EncryptData }
    ConvertTo-Json -Depth 8 -InputObject $data | Set-Content -Path (Get-S2DStorePath)
}
