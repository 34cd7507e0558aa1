// Stand-in for the game's server: the content it hands out, read once from the plain data files beside it
// (data/game_data.json: the game data package, FetchGameDataPackageAPI.AllGameData; data/localization.json:
// the localization package, LocalizationInformation.LocalizationPackage; data/messages_of_the_day.json:
// the messages of the day per language). The files may start with // comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class GameData
    {
        public const string GAME_DATA_FILE = "game_data.json";
        public const string LOCALIZATION_FILE = "localization.json";
        public const string MESSAGES_OF_THE_DAY_FILE = "messages_of_the_day.json";

        /// <summary>
        /// The language whose messages answer a language the server has no messages for.
        /// </summary>
        public const string DEFAULT_LANGUAGE_NAME = "US English";

        private static readonly JsonDocumentOptions READ_OPTIONS = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        private readonly JsonObject game_data_package;
        private readonly JsonObject localization_package;
        private readonly Dictionary<string, List<JsonObject>> messages_of_the_day;

        public readonly int game_data_version;
        public readonly int localization_version;

        private GameData(JsonObject the_game_data_package, JsonObject the_localization_package, Dictionary<string, List<JsonObject>> the_messages_of_the_day)
        {
            game_data_package = the_game_data_package;
            localization_package = the_localization_package;
            messages_of_the_day = the_messages_of_the_day;
            game_data_version = (int)game_data_package["version"];
            localization_version = (int)localization_package["version"];
        }

        /// <summary>
        /// The data folder copied beside the assembly.
        /// </summary>
        public static string defaultDirectory()
        {
            return Path.Combine(AppContext.BaseDirectory, "data");
        }

        public static GameData load(string directory)
        {
            JsonObject game_data_package = readObject(directory, GAME_DATA_FILE);

            // The file keeps the Russian definitions as an object to stay readable; the package
            // carries them as one JSON string (LocalizationPackage.Russian), which the client stores
            // under the prefs key "Russian" and Localizer parses.
            JsonObject localization_file = readObject(directory, LOCALIZATION_FILE);
            JsonObject localization_package = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> entry in localization_file)
            {
                localization_package[entry.Key] = entry.Value is JsonObject
                    ? JsonValue.Create(entry.Value.ToJsonString(Reply.JSON_OPTIONS))
                    : entry.Value?.DeepClone();
            }

            Dictionary<string, List<JsonObject>> messages_of_the_day = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, JsonNode> language in readObject(directory, MESSAGES_OF_THE_DAY_FILE))
            {
                messages_of_the_day[language.Key] = language.Value.AsArray().Select(message => message.AsObject()).OrderBy(message => (int)message["id"]).ToList();
            }

            return new GameData(game_data_package, localization_package, messages_of_the_day);
        }

        private static JsonObject readObject(string directory, string file_name)
        {
            string path = Path.Combine(directory, file_name);
            return JsonNode.Parse(File.ReadAllText(path), null, READ_OPTIONS).AsObject();
        }

        public JsonObject getGameDataPackage()
        {
            return game_data_package.DeepClone().AsObject();
        }

        public JsonObject getLocalizationPackage()
        {
            return localization_package.DeepClone().AsObject();
        }

        /// <summary>
        /// The ad settings, which the game data package and the messages of the day both carry.
        /// </summary>
        public JsonObject getAdData()
        {
            return game_data_package["ad_data"].DeepClone().AsObject();
        }

        /// <summary>
        /// The newest messages in the language (or in US English when the server has none in it),
        /// oldest first: the client opens on the last one.
        /// </summary>
        public List<JsonObject> getMessagesOfTheDay(string language_name, int number_of_messages)
        {
            List<JsonObject> messages;
            if (language_name == null || !messages_of_the_day.TryGetValue(language_name, out messages))
            {
                messages = messages_of_the_day[DEFAULT_LANGUAGE_NAME];
            }

            return messages.Skip(Math.Max(0, messages.Count - number_of_messages)).Select(message => message.DeepClone().AsObject()).ToList();
        }
    }
}
