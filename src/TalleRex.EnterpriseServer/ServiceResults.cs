namespace ES.Core.ServiceResults;

/// <summary>
/// Why the latest released version could not be had; GetLatestVersionNumber returns the code, as a number in text, in
/// place of a version. Negative like every error code that ApiExceptionHelper turns into an API error.
/// </summary>
public enum FollowingsServiceResults
{
    /// <summary>The place where releases are published could not be reached.</summary>
    UnableToConnect = -1801,

    /// <summary>It answered, but no version could be read from the answer.</summary>
    UnableToDetermine = -1802,
}

/// <summary>The result codes of the first-install wizard's steps.</summary>
public enum FirstSetupServiceResults
{
    CannotGetLatestApplianceVersion = -1811,
}
