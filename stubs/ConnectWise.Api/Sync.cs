// The calls of the ConnectWise sync task (SCHEDULE_TASK_CONNECT_WISE_INCIDENTS_SYNC) and of the tickets it makes: the
// service priorities a ticket takes (GET service/priorities), a company's contacts (GET, count, POST, and PATCH of a
// contact's fields, e.g. inactiveFlag) and its sites (GET and POST company/companies/{id}/sites), kept in memory as the
// other lists are; POSTs seed them.
using System.Text.Json.Nodes;

namespace ConnectWise.Api;

public static partial class Program
{
    private static void MapSync(RouteGroupBuilder api)
    {
        var priorities = new List<JsonObject>();
        var contacts = new List<JsonObject>();
        var sites = new Dictionary<int, List<JsonObject>>();
        MapList(api, "service/priorities", () => priorities);
        MapList(api, "company/contacts", () => contacts);
        api.MapMethods("company/contacts/{id:int}", ["PATCH"], (int id, JsonArray patch) =>
        {
            lock (contacts)
            {
                var contact = contacts.FirstOrDefault(c => (int?)c["id"] == id);
                if (contact == null)
                    return Results.Json(new { code = "NotFound", message = $"Contact {id} is not found." }, statusCode: 404);
                foreach (var op in patch.OfType<JsonObject>())
                    contact[op["path"]!.ToString().TrimStart('/')] = op["value"]?.DeepClone();
                return Results.Json(contact.DeepClone());
            }
        });
        api.MapGet("company/companies/{id:int}/sites", (int id) =>
        {
            lock (sites)
                return Results.Json((sites.TryGetValue(id, out var list) ? list : []).Select(s => s.DeepClone()).ToArray());
        });
        api.MapPost("company/companies/{id:int}/sites", (int id, JsonObject site) =>
        {
            lock (sites)
            {
                var list = sites.TryGetValue(id, out var l) ? l : sites[id] = [];
                site["id"] = sites.Values.Sum(x => x.Count) + 1;
                site["company"] = new JsonObject { ["id"] = id };
                list.Add(site);
                return Results.Json(site.DeepClone(), statusCode: 201);
            }
        });
    }

    private static void MapList(RouteGroupBuilder api, string path, Func<List<JsonObject>> store)
    {
        var rows = store();
        api.MapGet(path, (string? conditions, int? page, int? pageSize) =>
        {
            lock (rows)
            {
                var size = Math.Clamp(pageSize ?? 25, 1, 1000);
                return Results.Json(rows.Where(r => Matches(r, conditions)).Skip((Math.Max(1, page ?? 1) - 1) * size).Take(size).Select(r => r.DeepClone()).ToArray());
            }
        });
        api.MapGet(path + "/count", (string? conditions) =>
        {
            lock (rows)
                return Results.Json(new { count = rows.Count(r => Matches(r, conditions)) });
        });
        api.MapPost(path, (JsonObject record) =>
        {
            lock (rows)
            {
                record["id"] = rows.Count + 1;
                rows.Add(record);
                return Results.Json(record.DeepClone(), statusCode: 201);
            }
        });
    }
}
