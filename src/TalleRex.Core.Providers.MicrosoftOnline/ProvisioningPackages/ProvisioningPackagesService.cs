namespace TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;

using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using System.Text;

/// <summary>
/// Generates Windows provisioning packages.
/// </summary>
/// <remarks>
/// The <c>.ppkg</c> is produced by the Windows Configuration Designer command-line tool
/// (<c>icd.exe</c>), which is shipped as an embedded zip resource and expanded into a
/// temporary directory on each call.
/// The directory is removed in a <c>finally</c> block.
/// </remarks>
public class ProvisioningPackagesService
{
    /// <summary>
    /// Generates a provisioning package that joins a Windows device to <b>Microsoft Entra ID</b> using the tenant's <b>bulk enrollment token (BPRT)</b>.
    /// </summary>
    /// <param name="bulkToken">
    /// The tenant's BPRT.
    /// Must not be <see langword="null"/> or whitespace.
    /// </param>
    /// <returns>
    /// The bytes of the <c>.ppkg</c> file produced by <c>icd.exe</c>.
    /// </returns>
    /// <exception cref="ArgumentException"><paramref name="bulkToken"/> is <see langword="null"/> or whitespace.</exception>
    /// <exception cref="InvalidOperationException">
    /// <c>icd.exe</c> exited with a non-zero code, or the resulting <c>.ppkg</c> is suspiciously small (&lt; 1 KB).
    /// </exception>
    /// <exception cref="FileNotFoundException"><c>icd.exe</c> did not produce <c>output.ppkg</c>.</exception>
    public byte[] GenerateJoinAadPackage(
        string bulkToken)
    {
        if (string.IsNullOrWhiteSpace(bulkToken))
        {
            throw new ArgumentException("BPRT token is null or empty", nameof(bulkToken));
        }

        // Each call gets its own folder under a 32-hex-digit GUID name, so concurrent calls never
        // share the template, the tool or the output.
        var tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempDir);

        try
        {
            // Load and modify customizations.xml
            using var xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages.Resources.customizations.xml")!;
            using var reader = new StreamReader(xmlStream, Encoding.UTF8);
            var customizationsXml = reader.ReadToEnd().Replace("#BPRT#", bulkToken);

            var customizationsPath = Path.Combine(tempDir, "customizations.xml");
            File.WriteAllText(customizationsPath, customizationsXml, Encoding.UTF8);

            // Verify the token was replaced
            var written = File.ReadAllText(customizationsPath, Encoding.UTF8);
            // Replace swaps every occurrence, so a remaining marker means the written file does
            // not hold the expected content.
            if (written.Contains("#BPRT#"))
            {
                throw new InvalidOperationException(
                    "BPRT token replacement failed — placeholder still present in customizations.xml");
            }

            // Only the first 20 characters of the token are searched for. A shorter token is
            // searched for in full. For a 30-character token, characters 0 to 19 are compared.
            if (!written.Contains(bulkToken[..Math.Min(20, bulkToken.Length)]))
            {
                throw new InvalidOperationException(
                    "BPRT token not found in customizations.xml after replacement");
            }

            // Extract ICD zip (contains icd.exe)
            using var icdZipStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages.Resources.icd.zip")!;
            using var archive = new ZipArchive(icdZipStream, ZipArchiveMode.Read, leaveOpen: true);
            // Extraction runs after customizations.xml is written. An archive entry with the same
            // name would overwrite it, because overwriteFiles is true.
            archive.ExtractToDirectory(tempDir, overwriteFiles: true);

            var icdPath = Path.Combine(tempDir, "icd.exe");
            var outputPath = Path.Combine(tempDir, "output.ppkg");

            // Both paths are quoted so that a temp path containing spaces stays one argument each.
            var args = $"/Build-ProvisioningPackage /CustomizationXML:\"{customizationsPath}\" /PackagePath:\"{outputPath}\"";

            var psi = new ProcessStartInfo
            {
                FileName = icdPath,
                Arguments = args,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using var process = Process.Start(psi)!;
            // Both streams are read to the end before waiting, and the captured text is kept only
            // for the error messages below.
            var stderrTask = process.StandardError.ReadToEndAsync();
            var stdout = process.StandardOutput.ReadToEnd();
            var stderr = stderrTask.GetAwaiter().GetResult();
            process.WaitForExit();

            // The exit code is checked before the file, so a failing build reports its code even
            // when no package exists.
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException(
                    $"icd.exe failed with exit code {process.ExitCode}. " +
                    $"Stdout: {stdout}. Stderr: {stderr}");
            }

            if (!File.Exists(outputPath))
            {
                throw new FileNotFoundException(
                    $"icd.exe did not produce output.ppkg. Exit code: {process.ExitCode}. " +
                    $"Stdout: {stdout}. Stderr: {stderr}");
            }

            var ppkgBytes = File.ReadAllBytes(outputPath);

            // A package under 1024 bytes is rejected even when the tool exited with 0.
            if (ppkgBytes.Length < 1024)
            {
                throw new InvalidOperationException(
                    $"Generated ppkg is suspiciously small ({ppkgBytes.Length} bytes). " +
                    $"icd.exe exit code: {process.ExitCode}. Stdout: {stdout}");
            }

            return ppkgBytes;
        }
        finally
        {
            // This runs on success and on every failure. The package bytes are already in memory
            // before the folder is deleted.
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, recursive: true);
            }
        }
    }
}
