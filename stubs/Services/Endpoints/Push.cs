// Stand-in for push notifications: the device tokens the app registers (Chat_InsertToken, kept in
// "pushtokens") and Firebase's legacy send address (fcm.googleapis.com/fcm/send), which records
// each message in "push" and answers per token as that service does.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Push : IEndpoints
    {
        public void Register(Router r)
        {
            r.Post("ServiceAPI_new/api/Chat_InsertToken", InsertToken);
            r.Post("fcm.googleapis.com/fcm/send", Send);
        }

        /// <summary>Registers a device token for the user; an empty token registers nothing.</summary>
        static object InsertToken(Request r)
        {
            var token = r["token"];
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(r["userID"])) return "0";
            r.Store.Remove("pushtokens", t => Store.Same(t["Token"], token));
            r.Store.Insert("pushtokens", new JObject { ["UserID"] = r.Long("userID"), ["DonViID"] = r.Long("donviID"), ["Token"] = token });
            return r.Store.Where("pushtokens", "UserID", r["userID"]).Count.ToString();
        }

        /// <summary>A message to registration_ids or to one token: kept, and answered token by token.</summary>
        static object Send(Request r)
        {
            if (!(r.Json is JObject message))
                return Response.Text("JSON_PARSING_ERROR: the body is not a JSON object", 400);
            r.Headers.TryGetValue("Authorization", out var key);
            if (key == null || !key.StartsWith("key", StringComparison.OrdinalIgnoreCase))
                return Response.Text("Unauthorized", 401);
            var targets = (message["registration_ids"] as JArray)?.Select(Store.Text).ToList() ?? new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(Store.Text(message["to"]))) targets.Add(Store.Text(message["to"]));
            var id = r.Store.NextId("push", "PushID");
            var results = targets.Select((t, i) => r.Store.Find("pushtokens", "Token", t) != null
                ? new JObject { ["message_id"] = "0:" + id + ":" + i }
                : new JObject { ["error"] = "NotRegistered" }).ToList();
            r.Store.Insert("push", new JObject
            {
                ["PushID"] = id,
                ["Tokens"] = new JArray(targets),
                ["UserIDs"] = new JArray(targets.Select(t => r.Store.Find("pushtokens", "Token", t)?["UserID"]).Where(u => u != null)),
                ["notification"] = message["notification"],
                ["data"] = message["data"],
                ["Time"] = DateTime.Now.ToString(Store.DateFormat),
            });
            return new JObject
            {
                ["multicast_id"] = id,
                ["success"] = results.Count(x => x["message_id"] != null),
                ["failure"] = results.Count(x => x["error"] != null),
                ["canonical_ids"] = 0,
                ["results"] = new JArray(results),
            };
        }
    }
}
