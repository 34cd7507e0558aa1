/*
 * Requests a given number of message-of-the-day entries in a given language, plus ad data, from a
 * login-exempt endpoint and returns them through a callback. fetchMessageOfTheDayDefinitions
 * resets the shared retry counter, wraps the handler with Curry and sends both fields;
 * fetchMessageOfTheDayDefinitions_RequestFinished deals with a null response, status 426 and
 * server errors, then parses the JSON reply. The parsed plain-typed objects are converted by
 * MessageOfTheDayDefinitionHelper and AdDataHelper into MessageOfTheDayInformation types before
 * being passed on. Nothing is cached here, so there is no offline entry point.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class FetchMessageOfTheDayDefinitionsAPI {
    public const string API_NAME = "FetchMessageOfTheDayDefinitionsAPI";
    /// <summary>
    /// Static counter shared by every request from this class; reset by each fetch and passed by
    /// reference to retryRequest.
    /// </summary>
    public static ObscuredInt retry_count;

    /// <summary>
    /// Closure that carries call_back from the sending call to the handler through BestHTTP's
    /// two-argument delegate.
    /// </summary>
    public static BestHTTP.OnRequestFinishedDelegate Curry(FetchMessageOfTheDayDefinitionsRequestFinishedDelegate request_finished_function, FetchMessageOfTheDayDefinitionsCallbackDelegate call_back) {
        return delegate(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {
            request_finished_function(request, response, call_back);
        };
    }

    public static
    void
    fetchMessageOfTheDayDefinitions(
      ObscuredInt number_of_messages_to_return,
      ObscuredString language_name,
      FetchMessageOfTheDayDefinitionsCallbackDelegate call_back)
    {
        retry_count = 0;

        BestHTTP.OnRequestFinishedDelegate request_finished_function = Curry(
          fetchMessageOfTheDayDefinitions_RequestFinished,
          call_back
        );

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest(
          "/message_of_the_day_manager/no_login/fetch_message_of_the_day_definitions/",
          BestHTTP.HTTPMethods.Post,
          request_finished_function
        );
        // Both values go in as form fields directly, without the JSON conversion the package
        // fetches apply to their version.
        request.addField("number_of_messages_to_return", number_of_messages_to_return);
        request.addField("language_name", language_name);

        request.send();
    }

    private static
    void
    fetchMessageOfTheDayDefinitions_RequestFinished(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchMessageOfTheDayDefinitionsCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(
          request,
          response,
          API_NAME
        );

        // A null response first gets a retry; if retryRequest returns true nothing is reported
        // yet, otherwise SERVER_IS_DOWN is sent with both data arguments null.
        if (response == null) {
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) {
                return;
            }

            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN,
              new ObscuredString[] {},
              null,
              null
            );
            return;
        }

        // Status 426 (Upgrade Required) ends the handler without calling call_back.
        if (response.StatusCode == 426) {
            return;
        }

        // Statuses at or above INTERNAL_SERVER_ERROR give SERVER_SIDE_ERROR with null definitions
        // and null ad data.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR,
              new ObscuredString[] {},
              null,
              null
            );
            return;
        }

        MessageOfTheDayDefinitionsResponseObject response_object = JsonUtility.FromJson<MessageOfTheDayDefinitionsResponseObject>(
          response.DataAsText
        );

        // Conversion runs whatever obscured_errors holds; the definitions array and the ad fields
        // both come from the same data object of the reply.
        MessageOfTheDayInformation.MessageOfTheDayDefinition[] message_of_the_day_definitions = MessageOfTheDayDefinitionHelper.getMessageOfTheDayDefinitions(response_object.data.message_of_the_day_definitions);
        AdDataHelper message_of_the_day_definition_list_response_object_helper = new AdDataHelper(response_object.data);

        call_back(
          response_object.obscured_errors,
          response_object.obscured_actions,
          message_of_the_day_definitions,
          message_of_the_day_definition_list_response_object_helper.ad_data
        );
    }

    public delegate void FetchMessageOfTheDayDefinitionsRequestFinishedDelegate(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchMessageOfTheDayDefinitionsCallbackDelegate call_back);

    public delegate void FetchMessageOfTheDayDefinitionsCallbackDelegate(
      PlayerDatabaseUtils.ObscuredResponseError[] errors,
      ObscuredString[] actions,
      MessageOfTheDayInformation.MessageOfTheDayDefinition[] message_of_the_day_definitions,
      MessageOfTheDayInformation.AdData ad_data);

    /// <summary>
    /// Wraps one converted definition; the parameterless constructor leaves
    /// message_of_the_day_definition null.
    /// </summary>
    public class MessageOfTheDayDefinitionHelper {
        public MessageOfTheDayDefinitionHelper() {}

        public MessageOfTheDayDefinitionHelper(
          MessageOfTheDayDefinitionResponseDataObject unobscured_data)
        {
            // Each field is copied from the plain serialized entry into a new
            // MessageOfTheDayInformation.MessageOfTheDayDefinition.
            this.message_of_the_day_definition = new MessageOfTheDayInformation.MessageOfTheDayDefinition();
            this.message_of_the_day_definition.name = unobscured_data.name;
            this.message_of_the_day_definition.description = unobscured_data.description;
            this.message_of_the_day_definition.datetime_string = unobscured_data.datetime_string;
            this.message_of_the_day_definition.id = unobscured_data.id;
        }

        /// <summary>
        /// Returns an array of the same length and order as the input, with one new definition per
        /// entry, and an empty array for empty input. For example, three entries give definitions
        /// at indices 0, 1 and 2, each copying name, description, datetime_string and id.
        /// </summary>
        public static
        MessageOfTheDayInformation.MessageOfTheDayDefinition[]
        getMessageOfTheDayDefinitions(
          MessageOfTheDayDefinitionResponseDataObject[] serialized_message_of_the_day_definitions)
        {
            MessageOfTheDayInformation.MessageOfTheDayDefinition[] message_of_the_day_definitions = new MessageOfTheDayInformation.MessageOfTheDayDefinition[serialized_message_of_the_day_definitions.Length];
            for (ObscuredInt i = 0; i < serialized_message_of_the_day_definitions.Length; i++) {
                MessageOfTheDayDefinitionHelper helper = new MessageOfTheDayDefinitionHelper(
                  serialized_message_of_the_day_definitions[i]
                );
                message_of_the_day_definitions[i] = helper.message_of_the_day_definition;
            }
            return message_of_the_day_definitions;
        }

        public MessageOfTheDayInformation.MessageOfTheDayDefinition message_of_the_day_definition;
    }

    /// <summary>
    /// Copies the four ad fields from the reply's data object into a new AdData; the parameterless
    /// constructor leaves ad_data null.
    /// </summary>
    public class AdDataHelper {
        public AdDataHelper() {}

        public AdDataHelper(
          MessageOfTheDayDefinitionListResponseDataObject unobscured_data)
        {
            this.ad_data = new MessageOfTheDayInformation.AdData();
            this.ad_data.duels_per_ad = unobscured_data.duels_per_ad;
            this.ad_data.min_duels_per_gift_gaming = unobscured_data.min_duels_per_gift_gaming;
            this.ad_data.max_duels_per_gift_gaming = unobscured_data.max_duels_per_gift_gaming;
            this.ad_data.deul_tokens_per_gift_gaming = unobscured_data.deul_tokens_per_gift_gaming;
        }

        public MessageOfTheDayInformation.AdData ad_data;
    }

    /// <summary>
    /// One entry as it arrives in JSON, with plain string and int fields that
    /// MessageOfTheDayDefinitionHelper copies across.
    /// </summary>
    [Serializable]
    public class MessageOfTheDayDefinitionResponseDataObject {
        public string name;

        public string description;

        public string datetime_string;

        public int id;
    }

    /// <summary>
    /// The reply's data object, holding the entry list and the ad settings side by side.
    /// </summary>
    [Serializable]
    public class MessageOfTheDayDefinitionListResponseDataObject {
        public MessageOfTheDayDefinitionResponseDataObject[] message_of_the_day_definitions;

        public int duels_per_ad;

        public int min_duels_per_gift_gaming;

        public int max_duels_per_gift_gaming;

        public int deul_tokens_per_gift_gaming;
    }

    /// <summary>
    /// Top-level reply; errors and actions come from the base ResponseObject.
    /// </summary>
    [Serializable]
    public class MessageOfTheDayDefinitionsResponseObject : PlayerDatabaseUtils.ResponseObject {
        public MessageOfTheDayDefinitionListResponseDataObject data;
    }
}
