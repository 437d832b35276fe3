namespace TalleRex.Core.WebPortal.Components
{
    /// <summary>
    /// The main themes of the BRILALIN Control visual representation
    /// </summary>
    public enum ViewModeTheme
    {
        /// <summary>
        /// TalleRex's Test 01 theme
        /// </summary>
        Wisteria,

        /// <summary>
        /// TalleRex's Test 02 theme
        /// </summary>
        Tapestry,

        /// <summary>
        /// TalleRex's Test 03 theme
        /// </summary>
        Atlantis,

        /// <summary>
        /// TalleRex's Test 04 theme
        /// </summary>
        Indigo,

        /// <summary>
        /// TalleRex's Test 05 theme
        /// </summary>
        DodgerBlue,

        /// <summary>
        /// TalleRex's Test 06 theme
        /// </summary>
        Tradewind,

        /// <summary>
        /// TalleRex's Test 07 theme
        /// </summary>
        Cranberry,

        /// <summary>
        /// TalleRex's Test 08 theme
        /// </summary>
        OsloGray,

        /// <summary>
        /// TalleRex's Test 09 theme
        /// </summary>
        ChetwodeBlue,

        /// <summary>
        /// TalleRex's Test 10 theme
        /// </summary>
        Apricot,

        /// <summary>
        /// TalleRex's Test 10.(a) theme
        /// </summary>
        BlueSmoke,

        /// <summary>
        /// TalleRex's Test 10.(b) theme
        /// </summary>
        GreenSmoke,

        /// <summary>
        /// TalleRex's Test 11 theme
        /// </summary>
        WildBlueYonder,

        /// <summary>
        /// TalleRex's Test 12 theme
        /// </summary>
        Emerald,

        /// <summary>
        /// TalleRex's Test 13 theme
        /// </summary>
        Supernova,

        /// <summary>
        /// TalleRex's Test 14 theme
        /// </summary>
        Hoki,

        /// <summary>
        /// TalleRex's Test 15 theme
        /// </summary>
        Blue,

        /// <summary>
        /// TalleRex's Test 16 theme
        /// </summary>
        Orange,

        /// <summary>
        /// Original theme
        /// </summary>
        Bootstrap
    }
}
