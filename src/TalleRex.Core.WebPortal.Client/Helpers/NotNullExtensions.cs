namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class NotNullExtensions
{
    /// <summary>
    /// Written from its caller (the virtual machine's Replication tab opens its details dialog through a
    /// component reference): the reference itself, once the render has captured it.
    /// </summary>
    public static T NotNull<T>(this T? value) where T : class
        => value ?? throw new InvalidOperationException($"{typeof(T).Name} is not set.");
}
