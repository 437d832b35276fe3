# Stand-in for the SmbShare PowerShell module (a Windows file server's SMB shares), for running off Windows the
# ElraLia 2016 provider's read of its cluster storage path: the ClusterStorage$ share's Path. It answers Get-SmbShare
# by name over the shares of the cluster's JSON file (Shares, by name, each with its Path), which the Storage stand-in
# keeps: S2D_STUB_DATA, else s2d.json beside that module. No cmdlet of the provider makes a share (it shares with
# `net share`); a share not there is an error written (not thrown), as Get-SmbShare does.

function Get-S2DStorePath {
    if ($env:S2D_STUB_DATA) { $env:S2D_STUB_DATA } else { Join-Path $PSScriptRoot '../../Storage.PowerShell/Storage/s2d.json' }
}

function Get-SmbShare {
    [CmdletBinding()]
    param([string]$Name = '*')
    $path = Get-S2DStorePath
    $shares = if (Test-Path $path) { (Get-Content $path -Raw | ConvertFrom-Json -AsHashtable).Shares }
    $found = @(if ($shares) { $shares.GetEnumerator() | Where-Object { $_.Key -like $Name } | Sort-Object { $_.Key } })
    if (-not $found -and $Name -notmatch '\*') {
        $PSCmdlet.WriteError([Management.Automation.ErrorRecord]::new([Exception]::new("No MSFT_SMBShare objects found with property 'Name' equal to '$Name'."), 'Windows System Error 2,Get-SmbShare', 'ObjectNotFound', $Name))
        return
    }
    foreach ($e in $found) {
        $s = $e.Value
        [pscustomobject]@{ Name = $e.Key; Path = $s.Path; Description = $s.Description; ShareState = 'Online'
            FolderEnumerationMode = $(if ($s.FolderEnumerationMode) { $s.FolderEnumerationMode } else { 'Unrestricted' }); EncryptData = [bool]$s.EncryptData }
    }
}
