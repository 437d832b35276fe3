using System;
using System.IO;

namespace TalleRex.Base.Log
{
    /// <summary>
    ///     Class LogState.
    /// </summary>
    public class LogState
    {
        /// <summary>
        ///     The site file name
        /// </summary>
        private readonly string _siteFileName;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LogState" /> class.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <exception cref="System.ArgumentNullException">logName</exception>
        public LogState(string logName)
        {
            // An empty name is rejected just like null, so the state file path is never empty.
            if (string.IsNullOrEmpty(logName))
            {
                throw new ArgumentNullException("logName");
            }
            _siteFileName = logName;
            // When there is no state file, LastAccessed and Line stay at zero, so reading starts
            // from the beginning.
            if (!File.Exists(_siteFileName)) return;
            try
            {
                using (var strReader = new StreamReader(_siteFileName))
                {
                    string s;
                    // LastAccessed is on the first line and Line on the second. If the file has
                    // only one line, Line stays at zero.
                    if ((s = strReader.ReadLine()) != null)
                        LastAccessed = long.Parse(s.Trim());
                    if ((s = strReader.ReadLine()) != null)
                        Line = long.Parse(s.Trim());
                }
            }
            catch (Exception ex)
            {
                // A malformed file is logged rather than thrown, so any value parsed before the
                // failure is kept.
                Log.WriteError(ex);
            }
        }

        /// <summary>
        ///     Gets or sets the last accessed.
        /// </summary>
        /// <value>The last accessed.</value>
        public long LastAccessed { get; set; }

        /// <summary>
        ///     Gets or sets the line.
        /// </summary>
        /// <value>The line.</value>
        public long Line { get; set; }

        /// <summary>
        ///     Saves this instance.
        /// </summary>
        public void Save()
        {
            var path = Path.GetDirectoryName(_siteFileName);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // StreamWriter truncates the file, so these two lines replace the old state in the
            // order the constructor reads them back.
            using (var strWriter = new StreamWriter(_siteFileName))
            {
                strWriter.WriteLine(LastAccessed.ToString());
                strWriter.WriteLine(Line);
            }
        }
    }
}
