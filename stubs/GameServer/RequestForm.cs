// Stand-in for the game's server: one request as the handlers see it, the form-encoded fields the client
// posted (BestHTTP AddField) and the user token from "Authorization: Token <token>".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public sealed class RequestForm
    {
        private readonly Dictionary<string, string> fields;

        /// <summary>
        /// The token after "Token " in the Authorization header; null when there is none.
        /// </summary>
        public readonly string user_token;

        public RequestForm(Dictionary<string, string> the_fields, string the_user_token)
        {
            fields = the_fields;
            user_token = the_user_token;
        }

        /// <summary>
        /// The posted value, or null when the field was not sent (the client leaves out null values).
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return fields.TryGetValue(name, out value) ? value : null;
            }
        }

        public static async Task<RequestForm> read(HttpContext context)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.Ordinal);

            // A request without fields (verify, logout) has an empty body and no form content type.
            if (context.Request.HasFormContentType)
            {
                IFormCollection form = await context.Request.ReadFormAsync();
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> field in form)
                {
                    fields[field.Key] = field.Value.ToString();
                }
            }

            return new RequestForm(fields, readUserToken(context.Request.Headers.Authorization.ToString()));
        }

        private static string readUserToken(string authorization)
        {
            const string SCHEME = "Token";

            if (string.IsNullOrWhiteSpace(authorization))
            {
                return null;
            }

            authorization = authorization.Trim();
            if (!authorization.StartsWith(SCHEME, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string token = authorization.Substring(SCHEME.Length).Trim();
            return token.Length == 0 ? null : token;
        }
    }
}
