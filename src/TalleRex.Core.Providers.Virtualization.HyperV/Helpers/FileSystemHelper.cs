/*
 * Checks, copies, deletes and creates files and folders, and reads the machine TEMP folder. Paths
 * starting with two backslashes are UNC paths and are handled by this process through .NET or
 * FileUtils calls. Every other path goes to a PowerShell cmdlet run by the given
 * PowerShellManager, so it is resolved wherever that manager runs. ConvertPathToUnc turns such a
 * local drive path into an administrative-share UNC path, which the UNC branches can then reach.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Common;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public static class FileSystemHelper
{
    public static bool FileExists(PowerShellManager powerShellManager, string path)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);

        // Test-Path behind PathExists is given no PathType, so for non-UNC paths FileExists and
        // DirectoryExists both accept either a file or a folder.
        return path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)
            ? File.Exists(path)
            : PathExists(powerShellManager, path);
    }

    public static bool DirectoryExists(PowerShellManager powerShellManager, string path)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);

        return path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)
            ? Directory.Exists(path)
            : PathExists(powerShellManager, path);
    }

    private static bool PathExists(PowerShellManager powerShellManager, string path)
    {
        Command command = new("Test-Path");
        command.Parameters.Add("Path", path);

        var result = powerShellManager.Execute(command);
        // Single() throws unless Execute returns exactly one object, and comparing with true makes
        // any non-true value count as missing.
        return result.Single().GetBool() == true;
    }

    public static bool CopyFile(
        PowerShellManager powerShellManager,
        string sourceFilePath,
        string destinationFilePath)
    {
        ArgumentNullException.ThrowIfNull(powerShellManager);

        HyperVLog.LogInfo($"Copy file - source: {sourceFilePath}");
        HyperVLog.LogInfo($"Copy file - destination: {destinationFilePath}");

        // A missing source gives false and nothing is copied. Once Copy-Item runs, true is
        // returned whatever Execute produced.
        if (!FileExists(powerShellManager, sourceFilePath))
            return false;

        Command command = new("Copy-Item");
        command.Parameters.Add("Path", sourceFilePath);
        command.Parameters.Add("Destination", destinationFilePath);

        powerShellManager.Execute(command);
        return true;
    }

    public static void DeleteFile(
        PowerShellManager powerShellManager,
        string path)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);

        if (path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(path);
            return;
        }

        RemoveItem(powerShellManager, path, recurse: false);
    }

    public static void DeleteFolder(
        PowerShellManager powerShellManager,
        string path)
    {
        // Unlike DeleteFile, there is no argument guard here, so a null path fails at StartsWith.
        if (path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
        {
            // UNC folders go through FileUtils.DeleteFile wrapped in Utils.RepeatingRunAttempts(2,
            // 5000). Non-UNC folders are removed recursively by Remove-Item below.
            Utils.RepeatingRunAttempts(2, 5000, () =>
            {
                FileUtils.DeleteFile(path);
            });
            return;
        }

        RemoveItem(powerShellManager, path, recurse: true);
    }

    private static void RemoveItem(
        PowerShellManager powerShellManager,
        string path,
        bool recurse)
    {
        Command command = new("Remove-Item");
        command.Parameters.Add("Path", path);
        // Recurse is always added and bound to the bool, so false switches it off rather than
        // leaving it out.
        command.Parameters.Add("Recurse", recurse);

        powerShellManager.Execute(command);
    }

    public static void CreateFolder(
        PowerShellManager powerShellManager,
        string path)
    {
        ArgumentNullException.ThrowIfNull(powerShellManager);

        Command command = new("New-Item");
        command.Parameters.Add("Path", path);
        // No existence check comes first. New-Item without -Force reports an error for an existing
        // directory, and how that shows up depends on Execute.
        command.Parameters.Add("ItemType", "directory");

        powerShellManager.Execute(command);
    }

    public static string? GetTempFolder(
        PowerShellManager powerShellManager)
    {
        ArgumentNullException.ThrowIfNull(powerShellManager);

        // The true argument makes the text run as a script, not a cmdlet name. It reads the
        // Machine-level TEMP on the host where the manager runs, not the user TEMP.
        Command command = new(
            @"[System.Environment]::GetEnvironmentVariable('TEMP','Machine')",
            true);

        // Returns the first output object's string form, or null when nothing comes back.
        return powerShellManager.Execute(command)
            .FirstOrDefault()?
            .ToString();
    }

    public static string ConvertPathToUnc(
        string serverName,
        string path)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);

        // With serverName "HV01", "D:\VMs\a.vhdx" becomes "\\HV01\D$\VMs\a.vhdx", and every colon
        // turns into $. An empty server or a path already starting with a backslash is returned
        // unchanged.
        return !string.IsNullOrEmpty(serverName) && !path.StartsWith('\\')
            ? @"\\" + serverName + @"\" +
              path.Replace(":", "$", StringComparison.OrdinalIgnoreCase)
            : path;
    }
}
