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
        Xxl,
        // The names the client's pages pass: Small and Large/lg are Sm and Lg; Medium is the icon's
        // own size (Font Awesome has no size between sm and lg).
        Small = Sm,
        Medium = Default,
        Large = Lg,
        lg = Lg,
        // Normal and x16 (16px, the base font size) are the icon's own size too.
        Normal = Default,
        x16 = Default,
        // Md and _2XL (the Exchange Online pages) are the icon's own size and Xxl.
        Md = Default,
        _2XL = Xxl,
        // An icon inside a button is the small size.
        Button = Sm,
        Square16 = Default,
        // extraExtraSmall is Xxs; One (fa-1x) is the icon's own size.
        extraExtraSmall = Xxs,
        One = Default,
        SizeLarge = Lg,
        S = Sm,
        ExtraSmall = Xs,
        // The note details header icon (24px), Font Awesome's xl.
        Size_24x24 = Xl,
        // Font Awesome's 3x (the linked passwords' buttons and confirmations), larger than Xxl.
        _3x = Xxl + 1,
        // Font Awesome's 5x (the organization password-policy page's load-error icons), larger than 3x.
        x5 = _3x + 1,
        // 12px (the scheduled task page's field icons), Font Awesome's sm.
        Em12 = Sm,
        // 150% (the mailbox addresses tab's icons), Font Awesome's xl (1.5em).
        P150 = Xl,
        // The integration edit page's error, refresh and delete icons, at the default size.
        M3 = Default,
        // 15px (the file manager's action icons), the icon's own size.
        Every_15 = Default,
        // The RDS client settings' input icons: the icon's own size.
        Size4 = Default,
        // Font Awesome's 3x (the PAM authorizer settings' notices).
        x3 = _3x
    }
}
