namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Runs Active Directory work of a provider: each Execute opens a manager from the factory the
/// provider gives, runs the work on it and disposes it, also when the work throws.
/// </summary>
public class AdController
{
    private readonly Func<IAdManager> createManager;

    public AdController(Func<IAdManager> createManager)
    {
        this.createManager = createManager ?? throw new ArgumentNullException(nameof(createManager));
    }

    public T Execute<T>(Func<IAdManager, T> action)
    {
        using var manager = createManager();
        return action(manager);
    }

    public void Execute(Action<IAdManager> action)
    {
        using var manager = createManager();
        action(manager);
    }
}
