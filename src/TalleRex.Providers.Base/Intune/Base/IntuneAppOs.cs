namespace TalleRex.Providers.Base.Intune.Base;

/// <summary>
/// The platform of an Intune app; None when its OData type is not known.
/// </summary>
public enum IntuneAppOs
{
    None = 0,
    Win = 1
}
