using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Base.Installers.Plugins
{
    /// <summary>
    /// Class InstallConflictException.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class InstallConflictException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallConflictException"/> class.
        /// </summary>
        /// <param name="conflictingFiles">The conflicting files.</param>
        public InstallConflictException(IEnumerable<string> conflictingFiles)
        {
            // Each conflicting file becomes one entry with only File set, and Package stays null.
            // A null sequence throws from Select before anything is added.
            Conflicts = new List<Conflict>();
            Conflicts.AddRange(conflictingFiles.Select(file => new Conflict { File = file }));
        }

        /// <summary>
        /// Gets or sets the conflicts.
        /// </summary>
        /// <value>The conflicts.</value>
        public List<Conflict> Conflicts { get; set; }

        /// <summary>
        /// Class Conflict.
        /// </summary>
        public class Conflict
        {
            /// <summary>
            /// Gets or sets the file.
            /// </summary>
            /// <value>The file.</value>
            public string File { get; set; }
            /// <summary>
            /// Gets or sets the package.
            /// </summary>
            /// <value>The package.</value>
            public string Package { get; set; }
        }
    }
}
