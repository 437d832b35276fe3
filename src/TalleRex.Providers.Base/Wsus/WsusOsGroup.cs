namespace TalleRex.Providers.Base.Wsus
{
    /// <summary>
    /// Operating-system groups. The numbers are shared with the portal's WsusOsGroupUi (not in
    /// release order: Windows2012 comes after Windows2012R2).
    /// </summary>
    public enum WsusOsGroup
    {
        Windows7 = 1,
        Windows8 = 2,
        Windows10 = 3,
        Windows11 = 4,
        Windows2008R2 = 5,
        Windows2012R2 = 6,
        Windows2012 = 7,
        Windows2016 = 8,
        Windows2019 = 9,
        Windows2022 = 10
    }
}
