using System;

namespace TalleRex.Connectors.Keeper;

/// <summary>A Keeper API call failed for a reason that can be turned into a sentence for the customer.</summary>
public sealed class KeeperApiException(string message) : Exception(message);
