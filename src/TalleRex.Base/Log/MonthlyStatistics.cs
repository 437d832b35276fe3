using System;
using System.Collections;
using System.IO;

namespace TalleRex.Base.Log
{
    /// <summary>
    ///     Class MonthlyStatistics.
    /// </summary>
    public class MonthlyStatistics
    {
        /// <summary>
        ///     The stats file
        /// </summary>
        private readonly string _statsFile;

        /// <summary>
        ///     Gets Days instance.
        /// </summary>
        /// <value>The days.</value>
        public Hashtable Days { get; } = new Hashtable();

        /// <summary>
        ///     Initializes a new instance of the <see cref="MonthlyStatistics" /> class.
        /// </summary>
        /// <param name="statsFile">The stats file.</param>
        public MonthlyStatistics(string statsFile)
        {
            // This constructor does not read the file. Days stays empty until entries are set
            // through the indexer.
            _statsFile = statsFile;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MonthlyStatistics" /> class.
        /// </summary>
        /// <param name="statsFile">The stats file.</param>
        /// <param name="load">if set to <c>true</c> [load].</param>
        public MonthlyStatistics(string statsFile, bool load)
        {
            _statsFile = statsFile;
            // Loading is optional. A missing file counts as an empty month, not as an error.
            if (!load)
                return;
            if (File.Exists(statsFile))
                Load();
        }

        /// <summary>
        ///     Gets or sets the <see cref="StatsLine" /> at the specified day.
        /// </summary>
        /// <value>The <see cref="StatsLine" />.</value>
        public StatsLine this[int day]
        {
            // Returns null for a day with no entry, because Hashtable yields null for a missing
            // key.
            get { return (StatsLine) Days[day]; }
            set { Days[day] = value; }
        }

        /// <summary>
        ///     Loads this instance.
        /// </summary>
        private void Load()
        {
            using var strReader = new StreamReader(_statsFile);
            string s;
            while ((s = strReader.ReadLine()) != null)
            {
                var strArray = s.Split(' ');
                // Each line is "day sent received" separated by single spaces. For example, "14
                // 2048 512" means day 14, with 2048 bytes sent and 512 received.
                var day = int.Parse(strArray[0]);
                var statsLine = new StatsLine
                {
                    BytesSent = long.Parse(strArray[1]),
                    BytesReceived = long.Parse(strArray[2])
                };
                // Hashtable.Add throws on a repeated key, so a file that lists the same day twice
                // fails to load.
                Days.Add(day, statsLine);
            }
        }

        /// <summary>
        ///     Saves this instance.
        /// </summary>
        public void Save()
        {
            Save(Path.GetDirectoryName(_statsFile));
        }

        /// <summary>
        ///     Saves the specified dir.
        /// </summary>
        /// <param name="dir">The dir.</param>
        /// <exception cref="Exception"></exception>
        public void Save(string dir)
        {
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            StreamWriter strWriter = null;
            try
            {
                strWriter = new StreamWriter(Path.Combine(dir, Path.GetFileName(_statsFile)));
                // Days are written in Hashtable order, which is not sorted by day. Load does not
                // depend on line order.
                foreach (int day in Days.Keys)
                {
                    var statsLine = (StatsLine) Days[day];
                    strWriter.WriteLine("{0} {1} {2}", day, statsLine.BytesSent, statsLine.BytesReceived);
                }
            }
            catch (Exception ex)
            {
                // Any failure while writing is rethrown with the file name, and the original
                // exception is kept as the inner exception.
                throw new Exception("Can't open '" + _statsFile + "' log file", ex);
            }
            finally
            {
                strWriter?.Close();
            }
        }
    }
}
