using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using Log = TalleRex.Base.Log;
using TalleRex.Core.Providers.Web.IIs.Common;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.Web.IIs.System;

[SupportedOSPlatform("windows")]
public class HostsEditService : SystemScopeService
{
    /// <summary>
    /// Each hosts line carries at most this many bindings from the site, plus the site name when it
    /// is missing from that chunk.
    /// </summary>
    private const int MaxHostsEntryCount = 8;

    /// <summary>
    /// Method removes site bindings from the hosts file
    /// </summary>
    /// <param name="entry">The host name to remove</param>
    public static void RemoveHostsEntry(string? entry)
    {
        Log.Log.WriteStart(nameof(RemoveHostsEntry));
        try
        {
            if (!string.IsNullOrEmpty(entry))
            {
                // The script drops every line that has whitespace followed by the escaped host
                // name, where the name ends at whitespace or at the end of the line.
                Command scriptCommand = new Command(@"
                        param([string]$Hostname)
                        #Requires -RunAsAdministrator
                        $hostsFilePath = ""$($Env:WinDir)\system32\Drivers\etc\hosts""
                            $hostsFile = Get-Content $hostsFilePath
                        Write-Host ""About to remove $Hostname from hosts file"" -ForegroundColor Gray
                            $escapedHostname = [Regex]::Escape($Hostname)
                        If (($hostsFile) -match "".*\s+$escapedHostname(?!\S).*"")  {
                            Write-Host ""$Hostname - removing from hosts file... "" -ForegroundColor Yellow -NoNewline
                                $hostsFile -notmatch "".*\s+$escapedHostname(?!\S).*"" | Out-File $hostsFilePath 
                            Write-Host "" done""
                        } 
                        Else {
                            Write-Host ""$Hostname - not in hosts file (perhaps already removed); nothing to do"" -ForegroundColor DarkYellow
                        }
                            ", true);
                // The host name goes in as a script parameter rather than being spliced into the
                // script text, so its characters are never parsed as PowerShell.
                scriptCommand.Parameters.Add("Hostname", entry);
                ExecuteCommand(scriptCommand);
            }
        }
        catch (Exception ex)
        {
            Log.Log.WriteError(nameof(RemoveHostsEntry), ex);
            throw;
        }
        finally
        {
            Log.Log.WriteEnd(nameof(RemoveHostsEntry));
        }
    }


    /// <summary>
    /// Method adds site bindings to the hosts file
    /// </summary>
    /// <param name="entry">The host names to add</param>
    public static void AddHostsEntry(string? entry)
    {
        Log.Log.WriteStart(nameof(AddHostsEntry));
        try
        {
            // Null or empty input returns before the local address is looked up, so nothing is
            // appended.
            if (string.IsNullOrEmpty(entry)) return;
            string desiredIp = GetLocalIpAddress();
            // Padding the address to 20 characters lines the host names up in one column. An
            // address of 20 or more characters is written with no separating space.
            Command scriptCommand = new Command(@"
                            param([string]$DesiredIP
                            ,[string]$Hostname
                            ,[bool]$CheckHostnameOnly)
                            # Adds entry to the hosts file.
                            #Requires -RunAsAdministrator
                            $hostsFilePath = ""$($Env:WinDir)\system32\Drivers\etc\hosts""
                            Add-Content -Encoding UTF8  $hostsFilePath (""$DesiredIP"".PadRight(20, "" "") + ""$Hostname"")
                            ", true);
            scriptCommand.Parameters.Add("Hostname", entry);
            scriptCommand.Parameters.Add("DesiredIP", desiredIp);
            // The script declares this parameter but never reads it, so its value has no effect on
            // what gets written.
            scriptCommand.Parameters.Add("CheckHostnameOnly", true);
            ExecuteCommand(scriptCommand);
        }
        catch (Exception ex)
        {
            Log.Log.WriteError(nameof(AddHostsEntry), ex);
            throw;
        }
        finally
        {
            Log.Log.WriteEnd(nameof(AddHostsEntry));
        }
    }


    public void UpdateHostsEntry(ServiceProviderItem site, ServerBinding[] bindings)
    {
        Log.Log.WriteStart(nameof(UpdateHostsEntry));
        if (site == null)
        {
            Log.Log.WriteWarning("The UpdateHostsEntry procedure was called, but the site was not passed on");
            return;
        }


        // A null or empty binding array returns early without calling the remove step, so the
        // site's existing lines are left in place.
        if (bindings is not { Length: > 0 })
        {
            Log.Log.WriteWarning($"No bindings found to add to hosts file. Site name: {site.Name}");
            return;
        }

        try
        {
            //first remove any host entry in the Hosts file (for current site)
            RemoveHostsEntry(site.Name);

            //get a list of host names in chunks of max 8 hostnames 
            //(8 hosts per line in the Hosts file...otherwise windows says the line is too long and no host entrires are resolved)
            foreach (ServerBinding[] bindingChunk in bindings.Chunk(MaxHostsEntryCount))
            {
                // Chunking happens before de-duplication, so a chunk of 8 bindings can give fewer
                // than 8 names. Duplicates that fall in different chunks are each written.
                List<string> hostNames = bindingChunk.Select(x => x.Host.ToLowerInvariant()).Distinct().OrderBy(x => x).ToList();
                // The site name is compared as given, while the host names are lower-cased. A site
                // name with capitals is therefore inserted even when its lower-case form is
                // already in the list.
                if (!hostNames.Contains(site.Name))
                {
                    //insert the site name as the first host name
                    hostNames.Insert(0, site.Name);
                }
                AddHostsEntry(string.Join(' ', hostNames));
            }

        }
        catch (Exception ex)
        {
            Log.Log.WriteError(nameof(UpdateHostsEntry), ex);
            throw;
        }
        finally
        {
            Log.Log.WriteEnd(nameof(UpdateHostsEntry));
        }
    }
}
