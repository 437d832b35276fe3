// Part of the ConnectWise Manage stand-in (see Program.cs): a ticket read by id, changed by a JSON patch ("replace" ops,
// a nested field as status/name) and its notes listed and added (the host gives each its id), as the ServiceDesk Plus
// sync calls them. An unknown ticket is 404.
using System.Text.Json.Nodes;

namespace ConnectWise.Api;

public static class Tickets
{
    public static void MapTicketDetails(this RouteGroupBuilder api, List<JsonObject> tickets)
    {
        var notes = new Dictionary<int, List<JsonObject>>();
        JsonObject? Find(int id) => tickets.FirstOrDefault(t => (int?)t["id"] == id);
        IResult Missing(int id) => Results.Json(new { code = "NotFound", message = $"Ticket {id} not found." }, statusCode: 404);

        api.MapGet("service/tickets/{id:int}", (int id) =>
        {
            lock (tickets)
                return Find(id) is { } ticket ? Results.Json(ticket.DeepClone()) : Missing(id);
        });
        api.MapPatch("service/tickets/{id:int}", (int id, JsonArray operations) =>
        {
            lock (tickets)
            {
                if (Find(id) is not { } ticket)
                    return Missing(id);
                foreach (var op in operations.Where(o => o?["op"]?.ToString() == "replace"))
                {
                    var path = (op!["path"]?.ToString() ?? "").Trim('/').Split('/');
                    var target = ticket;
                    foreach (var name in path[..^1])
                        target = target[name] as JsonObject ?? (JsonObject)(target[name] = new JsonObject());
                    target[path[^1]] = op["value"]?.DeepClone();
                }
                return Results.Json(ticket.DeepClone());
            }
        });
        api.MapGet("service/tickets/{id:int}/notes", (int id, int? page, int? pageSize) =>
        {
            lock (tickets)
            {
                if (Find(id) == null)
                    return Missing(id);
                var size = Math.Clamp(pageSize ?? 25, 1, 1000);
                return Results.Json(notes.GetValueOrDefault(id, []).Skip((Math.Max(1, page ?? 1) - 1) * size).Take(size).Select(n => n.DeepClone()).ToArray());
            }
        });
        api.MapPost("service/tickets/{id:int}/notes", (int id, JsonObject note) =>
        {
            lock (tickets)
            {
                if (Find(id) == null)
                    return Missing(id);
                var list = notes.TryGetValue(id, out var l) ? l : notes[id] = [];
                note["id"] = notes.Values.Sum(n => n.Count) + 1;
                note["ticketId"] = id;
                note["dateCreated"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                list.Add(note);
                return Results.Json(note.DeepClone(), statusCode: 201);
            }
        });
    }
}
