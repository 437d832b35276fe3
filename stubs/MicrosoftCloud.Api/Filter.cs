// Stand-in of Microsoft Graph (see MicrosoftCloud.Api.csproj): the OData $filter clauses that Graph's callers send,
// read into a test of an object: eq/ne/gt/ge/lt/le, in (…), startswith/endswith/contains, any(x:x… eq …) over a list,
// isof('type') (the object's @odata.type), not, and/or, parentheses; a property path may go into nested objects (a/b).
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class Filter
{
    public static Func<JsonObject, bool> Parse(string filter)
    {
        var tokens = Regex.Matches(filter, @"'(?:[^']|'')*'|\(|\)|,|[^\s(),']+").Select(m => m.Value).ToList();
        var position = 0;
        var test = Or(tokens, ref position);
        if (position != tokens.Count)
            throw new FormatException($"unexpected '{tokens[position]}'");
        return o => test(o);
    }

    /// <summary>The value at a property path of an object (a/b goes into a nested object).</summary>
    public static JsonNode? Value(JsonNode? o, string path)
    {
        foreach (var part in path.Split('/'))
            o = o is JsonObject obj ? obj.FirstOrDefault(p => string.Equals(p.Key, part, StringComparison.OrdinalIgnoreCase)).Value : null;
        return o;
    }

    private static string Next(List<string> t, ref int p) => p < t.Count ? t[p++] : throw new FormatException("unexpected end");

    private static void Expect(List<string> t, ref int p, string token)
    {
        if (Next(t, ref p) != token)
            throw new FormatException($"'{token}' expected");
    }

    private static Func<JsonNode?, bool> Or(List<string> t, ref int p)
    {
        var left = And(t, ref p);
        while (p < t.Count && t[p].Equals("or", StringComparison.OrdinalIgnoreCase))
        {
            p++;
            var (a, b) = (left, And(t, ref p));
            left = o => a(o) || b(o);
        }
        return left;
    }

    private static Func<JsonNode?, bool> And(List<string> t, ref int p)
    {
        var left = Not(t, ref p);
        while (p < t.Count && t[p].Equals("and", StringComparison.OrdinalIgnoreCase))
        {
            p++;
            var (a, b) = (left, Not(t, ref p));
            left = o => a(o) && b(o);
        }
        return left;
    }

    private static Func<JsonNode?, bool> Not(List<string> t, ref int p)
    {
        if (p < t.Count && t[p].Equals("not", StringComparison.OrdinalIgnoreCase))
        {
            p++;
            var inner = Not(t, ref p);
            return o => !inner(o);
        }
        return Primary(t, ref p);
    }

    private static Func<JsonNode?, bool> Primary(List<string> t, ref int p)
    {
        var first = Next(t, ref p);
        if (first == "(")
        {
            var inner = Or(t, ref p);
            Expect(t, ref p, ")");
            return inner;
        }
        if (first.ToLowerInvariant() is "startswith" or "endswith" or "contains")
        {
            Expect(t, ref p, "(");
            var path = Next(t, ref p);
            Expect(t, ref p, ",");
            var text = Literal(Next(t, ref p))?.ToString() ?? "";
            Expect(t, ref p, ")");
            var function = first.ToLowerInvariant();
            return o => Value(o, path)?.ToString() is { } v && (function == "startswith" ? v.StartsWith(text, StringComparison.OrdinalIgnoreCase)
                : function == "endswith" ? v.EndsWith(text, StringComparison.OrdinalIgnoreCase) : v.Contains(text, StringComparison.OrdinalIgnoreCase));
        }
        if (first.Equals("isof", StringComparison.OrdinalIgnoreCase))
        {
            Expect(t, ref p, "(");
            var type = "#" + Literal(Next(t, ref p));
            Expect(t, ref p, ")");
            return o => string.Equals((string?)Value(o, "@odata.type"), type, StringComparison.OrdinalIgnoreCase);
        }
        if (first.EndsWith("/any", StringComparison.OrdinalIgnoreCase) || first.EndsWith("/all", StringComparison.OrdinalIgnoreCase))
        {
            // list/any(x:x/prop eq v): the lambda's variable is read as the list's element.
            var list = first[..^4];
            Expect(t, ref p, "(");
            var lambda = Next(t, ref p).Split(':', 2);
            var variable = lambda[0];
            if (lambda[1].Length > 0) // any(t:t eq …); with a space (any(t: t eq …)) the next token starts the clause
                (t[p - 1], p) = (lambda[1], p - 1);
            var inner = Or(t, ref p);
            Expect(t, ref p, ")");
            var all = first.EndsWith("/all", StringComparison.OrdinalIgnoreCase);
            return o => (Value(o, list) as JsonArray ?? []).Select(e => new JsonObject { [variable] = e?.DeepClone() }) is var items
                && (all ? items.All(inner) : items.Any(inner));
        }
        var op = Next(t, ref p).ToLowerInvariant();
        if (op == "in")
        {
            Expect(t, ref p, "(");
            var values = new List<JsonNode?>();
            while (true)
            {
                values.Add(Literal(Next(t, ref p)));
                if (Next(t, ref p) == ")")
                    break;
            }
            return o => values.Any(v => Compare(Value(o, first), v) == 0);
        }
        var value = Literal(Next(t, ref p));
        return op switch
        {
            "eq" => o => Compare(Value(o, first), value) == 0,
            "ne" => o => Compare(Value(o, first), value) != 0,
            "gt" => o => Compare(Value(o, first), value) > 0,
            "ge" => o => Compare(Value(o, first), value) >= 0,
            "lt" => o => Compare(Value(o, first), value) < 0,
            "le" => o => Compare(Value(o, first), value) <= 0,
            _ => throw new FormatException($"operator '{op}'"),
        };
    }

    private static JsonNode? Literal(string token)
    {
        if (token.StartsWith('\''))
            return JsonValue.Create(token[1..^1].Replace("''", "'"));
        if (token == "null")
            return null;
        if (bool.TryParse(token, out var b))
            return JsonValue.Create(b);
        if (double.TryParse(token, System.Globalization.CultureInfo.InvariantCulture, out var d))
            return JsonValue.Create(d);
        return JsonValue.Create(token);
    }

    private static int Compare(JsonNode? a, JsonNode? b)
    {
        if (a == null || b == null)
            return a == null && b == null ? 0 : a == null ? -1 : 1;
        if (a.GetValueKind() == JsonValueKind.Number && b.GetValueKind() == JsonValueKind.Number)
            return a.GetValue<double>().CompareTo(b.GetValue<double>());
        if (a.GetValueKind() is JsonValueKind.True or JsonValueKind.False && b.GetValueKind() is JsonValueKind.True or JsonValueKind.False)
            return a.GetValue<bool>().CompareTo(b.GetValue<bool>());
        return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
    }
}
