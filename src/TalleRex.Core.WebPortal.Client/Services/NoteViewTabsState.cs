/*
 * Shares one load of note view tabs among callers with the same context: the same defaults Lazy
 * instance, user id and AuthUser instance. GetOrLoadAsync starts a load when the context differs
 * or the last load faulted or was canceled; otherwise it returns the stored task, so concurrent
 * callers await one load. TryGet never waits and only returns a finished, successful load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Menu;

namespace TalleRex.Core.WebPortal.Client.Services;

public sealed class NoteViewTabsState
{
    private readonly object _gate = new();
    private Lazy<Task<MenuDefaults?>>? _defaults;
    private int _userId;
    private AuthUser? _authUser;
    private Task<IReadOnlyList<NoteViewTab>>? _request;

    public bool TryGet(
        Lazy<Task<MenuDefaults?>> defaults,
        int userId,
        AuthUser? authUser,
        out IReadOnlyList<NoteViewTab> tabs)
    {
        lock (_gate)
        {
            if (IsCurrentContext(defaults, userId, authUser) && _request is { IsCompletedSuccessfully: true })
            {
                tabs = _request.Result;
                return true;
            }
        }

        tabs = Array.Empty<NoteViewTab>();
        return false;
    }

    public async Task<IReadOnlyList<NoteViewTab>> GetOrLoadAsync(
        Lazy<Task<MenuDefaults?>> defaults,
        int userId,
        AuthUser? authUser,
        Func<Task<List<NoteViewTab>>> load)
    {
        Task<IReadOnlyList<NoteViewTab>> request;

        lock (_gate)
        {
            // A still running task for the same context is reused, so a second caller during
            // loading starts no new request.
            if (!IsCurrentContext(defaults, userId, authUser) || _request is null || _request.IsFaulted || _request.IsCanceled)
            {
                _defaults = defaults;
                _userId = userId;
                _authUser = authUser;
                _request = LoadAsync(load);
            }

            request = _request;
        }

        try
        {
            return await request;
        }
        catch
        {
            lock (_gate)
            {
                // Clears only if no newer load replaced this task meanwhile, so the next call
                // reloads; each awaiting caller rethrows the exception.
                if (ReferenceEquals(_request, request))
                {
                    _request = null;
                    _defaults = null;
                    _authUser = null;
                }
            }

            throw;
        }
    }

    /// <summary>
    /// A new Lazy or AuthUser object with equal contents still counts as a new context.
    /// </summary>
    private bool IsCurrentContext(Lazy<Task<MenuDefaults?>> defaults, int userId, AuthUser? authUser) =>
        ReferenceEquals(_defaults, defaults) && _userId == userId && ReferenceEquals(_authUser, authUser);

    private static async Task<IReadOnlyList<NoteViewTab>> LoadAsync(Func<Task<List<NoteViewTab>>> load)
    {
        var tabs = await load();
        // Copying into a read-only array keeps later changes to the loader's list out of the
        // cached tabs.
        return Array.AsReadOnly(tabs.ToArray());
    }
}
