// Stand-in for the game's server: an e-mail the real server would send (forgotten password or username).
// The stand-in only records it; tests read them from StandInServer.mails or GET /_test/mails.
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Mail
    {
        /// <summary>
        /// "forgot_password" or "forgot_username".
        /// </summary>
        public readonly string kind;
        public readonly string to;
        public readonly string username;
        public readonly string subject;
        public readonly string body;
        public readonly double sent_unix_timestamp;

        public Mail(string the_kind, string the_to, string the_username, string the_subject, string the_body, double the_sent_unix_timestamp)
        {
            kind = the_kind;
            to = the_to;
            username = the_username;
            subject = the_subject;
            body = the_body;
            sent_unix_timestamp = the_sent_unix_timestamp;
        }

        public JsonObject toJson()
        {
            return new JsonObject
            {
                ["kind"] = kind,
                ["to"] = to,
                ["username"] = username,
                ["subject"] = subject,
                ["body"] = body,
                ["sent_unix_timestamp"] = sent_unix_timestamp
            };
        }
    }
}
