using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace TalleRex.Base.Installers.Plugins
{
    /// <summary>
    /// Installs plugins: a plugin is a zip archive whose files are unpacked into <see cref="Folder"/>.
    /// </summary>
    public class PluginInstaller
    {
        public PluginInstaller() : this(AppContext.BaseDirectory)
        {
        }

        public PluginInstaller(string folder)
        {
            Folder = Path.GetFullPath(folder);
        }

        /// <summary>The folder plugins are installed to, by default the application's.</summary>
        public string Folder { get; }

        /// <summary>
        /// Unpacks the plugin. When any of its files already exists nothing is written and an
        /// <see cref="InstallConflictException"/> names those files; when unpacking fails part-way
        /// the files written so far are deleted again.
        /// </summary>
        public void Install(string pluginFile)
        {
            using var zip = ZipFile.OpenRead(pluginFile);
            var files = zip.Entries
                .Where(e => e.Name.Length > 0)
                .Select(e => (Entry: e, Path: Target(e.FullName)))
                .ToList();

            var conflicts = files.Where(f => File.Exists(f.Path)).Select(f => f.Entry.FullName).ToList();
            if (conflicts.Count > 0)
            {
                throw new InstallConflictException(conflicts);
            }

            Transaction.Step(() =>
            {
                foreach (var file in files)
                {
                    Transaction.Step(() =>
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file.Path));
                        file.Entry.ExtractToFile(file.Path);
                    }, () => File.Delete(file.Path));
                }
            }, () => { });
        }

        /// <summary>The path of an archive entry below <see cref="Folder"/>; entries leading out of it are refused.</summary>
        private string Target(string entry)
        {
            var path = Path.GetFullPath(Path.Combine(Folder, entry));
            if (!path.StartsWith(Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new IOException($"The plugin file {entry} lies outside {Folder}.");
            }
            return path;
        }
    }
}
