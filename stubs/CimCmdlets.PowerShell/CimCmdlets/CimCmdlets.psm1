# Stand-in for the CimCmdlets PowerShell module's Get-CimInstance (Windows's CIM/WMI classes), for running off Windows
# the ElraLia providers' lookup of a folder's share: class Win32_Share with a WQL filter of one property (`Path='…'` or
# `Caption='…'`, backslashes and quotes escaped by a backslash). The shares are those of the SmbShare stand-in's store
# (the Storage stand-in's JSON file: S2D_STUB_DATA, else s2d.json beside that module), each with its name as Name and
# Caption; another class is an error written (not thrown), as Get-CimInstance does for a class that isn't there.

function Get-CimInstance {
    [CmdletBinding()]
    param([Alias('ClassName')][string]$Class, [string]$Filter)
    if ($Class -ne 'Win32_Share') {
        $PSCmdlet.WriteError([Management.Automation.ErrorRecord]::new([Exception]::new('Invalid class '), 'HRESULT 0x80041010,Get-CimInstance', 'MetadataError', $Class))
        return
    }
    $path = if ($env:S2D_STUB_DATA) { $env:S2D_STUB_DATA } else { Join-Path $PSScriptRoot '../../Storage.PowerShell/Storage/s2d.json' }
    $shares = if (Test-Path $path) { (Get-Content $path -Raw | ConvertFrom-Json -AsHashtable).Shares }
    $property, $value = if ($Filter -match "^\s*(\w+)\s*=\s*'((?:[^'\\]|\\.)*)'\s*$") { $Matches[1], ($Matches[2] -replace '\\(.)', '$1') }
    foreach ($e in @(if ($shares) { $shares.GetEnumerator() | Sort-Object { $_.Key } })) {
        $share = [pscustomobject]@{ Name = $e.Key; Caption = $e.Key; Path = $e.Value.Path; Description = $e.Value.Description; Type = [uint32]0 }
        if (-not $Filter -or ($property -and $share.$property -eq $value)) { $share }
    }
}
