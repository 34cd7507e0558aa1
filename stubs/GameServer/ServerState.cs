// Stand-in for the game's server: what it keeps in memory (accounts, user tokens, saved account data,
// recorded mails, stress tests) and the answer to each path, worked out from the posted fields. Replies
// follow the client classes: refusals of no-login calls are 400 with the errors in the body (the client
// shows user_error_message; where MessageWindowUI knows a text for a refusal, it is that text), an unknown
// or missing user token is 401 (VerifyAuthenticationAPI falls back to a guest on it), and the packages
// carry has_data false when the client's copy is current. The play sessions that saves carry are kept
// too: the account's owned statistics are worked out from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class ServerState
    {
        public const int MAX_USERNAME_LENGTH = 30;

        /// <summary>
        /// The client treats a stored username of "Guest" as no account at all, so no account may have it.
        /// </summary>
        public const string GUEST_USERNAME = "Guest";

        private sealed class UserAccount
        {
            public string username;
            public string email;
            public string first_name;
            public string last_name;
            public byte[] password_salt;
            public byte[] password_hash;
            public double created_unix_timestamp;

            /// <summary>
            /// The last all_account_data posted, and when the server received it; null before the first save.
            /// </summary>
            public JsonObject saved_account_data;
            public double saved_unix_timestamp;

            /// <summary>
            /// The play sessions the saves have carried, by their start: a running session comes again
            /// with each save, and its latest copy is kept.
            /// </summary>
            public Dictionary<double, JsonObject> play_sessions = new Dictionary<double, JsonObject>();
        }

        private sealed class StressTest
        {
            public int id;
            public string kind;
            public string username;
            public long test_start_datetime;
            public long? test_end_datetime;
        }

        private readonly object gate = new object();
        private readonly GameData game_data;
        private readonly Dictionary<string, UserAccount> accounts = new Dictionary<string, UserAccount>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, UserAccount> user_tokens = new Dictionary<string, UserAccount>(StringComparer.Ordinal);
        private readonly List<Mail> mails = new List<Mail>();
        private readonly Dictionary<int, StressTest> stress_tests = new Dictionary<int, StressTest>();
        private int next_stress_test_id = 1;

        public ServerState(GameData the_game_data)
        {
            game_data = the_game_data;
        }

        public IReadOnlyList<Mail> getMails()
        {
            lock (gate)
            {
                return mails.ToList();
            }
        }

        public string mailsAsJson()
        {
            JsonArray mail_array = new JsonArray();
            foreach (Mail mail in getMails())
            {
                mail_array.Add(mail.toJson());
            }
            return new JsonObject { ["mails"] = mail_array }.ToJsonString(Reply.JSON_OPTIONS);
        }

        // ------------------------------------------------------------------ accounts, no login

        /// <summary>
        /// username, password, first_name, last_name, email. The reply's data holds the username and the
        /// password, which RegistrationTabUI logs in with right away.
        /// </summary>
        public Reply createAccount(RequestForm form)
        {
            string username = form["username"];
            string password = form["password"];
            string first_name = form["first_name"];
            string last_name = form["last_name"];
            string email = form["email"];

            List<KeyValuePair<string, string>> errors = new List<KeyValuePair<string, string>>();
            requireField(errors, username, "Username is required.", "username");
            requireField(errors, password, "Password is required.", "password");
            requireField(errors, first_name, "Please enter your first name.", "first_name");
            requireField(errors, last_name, "Please enter your last name.", "last_name");
            requireField(errors, email, "Email is required.", "email");
            if (errors.Count > 0)
            {
                return Reply.errorList(400, errors);
            }

            lock (gate)
            {
                checkNewUsername(errors, username, null);
                checkPassword(errors, password);

                email = email.Trim();
                if (!looksLikeEmail(email))
                {
                    errors.Add(error("Email is not a valid email address.", "email is not an e-mail address."));
                }
                else if (findAccountByEmail(email) != null)
                {
                    errors.Add(error("Email is already in use by another account.", "email is already in use."));
                }

                if (errors.Count > 0)
                {
                    return Reply.errorList(400, errors);
                }

                UserAccount account = new UserAccount
                {
                    username = username,
                    email = email,
                    first_name = first_name.Trim(),
                    last_name = last_name.Trim(),
                    password_salt = RandomNumberGenerator.GetBytes(16),
                    created_unix_timestamp = now()
                };
                account.password_hash = hashPassword(password, account.password_salt);
                accounts[username] = account;

                return Reply.ok(new JsonObject
                {
                    ["username"] = account.username,
                    ["password"] = password
                });
            }
        }

        /// <summary>
        /// username, password: a new user token for the right password (each login gets its own token,
        /// so logging out on one device leaves the others logged in).
        /// </summary>
        public Reply fetchUserToken(RequestForm form)
        {
            string username = form["username"];
            string password = form["password"];

            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password))
            {
                return Reply.error(400, string.IsNullOrWhiteSpace(username) ? "Username is required." : "Password is required.", "username or password is missing.");
            }

            lock (gate)
            {
                UserAccount account = findAccount(username.Trim());
                if (account == null || !passwordMatches(account, password))
                {
                    return Reply.error(400, "Invalid username and/or password.", "No account matches these credentials.");
                }

                string user_token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
                user_tokens[user_token] = account;

                return Reply.ok(identity(account, user_token));
            }
        }

        /// <summary>
        /// old_username, new_username, password. Tokens and saved data stay with the account.
        /// </summary>
        public Reply changeUsername(RequestForm form)
        {
            string old_username = form["old_username"];
            string new_username = form["new_username"];
            string password = form["password"];

            List<KeyValuePair<string, string>> errors = new List<KeyValuePair<string, string>>();
            requireField(errors, old_username, "Old username is required.", "old_username");
            requireField(errors, new_username, "New username is required.", "new_username");
            requireField(errors, password, "Password is required.", "password");
            if (errors.Count > 0)
            {
                return Reply.errorList(400, errors);
            }

            lock (gate)
            {
                UserAccount account = findAccount(old_username.Trim());
                if (account == null || !passwordMatches(account, password))
                {
                    return Reply.error(400, "Invalid old username and/or password. Be sure that you typed the old username in the same letter casing as it originally was.", "No account matches these credentials.");
                }

                if (new_username == account.username)
                {
                    return Reply.error(400, "\"" + new_username + "\" is already your username.", "new_username equals the current username.");
                }

                checkNewUsername(errors, new_username, account);
                if (errors.Count > 0)
                {
                    return Reply.errorList(400, errors);
                }

                accounts.Remove(account.username);
                account.username = new_username;
                accounts[new_username] = account;

                return Reply.ok(new JsonObject());
            }
        }

        /// <summary>
        /// username: the username or the e-mail address of the account (ForgotPasswordUI takes either).
        /// </summary>
        public Reply sendForgotPasswordEmail(RequestForm form)
        {
            string username_or_email = form["username"];

            if (string.IsNullOrWhiteSpace(username_or_email))
            {
                return Reply.error(400, "Username is required.", "username is missing.");
            }

            lock (gate)
            {
                username_or_email = username_or_email.Trim();
                UserAccount account = findAccount(username_or_email) ?? findAccountByEmail(username_or_email);
                if (account == null)
                {
                    return Reply.error(400, "No account with username or email of " + username_or_email + ".", "Unknown username or e-mail address.");
                }

                string reset_code = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                mails.Add(new Mail("forgot_password", account.email, account.username, "Reset your password",
                    "Hello " + account.first_name + ",\n\n"
                    + "someone asked to reset the password of the account \"" + account.username + "\". "
                    + "Your reset code is " + reset_code + ".\n"
                    + "If it was not you, you can ignore this e-mail.\n", now()));

                return Reply.ok(new JsonObject());
            }
        }

        /// <summary>
        /// email: the address of the account.
        /// </summary>
        public Reply sendForgotUsernameEmail(RequestForm form)
        {
            string email = form["email"];

            if (string.IsNullOrWhiteSpace(email))
            {
                return Reply.error(400, "Email is required.", "email is missing.");
            }

            lock (gate)
            {
                email = email.Trim();
                UserAccount account = findAccountByEmail(email);
                if (account == null)
                {
                    return Reply.error(400, "No account with that email.", "Unknown e-mail address.");
                }

                mails.Add(new Mail("forgot_username", account.email, account.username, "Your username",
                    "Hello " + account.first_name + ",\n\n"
                    + "the username of your account is \"" + account.username + "\".\n", now()));

                return Reply.ok(new JsonObject());
            }
        }

        // ------------------------------------------------------------------ accounts, login required

        public Reply verifyAuthentication(RequestForm form)
        {
            lock (gate)
            {
                UserAccount account;
                Reply refusal = authenticate(form, out account);
                if (refusal != null)
                {
                    return refusal;
                }

                return Reply.ok(identity(account, form.user_token));
            }
        }

        public Reply destroyUserToken(RequestForm form)
        {
            lock (gate)
            {
                UserAccount account;
                Reply refusal = authenticate(form, out account);
                if (refusal != null)
                {
                    return refusal;
                }

                user_tokens.Remove(form.user_token);
                return Reply.ok(new JsonObject());
            }
        }

        /// <summary>
        /// last_data_save_datetime: the client's ALTARIODateTime as JSON ({"unix_timestamp":...}, 0 when it
        /// has no copy). The saved data comes back (has_data true) only when the server's copy is newer;
        /// otherwise the client keeps its own.
        /// </summary>
        public Reply fetchAllAccountData(RequestForm form)
        {
            lock (gate)
            {
                UserAccount account;
                Reply refusal = authenticate(form, out account);
                if (refusal != null)
                {
                    return refusal;
                }

                double client_unix_timestamp;
                if (!tryReadUnixTimestamp(form["last_data_save_datetime"], out client_unix_timestamp))
                {
                    return Reply.error(400, "Your progress could not be loaded. Please try again.",
                        "last_data_save_datetime is missing or not a date ({\"unix_timestamp\":seconds}).");
                }

                if (account.saved_account_data == null || client_unix_timestamp >= account.saved_unix_timestamp)
                {
                    return Reply.ok(new JsonObject(), false);
                }

                JsonObject all_account_data = account.saved_account_data.DeepClone().AsObject();
                all_account_data["username"] = account.username;
                all_account_data["last_data_save_datetime"] = new JsonObject { ["unix_timestamp"] = account.saved_unix_timestamp };

                return Reply.ok(all_account_data, true);
            }
        }

        /// <summary>
        /// all_account_data: the client's whole SaveAllAccountDataAPI.AllAccountData as JSON. Kept as
        /// posted, stamped with the time the server received it, its owned statistics worked out by the
        /// server (deriveStatistics).
        /// </summary>
        public Reply saveAllAccountData(RequestForm form)
        {
            lock (gate)
            {
                UserAccount account;
                Reply refusal = authenticate(form, out account);
                if (refusal != null)
                {
                    return refusal;
                }

                JsonObject all_account_data = tryParseObject(form["all_account_data"]);
                if (all_account_data == null)
                {
                    return Reply.error(400, "Your progress could not be saved. Please try again.",
                        "all_account_data is missing or not a JSON object.");
                }

                all_account_data["username"] = account.username;
                deriveStatistics(account, all_account_data);
                account.saved_account_data = all_account_data;
                account.saved_unix_timestamp = now();

                return Reply.ok(new JsonObject(), false);
            }
        }

        /// <summary>
        /// The values of the statistics the game data defines, from every play session the account's
        /// saves have carried, in place of the owned statistics the client sent (it computes none).
        /// Duels Won: the Survival duels won, a run's rounds but the last less those lost and
        /// continued; Longest Run: the most in one run; Average Reaction Time: the mean of the timed
        /// reactions; Last Played: the latest end of a session.
        /// </summary>
        private void deriveStatistics(UserAccount account, JsonObject all_account_data)
        {
            foreach (JsonObject session in (all_account_data["play_session_stats"] as JsonArray ?? new JsonArray()).Append(all_account_data["play_session_stat"]).OfType<JsonObject>())
            {
                account.play_sessions[(double)session["start_datetime"]["unix_timestamp"]] = session.DeepClone().AsObject();
            }

            List<JsonNode> runs = account.play_sessions.Values.SelectMany(session => session["survival_game_mode_runs"].AsArray()).ToList();
            List<int> duels_won = runs.Select(run => Math.Max(0, run["survival_game_mode_rounds"].AsArray().Count - 1 - (int)run["continues_used"])).ToList();
            List<double> reaction_times = runs.SelectMany(run => run["survival_game_mode_rounds"].AsArray()).SelectMany(round => round["reaction_times"].AsArray())
                .Select(reaction_time => (double)reaction_time).Where(reaction_time => reaction_time > 0).ToList();
            Dictionary<string, JsonNode> values = new Dictionary<string, JsonNode>
            {
                ["Duels Won"] = duels_won.Sum(),
                ["Longest Run"] = duels_won.DefaultIfEmpty().Max(),
                ["Average Reaction Time"] = reaction_times.Count > 0 ? (JsonNode)reaction_times.Average() : null,
                ["Last Played"] = account.play_sessions.Count > 0 ? new JsonObject { ["unix_timestamp"] = account.play_sessions.Values.Max(session => (double)session["end_datetime"]["unix_timestamp"]) } : null
            };

            // By StatisticInventory.StatisticType: 100 Datetime, 200 Float, 300 Integer, 400 String.
            string[] lists = { "owned_datetime_statistics", "owned_float_statistics", "owned_integer_statistics", "owned_string_statistics" };
            foreach (string list in lists)
            {
                all_account_data[list] = new JsonArray();
            }
            foreach (JsonNode definition in game_data.getGameDataPackage()["statistic_definitions"].AsArray())
            {
                JsonNode value;
                if (values.TryGetValue((string)definition["name"], out value) && value != null)
                {
                    all_account_data[lists[(int)definition["type"] / 100 - 1]].AsArray().Add(new JsonObject { ["name"] = (string)definition["name"], ["value"] = value });
                }
            }
        }

        // ------------------------------------------------------------------ packages

        /// <summary>
        /// version: the client's package version as JSON (0 when it has none). The package when it is
        /// older than the server's, has_data false when it is current.
        /// </summary>
        public Reply fetchGameDataPackage(RequestForm form)
        {
            int client_version;
            if (!tryReadVersion(form["version"], out client_version))
            {
                return Reply.error(400, "The game data could not be downloaded. Please restart the game.", "version is missing or not a whole number.");
            }

            if (client_version >= game_data.game_data_version)
            {
                return Reply.ok(new JsonObject(), false);
            }

            return Reply.ok(game_data.getGameDataPackage(), true);
        }

        public Reply fetchLocalizationPackage(RequestForm form)
        {
            int client_version;
            if (!tryReadVersion(form["version"], out client_version))
            {
                return Reply.error(400, "The translations could not be downloaded. Please restart the game.", "version is missing or not a whole number.");
            }

            if (client_version >= game_data.localization_version)
            {
                return Reply.ok(new JsonObject(), false);
            }

            return Reply.ok(game_data.getLocalizationPackage(), true);
        }

        /// <summary>
        /// number_of_messages_to_return, language_name. The newest messages in that language, with the ad
        /// settings beside them. Even a refusal carries an (empty) message list, which the client reads
        /// before it looks at the errors.
        /// </summary>
        public Reply fetchMessageOfTheDayDefinitions(RequestForm form)
        {
            JsonObject data = game_data.getAdData();
            JsonArray message_array = new JsonArray();
            data["message_of_the_day_definitions"] = message_array;

            int number_of_messages;
            if (!int.TryParse(form["number_of_messages_to_return"], NumberStyles.Integer, CultureInfo.InvariantCulture, out number_of_messages)
                || number_of_messages < 1)
            {
                return Reply.error(400, "The messages of the day could not be loaded.", "number_of_messages_to_return is missing or not a positive whole number.", data);
            }

            foreach (JsonObject message in game_data.getMessagesOfTheDay(form["language_name"], number_of_messages))
            {
                message_array.Add(message);
            }

            return Reply.ok(data);
        }

        // ------------------------------------------------------------------ stress tests

        /// <summary>
        /// username (left out when the client has none), test_start_datetime (unix seconds), package.
        /// data.stress_test_id is the id the end report names; ids start at 1, as the client takes 0 for
        /// "no test".
        /// </summary>
        public Reply stressTestLoadStart(RequestForm form)
        {
            return stressTestStart(form, "load");
        }

        public Reply stressTestSaveStart(RequestForm form)
        {
            return stressTestStart(form, "save");
        }

        /// <summary>
        /// id, test_end_datetime (unix seconds), package: ends a test that the matching start began.
        /// </summary>
        public Reply stressTestLoadEnd(RequestForm form)
        {
            return stressTestEnd(form, "load");
        }

        public Reply stressTestSaveEnd(RequestForm form)
        {
            return stressTestEnd(form, "save");
        }

        private Reply stressTestStart(RequestForm form, string kind)
        {
            long test_start_datetime;
            if (!long.TryParse(form["test_start_datetime"], NumberStyles.Integer, CultureInfo.InvariantCulture, out test_start_datetime))
            {
                return Reply.error(400, "The " + kind + " test could not start.", "test_start_datetime is missing or not a unix time.");
            }

            lock (gate)
            {
                StressTest stress_test = new StressTest
                {
                    id = next_stress_test_id++,
                    kind = kind,
                    username = form["username"],
                    test_start_datetime = test_start_datetime
                };
                stress_tests[stress_test.id] = stress_test;

                return Reply.ok(new JsonObject { ["stress_test_id"] = stress_test.id });
            }
        }

        private Reply stressTestEnd(RequestForm form, string kind)
        {
            int id;
            long test_end_datetime;
            if (!int.TryParse(form["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return Reply.error(400, "The " + kind + " test could not end.", "id is missing or not a whole number.");
            }
            if (!long.TryParse(form["test_end_datetime"], NumberStyles.Integer, CultureInfo.InvariantCulture, out test_end_datetime))
            {
                return Reply.error(400, "The " + kind + " test could not end.", "test_end_datetime is missing or not a unix time.");
            }

            lock (gate)
            {
                StressTest stress_test;
                if (!stress_tests.TryGetValue(id, out stress_test) || stress_test.kind != kind)
                {
                    return Reply.error(400, "The " + kind + " test could not end.", "No " + kind + " stress test has the id " + id + ".");
                }
                if (stress_test.test_end_datetime != null)
                {
                    return Reply.error(400, "The " + kind + " test could not end.", "The " + kind + " stress test " + id + " has already ended.");
                }

                stress_test.test_end_datetime = test_end_datetime;

                return Reply.ok(new JsonObject
                {
                    ["stress_test_id"] = stress_test.id,
                    ["duration_seconds"] = test_end_datetime - stress_test.test_start_datetime
                });
            }
        }

        // ------------------------------------------------------------------ helpers

        private Reply authenticate(RequestForm form, out UserAccount account)
        {
            account = null;
            if (form.user_token == null)
            {
                return Reply.error(401, "Please log in again.", "Authentication credentials were not provided.");
            }
            if (!user_tokens.TryGetValue(form.user_token, out account))
            {
                return Reply.error(401, "Your session has expired. Please log in again.", "Invalid token.");
            }
            return null;
        }

        private static JsonObject identity(UserAccount account, string user_token)
        {
            return new JsonObject
            {
                ["user_token"] = user_token,
                ["username"] = account.username,
                ["email"] = account.email
            };
        }

        private UserAccount findAccount(string username)
        {
            UserAccount account;
            return accounts.TryGetValue(username, out account) ? account : null;
        }

        private UserAccount findAccountByEmail(string email)
        {
            return accounts.Values.FirstOrDefault(account => string.Equals(account.email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The client strips white space from names before it uses them (PlayerDatabaseUtils.cleanString),
        /// so a name with spaces could never be logged into.
        /// </summary>
        private void checkNewUsername(List<KeyValuePair<string, string>> errors, string username, UserAccount renamed_account)
        {
            if (username.Any(char.IsWhiteSpace))
            {
                errors.Add(error("That username is not allowed.", "username contains white space."));
            }
            else if (username.Length > MAX_USERNAME_LENGTH)
            {
                errors.Add(error("Username is too long. Max of " + MAX_USERNAME_LENGTH + " characters.", "username is too long."));
            }
            else if (string.Equals(username, GUEST_USERNAME, StringComparison.OrdinalIgnoreCase))
            {
                errors.Add(error("That username is not allowed.", "username is reserved."));
            }
            else
            {
                UserAccount owner = findAccount(username);
                if (owner != null && owner != renamed_account)
                {
                    errors.Add(error("Username is already in use by another account.", "username is taken."));
                }
            }
        }

        /// <summary>
        /// The client strips white space from the password the sign-up returns before it logs in with it.
        /// </summary>
        private static void checkPassword(List<KeyValuePair<string, string>> errors, string password)
        {
            if (password.Any(char.IsWhiteSpace))
            {
                errors.Add(error("A password cannot contain spaces.", "password contains white space."));
            }
        }

        private static void requireField(List<KeyValuePair<string, string>> errors, string value, string user_error_message, string field_name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                errors.Add(error(user_error_message, field_name + " is missing."));
            }
        }

        private static KeyValuePair<string, string> error(string user_error_message, string system_error_message)
        {
            return new KeyValuePair<string, string>(user_error_message, system_error_message);
        }

        private static bool looksLikeEmail(string email)
        {
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1
                && !email.EndsWith(".", StringComparison.Ordinal) && !email.Any(char.IsWhiteSpace);
        }

        private static byte[] hashPassword(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        private static bool passwordMatches(UserAccount account, string password)
        {
            return CryptographicOperations.FixedTimeEquals(hashPassword(password, account.password_salt), account.password_hash);
        }

        /// <summary>
        /// The client sends its version as JsonUtility.ToJson of an ObscuredInt: a bare number.
        /// </summary>
        private static bool tryReadVersion(string text, out int version)
        {
            version = 0;
            if (text == null)
            {
                return false;
            }
            return int.TryParse(text.Trim().Trim('"'), NumberStyles.Integer, CultureInfo.InvariantCulture, out version);
        }

        /// <summary>
        /// An ALTARIODateTime as JsonUtility writes it, {"unix_timestamp":seconds}, or a bare number.
        /// </summary>
        private static bool tryReadUnixTimestamp(string text, out double unix_timestamp)
        {
            unix_timestamp = 0;
            JsonNode node;
            try
            {
                node = text == null ? null : JsonNode.Parse(text);
            }
            catch (JsonException)
            {
                return false;
            }

            if (node is JsonObject date)
            {
                node = date["unix_timestamp"];
            }
            if (node is JsonValue value && value.GetValueKind() == JsonValueKind.Number)
            {
                unix_timestamp = value.GetValue<double>();
                return !double.IsNaN(unix_timestamp);
            }
            return false;
        }

        private static JsonObject tryParseObject(string text)
        {
            try
            {
                return text == null ? null : JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static double now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
        }
    }
}
