// Stand-in of Partner Center's REST API (see MicrosoftCloud.Api.csproj) for the partner whose tenant the stand-in
// serves: the partner's sign-in by refresh token (the token endpoint's refresh_token grant for the tenant application
// and a refresh token that the tenant's application holds in "refreshTokens"), and /v1 over the tenant file's
// "partnerCenter/<name>" lists: customers (seek paging), a customer and its nested lists (subscriptions, agreements,
// orders, users, a subscription's azureentitlements (named as the Resource Manager subscription of their id), its usage budget: "_<name>" in lower case on the item; a user's licence updates go to
// the tenant's user as Graph's assignLicense), offers, products with
// their skus and availabilities, agreement templates, the partner's billing profile ("profiles" with the id
// "billing"). A customer's agreement is accepted only on a template that Partner Center holds; an order is kept
// pending: the charge answers unpaid, so no subscription comes of it. Enhanced attestations are kept pending until the
// signatory signs on the signing page (Microsoft's cdn.partner.microsoft.com/mca/, here /mca/?attestationid=<id>). GDAP relationships (Graph's tenantRelationships) are made "created", with a
// display name of their own, and locked for approval or terminated by request. The New Commerce offer matrix (on
// api.partner.microsoft.com) is answered as its CSV from the tenant file's "partnerCenter/offerMatrix"; an invoice's
// billed reconciliation export (Graph's reports/partners/billing) as a blob of its "_lineitems"; the unbilled usage
// export of the current or last month as a blob of the daily usage ("_usage", Azure.cs) of the resources of each
// customer's Azure plan entitlements (the subscriptions named by its subscriptions' "_azureentitlements").
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class PartnerCenter
{
    private const string Prefix = "partnerCenter/";

    public static void Map(WebApplication app, Tenant tenant)
    {
        // The refresh_token grant goes to the same token endpoints as the client credentials (Program.cs), so it is
        // answered before them.
        app.Use(async (context, next) =>
        {
            var r = context.Request;
            if (HttpMethods.IsPost(r.Method) && r.HasFormContentType && Regex.IsMatch(r.Path.Value ?? "", "^/[^/]+/oauth2/(v2\\.0/)?token$")
                && (string?)(await r.ReadFormAsync())["grant_type"] == "refresh_token")
            {
                await RefreshToken(tenant, r.Path.Value!.Split('/')[1], await r.ReadFormAsync()).ExecuteAsync(context);
                return;
            }
            await next();
        });

        // GDAP (Graph's tenantRelationships, otherwise Graph's generic lists): a relationship is made in the state
        // "created"; its requests lock it for the customer's approval or terminate it.
        const string Gdap = "/{version:regex(^(v1\\.0|beta)$)}/tenantRelationships/delegatedAdminRelationships";
        app.MapPost(Gdap, async (HttpRequest r) => Graph.Refused(tenant, r) ?? (await JsonNode.ParseAsync(r.Body) as JsonObject is { } body
            ? tenant.Locked(() => Relationship(tenant, body)) : Graph.Error(400, "BadRequest", "Empty Payload. JSON content expected.")));
        app.MapPost(Gdap + "/{id}/requests", async (HttpRequest r, string id) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var action = (string?)(await JsonNode.ParseAsync(r.Body))?["action"];
            return tenant.Locked(() => Request(tenant, id, action));
        });

        // The signing page of an enhanced attestation: the signatory's details shown, then signed ("Completed").
        app.MapGet("/mca/", (string? attestationid) => tenant.Locked(() => Signatory(tenant, attestationid) is { } a
            ? Results.Content($"""
                <!DOCTYPE html><html><head><title>Microsoft Customer Agreement</title></head><body><h1>Microsoft Customer Agreement</h1>
                <p>{System.Net.WebUtility.HtmlEncode(string.Join(" ", new[] { "companyName", "signatoryFirstName", "signatoryLastName", "emailAddress" }.Select(k => (string?)a.FirstOrDefault(p => Same(p.Key, k)).Value)))}</p>
                <p id="status">{System.Net.WebUtility.HtmlEncode((string?)a["status"])}</p>
                <form method="post"><input type="hidden" name="attestationid" value="{System.Net.WebUtility.HtmlEncode(attestationid)}">
                <button id="sign" type="submit">Accept and sign</button></form></body></html>
                """, "text/html")
            : Results.Content("<p>The attestation was not found.</p>", "text/html", statusCode: 404)));
        app.MapPost("/mca/", async (HttpRequest r) =>
        {
            var id = (string?)(await r.ReadFormAsync())["attestationid"];
            return tenant.Locked(() =>
            {
                if (Signatory(tenant, id) is not { } a)
                    return Results.Content("<p>The attestation was not found.</p>", "text/html", statusCode: 404);
                a["status"] = "Completed";
                a["signedDateTime"] ??= DateTime.UtcNow.ToString("o");
                tenant.Save();
                return Results.Redirect("/mca/?attestationid=" + Uri.EscapeDataString(id!));
            });
        });

        // The New Commerce offer matrix (Partner Center's api.partner.microsoft.com, sales/offermatrix(Month='yyyyMM')/$value)
        // as its CSV: a row per offer of the tenant file's "partnerCenter/offerMatrix", whatever the month.
        app.MapGet("/v1.0/sales/{view}/{value}", (HttpRequest r, string view, string value) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            if (!view.StartsWith("offermatrix(", StringComparison.OrdinalIgnoreCase) || value != "$value")
                return Error(404, 404, "The requested resource was not found.");
            string[] columns = ["ProductTitle", "ProductId", "SkuId", "SkuTitle", "TermDuration", "BillingPlan"];
            static string Cell(string? v) => "\"" + (v ?? "").Replace("\"", "\"\"") + "\"";
            var rows = tenant.Locked(() => tenant.Collection(Prefix + "offerMatrix").OfType<JsonObject>()
                .Select(o => string.Join(",", columns.Select(c => Cell((string?)o.FirstOrDefault(p => Same(p.Key, c)).Value)))).ToList());
            return Results.Text(string.Join("\r\n", rows.Prepend(string.Join(",", columns))) + "\r\n", "text/csv");
        });

        // A billed reconciliation export of an invoice (Graph's reports/partners/billing) is done at once: its operation
        // names a Data Lake directory of the stand-in holding one gzipped JSON-lines blob of the invoice's "_lineitems".
        const string Billing = "/{version:regex(^(v1\\.0|beta)$)}/reports/partners/billing";
        app.MapPost(Billing + "/reconciliation/billed/export", async (HttpRequest r) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var id = (string?)(await JsonNode.ParseAsync(r.Body))?["invoiceId"];
            return tenant.Locked(() => tenant.Find(Prefix + "invoices", id ?? "")) == null
                ? Error(404, 404, $"The invoice '{id}' was not found.")
                : Results.Accepted($"{r.Scheme}://{r.Host}/v1.0/reports/partners/billing/operations/{Uri.EscapeDataString(id!)}");
        });
        app.MapPost(Billing + "/usage/unbilled/export", async (HttpRequest r) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var body = await JsonNode.ParseAsync(r.Body);
            var (currency, period) = ((string?)body?["currency"], (string?)body?["invoiceType"]);
            return string.IsNullOrEmpty(currency) || period is not ("current" or "last")
                ? Error(400, 400, "The export needs a currency and an invoice type (current or last).")
                : Results.Accepted($"{r.Scheme}://{r.Host}/v1.0/reports/partners/billing/operations/{Uri.EscapeDataString($"unbilled-{period}-{currency}")}");
        });
        app.MapGet(Billing + "/operations/{id}", (HttpRequest r, string id) => Graph.Refused(tenant, r) ?? Results.Json(new
        {
            id, status = "succeeded", createdDateTime = DateTime.UtcNow, lastActionDateTime = DateTime.UtcNow,
            resourceLocation = new { id, schemaVersion = "2", dataFormat = "compressedJSON", rootDirectory = $"{r.Scheme}://{r.Host}/billing/{Uri.EscapeDataString(id)}",
                sasToken = "sv=stand-in", blobCount = 1, blobs = new[] { new { name = "part1.json.gz", partitionValue = "1" } } },
        }));
        app.MapGet("/billing/{id}/{blob}", (string id, string blob) =>
        {
            var lines = tenant.Locked(() => id.StartsWith("unbilled-") ? Usage(tenant, id.Split('-')[1], id.Split('-')[2]).Select(i => i.ToJsonString()).ToList()
                : (tenant.Find(Prefix + "invoices", id)?["_lineitems"] as JsonArray ?? []).Select(i => i?.ToJsonString()).ToList());
            using var zipped = new MemoryStream();
            using (var gzip = new System.IO.Compression.GZipStream(zipped, System.IO.Compression.CompressionLevel.Fastest, true))
                gzip.Write(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", lines)));
            var bytes = zipped.ToArray();
            return Results.Stream(new MemoryStream(bytes), "application/octet-stream", lastModified: DateTimeOffset.UtcNow,
                entityTag: new Microsoft.Net.Http.Headers.EntityTagHeaderValue("\"0x1\""));
        });

        app.Map("/v1/{**path}", async (HttpContext context, string path) =>
        {
            if (Graph.Refused(tenant, context.Request) is { } refused)
                return refused;
            JsonObject? body = null;
            if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
                body = await JsonNode.ParseAsync(context.Request.Body) as JsonObject;
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            var result = tenant.Locked(() => Answer(tenant, context.Request, segments, body));
            app.Logger.LogInformation("{Method} /v1/{Path}{Query} -> {Status}", context.Request.Method, path, context.Request.QueryString,
                (result as IStatusCodeHttpResult)?.StatusCode);
            return result;
        });
    }

    /// <summary>
    /// The unbilled daily usage lines of the month (this month's for "current", the last one's for "last"), one per
    /// resource and day, of the resources of each customer's Azure plan entitlements, in the export's currency.
    /// </summary>
    private static IEnumerable<JsonObject> Usage(Tenant tenant, string period, string currency)
    {
        var month = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1).AddMonths(period == "last" ? -1 : 0);
        foreach (var customer in tenant.Collection(Prefix + "customers").OfType<JsonObject>())
            foreach (var entitlement in (customer["_subscriptions"] as JsonArray ?? []).OfType<JsonObject>()
                .SelectMany(s => (s["_azureentitlements"] as JsonArray ?? []).OfType<JsonObject>()))
                foreach (var resource in tenant.Collection("azure/resources").OfType<JsonObject>()
                    .Where(o => ((string?)o["id"] ?? "").StartsWith($"/subscriptions/{entitlement["id"]}/", StringComparison.OrdinalIgnoreCase)))
                    foreach (var use in (resource["_usage"] as JsonArray ?? []).OfType<JsonObject>())
                    {
                        var day = DateTime.Parse((string)use["date"]!, System.Globalization.CultureInfo.InvariantCulture).Date;
                        if (day < month || day >= month.AddMonths(1))
                            continue;
                        var (quantity, cost) = ((decimal?)use["quantity"] ?? 1, (decimal)use["cost"]!);
                        yield return new JsonObject
                        {
                            ["PartnerId"] = tenant.Id, ["CustomerId"] = (string?)customer["id"],
                            ["CustomerName"] = (string?)customer["companyProfile"]?["companyName"] ?? (string?)customer["companyName"],
                            ["UsageDate"] = day.ToString("yyyy-MM-dd'T'00:00:00'Z'"), ["MeterId"] = (string?)use["meter"], ["MeterName"] = (string?)use["meter"],
                            ["MeterCategory"] = (string?)use["meterCategory"], ["MeterSubCategory"] = (string?)use["meterCategory"], ["Quantity"] = quantity,
                            ["Unit"] = (string?)use["unit"], ["ResourceUri"] = (string?)resource["id"], ["ResourceLocation"] = (string?)resource["location"],
                            ["BillingPreTaxTotal"] = cost, ["EntitlementId"] = (string?)entitlement["id"],
                            ["EffectiveUnitPrice"] = quantity == 0 ? 0 : Math.Round(cost / quantity, 6), ["BillingCurrency"] = currency,
                        };
                    }
    }

    private static IResult Relationship(Tenant tenant, JsonObject body)
    {
        if (string.IsNullOrWhiteSpace((string?)body["displayName"]) || body["customer"]?["tenantId"] == null)
            return Graph.Error(400, "BadRequest", "The relationship needs a display name and a customer.");
        var list = tenant.Collection("tenantRelationships/delegatedAdminRelationships");
        if (list.OfType<JsonObject>().Any(o => (string?)o["displayName"] == (string?)body["displayName"]))
            return Graph.Error(409, "Conflict", $"A relationship named '{body["displayName"]}' already exists.");
        var o = body.DeepClone().AsObject();
        o["id"] = Guid.NewGuid() + "-" + Guid.NewGuid();
        o["status"] = "created";
        o["createdDateTime"] = DateTime.UtcNow.ToString("o");
        o["lastModifiedDateTime"] = (string?)o["createdDateTime"];
        list.Add(o);
        tenant.Save();
        return Results.Json(o, statusCode: 201);
    }

    private static IResult Request(Tenant tenant, string id, string? action)
    {
        var o = tenant.Find("tenantRelationships/delegatedAdminRelationships", id);
        if (o == null)
            return Graph.Error(404, "NotFound", $"The relationship '{id}' was not found.");
        var (from, to) = action switch { "lockForApproval" => ("created", "approvalPending"), "terminate" => ("active", "terminationRequested"), _ => ("", "") };
        if (to == "" || (string?)o["status"] != from)
            return Graph.Error(400, "BadRequest", $"The action '{action}' is not allowed on a relationship in the state '{o["status"]}'.");
        o["status"] = to;
        o["lastModifiedDateTime"] = DateTime.UtcNow.ToString("o");
        tenant.Save();
        return Results.Json(new { id = Guid.NewGuid().ToString(), action, status = "succeeded", createdDateTime = DateTime.UtcNow.ToString("o") }, statusCode: 201);
    }

    private static IResult TokenError(string error, string description) =>
        Results.Json(new { error, error_description = description, error_codes = new[] { 0 } }, statusCode: 400);

    private static IResult RefreshToken(Tenant tenant, string name, IFormCollection form)
    {
        var app = tenant.Application;
        if (!tenant.IsNamed(name) && name is not ("common" or "organizations"))
            return TokenError("invalid_request", $"AADSTS90002: Tenant '{name}' not found.");
        if (!string.Equals((string?)form["client_id"], (string?)app["appId"], StringComparison.OrdinalIgnoreCase))
            return TokenError("unauthorized_client", $"AADSTS700016: Application with identifier '{form["client_id"]}' was not found in the directory.");
        if ((string?)form["client_secret"] is not { Length: > 0 } secret || secret != (string?)app["secret"])
            return TokenError("invalid_client", "AADSTS7000215: Invalid client secret provided.");
        var refresh = (string?)form["refresh_token"];
        if (string.IsNullOrEmpty(refresh) || !tenant.Locked(() => (app["refreshTokens"] as JsonArray ?? []).Any(t => (string?)t == refresh)))
            return TokenError("invalid_grant", "AADSTS70000: Provided grant is invalid or malformed.");
        var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        var until = DateTime.UtcNow.AddHours(1);
        tenant.Locked(() => tenant.Tokens[token] = until);
        return Results.Json(new
        {
            token_type = "Bearer", expires_in = 3599, ext_expires_in = 3599, expires_on = new DateTimeOffset(until).ToUnixTimeSeconds().ToString(),
            access_token = token, refresh_token = refresh, resource = (string?)form["resource"], scope = (string?)form["scope"],
        });
    }

    /// <summary>Partner Center's error body.</summary>
    private static IResult Error(int status, int code, string description) =>
        Results.Json(new { code, description, errorName = status == 404 ? "NotFound" : "BadRequest", data = Array.Empty<string>(), source = "PartnerFD" }, statusCode: status);

    private static JsonObject Renamed(JsonObject entitlement, string? name)
    {
        var copy = entitlement.DeepClone().AsObject();
        copy["friendlyName"] = name;
        return copy;
    }

    /// <summary>The answer's copy: without the stand-in's own "_" fields.</summary>
    private static JsonObject Out(JsonObject o)
    {
        var copy = new JsonObject();
        foreach (var (k, v) in o)
            if (!k.StartsWith('_'))
                copy[k] = v?.DeepClone();
        return copy;
    }

    private static IResult Collection(IEnumerable<JsonObject> items, string? continuation = null)
    {
        var list = items.Select(Out).ToArray();
        var answer = new JsonObject { ["totalCount"] = list.Length, ["items"] = new JsonArray(list), ["attributes"] = new JsonObject { ["objectType"] = "Collection" } };
        if (continuation != null)
            answer["continuationToken"] = continuation;
        return Results.Json(answer);
    }

    private static bool Same(JsonNode? a, string b) => string.Equals((string?)a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>The path walked from its list ("partnerCenter/customers") through items and their nested lists.</summary>
    private static IResult Answer(Tenant tenant, HttpRequest request, string[] s, JsonObject? body)
    {
        if (s.Length == 0)
            return Error(404, 404, "The requested resource was not found.");
        if (s is ["attestations", "enhanced", ..])
            return Attestation(tenant, request.Method, s.Length > 2 ? s[2] : null, body);
        // A customer's user is its tenant's own (Graph's): a licence update is Graph's assignLicense on it, each SKU's
        // excluded plans its disabled plans.
        if (s is ["customers", var customer, "users", var userId, "licenseUpdates"] && request.Method == "POST" && tenant.IsNamed(customer))
            return Graph.AssignLicense(tenant, request, userId, new JsonObject
            {
                ["addLicenses"] = new JsonArray((body?["licensesToAssign"] as JsonArray ?? []).OfType<JsonObject>()
                    .Select(l => (JsonNode)new JsonObject { ["skuId"] = (string?)l["skuId"], ["disabledPlans"] = l["excludedPlans"]?.DeepClone() }).ToArray()),
                ["removeLicenses"] = body?["licensesToRemove"]?.DeepClone() ?? new JsonArray(),
            });
        // A customer's spending budget (one object, not a list): read, or changed by a PATCH of its amount.
        if (s is ["customers", var budgetOf, "usagebudget"] && request.Method is "GET" or "PATCH")
        {
            if (tenant.Collection(Prefix + "customers").OfType<JsonObject>().FirstOrDefault(o => Same(o["id"], budgetOf)) is not { } owner)
                return Error(404, 600002, $"The customer '{budgetOf}' was not found.");
            if (request.Method == "PATCH")
            {
                owner["_usagebudget"] = new JsonObject { ["amount"] = body?.FirstOrDefault(p => Same(p.Key, "amount")).Value?.DeepClone() };
                tenant.Save();
            }
            return Results.Json(owner["_usagebudget"]?.DeepClone() ?? new JsonObject { ["amount"] = null });
        }
        var list = tenant.Collection(Prefix + s[0]);
        JsonObject? item = null, parent = null;
        for (var i = 1; i < s.Length; i++)
        {
            if (i % 2 == 1)
            {
                parent = item;
                item = list.OfType<JsonObject>().FirstOrDefault(o => Same(o["id"], s[i]));
                if (item == null)
                    return Error(404, s[i - 1] == "customers" ? 600002 : 800002, $"The {s[i - 1].TrimEnd('s')} '{s[i]}' was not found.");
            }
            else
                list = (item!["_" + s[i].Trim().ToLowerInvariant()] ??= new JsonArray()).AsArray();
        }
        var atItem = s.Length % 2 == 0;
        var name = atItem ? s[^2] : s[^1];
        switch (request.Method)
        {
            case "GET" when atItem:
                return Results.Json(Out(item!));
            case "GET" when name == "customers" && s.Length == 1:
                return Customers(list, request);
            case "GET" when name == "azureentitlements":
                // An entitlement is the Resource Manager subscription of its id: its name is that subscription's.
                return Collection(list.OfType<JsonObject>().Select(e => tenant.Collection("azure/subscriptions").OfType<JsonObject>()
                    .FirstOrDefault(a => Same(a["subscriptionId"], (string)e["id"]!))?["displayName"] is { } named ? Renamed(e, (string?)named) : e));
            case "GET":
                return Collection(Filtered(list.OfType<JsonObject>(), request.Query));
            case "POST" when !atItem && body != null && name == "agreements" && s.Length == 3:
                return Agree(tenant, list, body);
            case "POST" when !atItem && body != null && name == "orders" && s.Length == 3:
                return Order(tenant, list, body, s[1]);
            case "PATCH" when atItem && body != null:
                foreach (var (k, v) in body)
                    if (k != "id")
                        item![k] = v?.DeepClone();
                tenant.Save();
                return Results.Json(Out(item!));
        }
        return Error(405, 405, $"The method {request.Method} is not allowed here.");
    }

    private static JsonObject? Signatory(Tenant tenant, string? id) =>
        tenant.Collection(Prefix + "attestations").OfType<JsonObject>().FirstOrDefault(a => id != null && Same(a["attestationId"], id));

    /// <summary>
    /// An enhanced attestation asked for a signatory: kept "Pending" until the signatory signs on the signing page (/mca/).
    /// </summary>
    private static IResult Attestation(Tenant tenant, string method, string? id, JsonObject? body)
    {
        var list = tenant.Collection(Prefix + "attestations");
        if (method == "GET" && id != null)
            return list.OfType<JsonObject>().FirstOrDefault(a => Same(a["attestationId"], id)) is { } found
                ? Results.Json(new { attestationId = id, status = (string?)found["status"] }) : Error(404, 800002, $"The attestation '{id}' was not found.");
        if (method != "POST" || id != null || body == null)
            return Error(405, 405, $"The method {method} is not allowed here.");
        if (new[] { "signatoryFirstName", "signatoryLastName", "emailAddress", "companyName" }.Any(k => string.IsNullOrWhiteSpace((string?)body.FirstOrDefault(p => Same(p.Key, k)).Value)))
            return Error(400, 600060, "The signatory's first name, last name and email and the company's name are required.");
        var attestation = body.DeepClone().AsObject();
        attestation["attestationId"] = Guid.NewGuid().ToString();
        attestation["status"] = "Pending";
        list.Add(attestation);
        tenant.Save();
        return Results.Json(new { attestationId = (string?)attestation["attestationId"] }, statusCode: 201);
    }

    /// <summary>A query's values that name an item's field keep the items that have it (agreementType names "type").</summary>
    private static IEnumerable<JsonObject> Filtered(IEnumerable<JsonObject> items, IQueryCollection query)
    {
        foreach (var (key, value) in query)
        {
            var field = key == "agreementType" ? "type" : key;
            items = items.Where(o => !o.ContainsKey(field) || Same(o[field], value.ToString()));
        }
        return items;
    }

    /// <summary>Customers in pages of "size", the next page named by the MS-ContinuationToken header.</summary>
    private static IResult Customers(JsonArray list, HttpRequest request)
    {
        var size = int.TryParse(request.Query["size"], out var n) && n > 0 ? n : 200;
        var from = int.TryParse(request.Headers["MS-ContinuationToken"], out var f) ? f : 0;
        var all = list.OfType<JsonObject>().ToList();
        return Collection(all.Skip(from).Take(size), from + size < all.Count ? (from + size).ToString() : null);
    }

    /// <summary>A customer's acceptance of a template that Partner Center holds, with a contact unless attested.</summary>
    private static IResult Agree(Tenant tenant, JsonArray agreements, JsonObject body)
    {
        var templateId = (string?)body["templateId"];
        if (string.IsNullOrEmpty(templateId) || !tenant.Collection(Prefix + "agreements").OfType<JsonObject>().Any(t => Same(t["templateId"], templateId)))
            return Error(400, 600059, $"The agreement template '{templateId}' is not valid.");
        var contact = body["primaryContact"] as JsonObject;
        if (body["attestationId"] == null && (contact == null || new[] { "firstName", "lastName", "email" }.Any(k => string.IsNullOrWhiteSpace((string?)contact[k]))))
            return Error(400, 600060, "The primary contact's first name, last name and email are required.");
        var agreement = body.DeepClone().AsObject();
        agreement["dateAgreed"] ??= DateTime.UtcNow.ToString("o");
        agreements.Add(agreement);
        tenant.Save();
        return Results.Json(Out(agreement), statusCode: 201);
    }

    /// <summary>An order is kept pending (its charge unpaid), so no subscription is made of it.</summary>
    private static IResult Order(Tenant tenant, JsonArray orders, JsonObject body, string customerId)
    {
        var items = body["lineItems"] as JsonArray ?? [];
        if (items.Count == 0 || items.OfType<JsonObject>().Any(l => string.IsNullOrEmpty((string?)l["offerId"]) || (int?)l["quantity"] is null or < 1))
            return Error(400, 800001, "An order needs line items, each with an offer and a quantity of at least one.");
        var order = body.DeepClone().AsObject();
        order["id"] = Guid.NewGuid().ToString();
        order["referenceCustomerId"] = customerId;
        order["status"] = "pending";
        order["creationDate"] = DateTime.UtcNow.ToString("o");
        orders.Add(order);
        tenant.Save();
        return Results.Json(Out(order), statusCode: 201);
    }
}
