namespace TalleRex.EnterpriseServer.Base.Upgrade;

/// <summary>
/// The codes that the latest-version lookup answers in place of a version when the release source can't give one:
/// unavailable is the Enterprise Server's "unable to connect" answer (-1801); busy, which no part numbers, takes the
/// next free code of that range.
/// </summary>
public enum AuthorizationResultCode
{
    AzureBlobStorageUnavailable = -1801,
    FTPGitServerIsBusy = -1803
}
