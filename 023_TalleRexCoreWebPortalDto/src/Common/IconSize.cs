namespace TalleRex.Core.WebPortal.Dto.Common
{
    /// <summary>
    /// Ordered from smallest to largest; Xxs is 0.
    /// </summary>
    public enum IconSize
    {
        Xxs,
        Xs,
        Sm,
        Default,
        Lg,
        Xl,
        Xxl
    }
}
