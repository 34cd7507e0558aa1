// Stand-in for the game's server: the one reply shape every *API class parses with JsonUtility
// (PlayerDatabaseUtils.ResponseObject and its subclasses):
//   {"errors":[{"user_error_message","system_error_message"}], "actions":[...], "data":{...}, "has_data":bool}
// "data" is always an object: several clients build their data object from it before they look at the
// errors, and would fail on a missing one.
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public sealed class Reply
    {
        public static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public readonly int status_code;
        public readonly JsonObject data;
        public readonly bool has_data;
        private readonly List<KeyValuePair<string, string>> errors = new List<KeyValuePair<string, string>>();
        private readonly List<string> actions = new List<string>();

        private Reply(int the_status_code, JsonObject the_data, bool the_has_data)
        {
            status_code = the_status_code;
            data = the_data ?? new JsonObject();
            has_data = the_has_data;
        }

        public bool has_errors
        {
            get { return errors.Count > 0; }
        }

        public static Reply ok(JsonObject data, bool has_data = false)
        {
            return new Reply(200, data, has_data);
        }

        /// <summary>
        /// user_error_message is what the client shows; system_error_message is what it logs.
        /// </summary>
        public static Reply error(int status_code, string user_error_message, string system_error_message, JsonObject data = null)
        {
            return new Reply(status_code, data, false).addError(user_error_message, system_error_message);
        }

        /// <summary>
        /// One reply listing several errors (the client joins them with new lines).
        /// </summary>
        public static Reply errorList(int status_code, List<KeyValuePair<string, string>> the_errors, JsonObject data = null)
        {
            Reply reply = new Reply(status_code, data, false);
            reply.errors.AddRange(the_errors);
            return reply;
        }

        public Reply addError(string user_error_message, string system_error_message)
        {
            errors.Add(new KeyValuePair<string, string>(user_error_message, system_error_message));
            return this;
        }

        public Reply addAction(string action)
        {
            actions.Add(action);
            return this;
        }

        public JsonObject toJson()
        {
            JsonArray error_array = new JsonArray();
            foreach (KeyValuePair<string, string> error in errors)
            {
                error_array.Add(new JsonObject
                {
                    ["user_error_message"] = error.Key,
                    ["system_error_message"] = error.Value
                });
            }

            JsonArray action_array = new JsonArray();
            foreach (string action in actions)
            {
                action_array.Add(action);
            }

            return new JsonObject
            {
                ["errors"] = error_array,
                ["actions"] = action_array,
                ["data"] = data,
                ["has_data"] = has_data
            };
        }

        public Task write(HttpContext context)
        {
            return writeRaw(context, status_code, toJson().ToJsonString(JSON_OPTIONS));
        }

        public static Task writeRaw(HttpContext context, int status_code, string json)
        {
            context.Response.StatusCode = status_code;
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(json, Encoding.UTF8);
        }
    }
}
