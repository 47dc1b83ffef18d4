/*
 * Client for a JSON-over-HTTP scoring service covering projects, players, scoreboards and
 * achievements. Each public method first checks its arguments and then starts from RequestJson,
 * which already holds the API key. It adds its own fields and posts the body through ApiRequest,
 * which turns a reported failure into a typed exception. ApiResultRequest or ApiResultArrayRequest
 * then picks one key out of the reply. GenericCLSResult builds the matching CLSObject subclass by
 * calling its internal JsonObject constructor through reflection. The instance shares only the key
 * and base address, and every call opens its own HttpClient.
 */
using ZennoTec.API.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace ZennoTec.API
{
    public class CLSApiContext
    {
        private String ApiKey { get; }
        /// <summary>
        /// The base address comes from an environment variable when that variable is set, and
        /// otherwise falls back to a fixed default. It is read once per instance and used both as
        /// the client base address and as a prefix for most URLs.
        /// </summary>
        private readonly String BaseUrl = Environment.GetEnvironmentVariable("ZENNOTEC_API_URL") ?? "https://zennotec.com/api/";

        public CLSApiContext(String apiKey)
        {
            // Only the length is checked, not the format, so any 36-character string passes.
            // Whether the key is actually valid is known only after a request, for example through
            // ValidateKeyAsync.
            if (String.IsNullOrWhiteSpace(apiKey) || apiKey.Length != 36)
                throw new CLSInvalidApiKeyException();

            ApiKey = apiKey;
        }

        /// <summary>
        /// This returns false only when the server answers with the invalid-key error. Network
        /// failures, non-success HTTP status codes and other API errors still propagate as
        /// exceptions.
        /// </summary>
        public async Task<Boolean> ValidateKeyAsync()
        {
            try
            {
                await ApiRequest(BaseUrl + "key", RequestJson());
                return true;
            }
            catch (CLSInvalidApiKeyException)
            {
                return false;
            }
        }

        public async Task<CLSProject> GetProjectAsync()
        {
            return await ApiResultRequest<CLSProject>("project", RequestJson(), "project");
        }

        public async Task<CLSPlayer> GetPlayerAsync(String playerApiReference)
        {
            ValidateReference(playerApiReference, nameof(playerApiReference));

            var json = RequestJson();
            // A JSON property name is case-sensitive, so request keys use PascalCase while
            // response keys read elsewhere use camelCase.
            json["PlayerReference"] = playerApiReference;

            return await ApiResultRequest<CLSPlayer>("player", json, "player");
        }

        public async Task<CLSPlayer> RegisterPlayerAsync(String playerName = null)
        {
            var json = RequestJson();

            // A null, empty or whitespace name is left out of the request entirely.
            if (!String.IsNullOrWhiteSpace(playerName))
                json["Name"] = playerName;

            return await ApiResultRequest<CLSPlayer>("player/register", json, "player");
        }

        public async Task ReportPlayerActivity(String playerApiReference, String playerKey)
        {
            ValidateReference(playerApiReference, nameof(playerApiReference));

            var json = RequestJson();
            json["PlayerReference"] = playerApiReference;
            json["PlayerKey"] = playerKey;

            // This is a relative URL, so it resolves against the client's BaseAddress in
            // ApiRequest. No result key is read, and only the success check applies.
            await ApiRequest("player/active", json);
        }

        public async Task ReportPlayerActivity(CLSPlayer player)
        {
            await ReportPlayerActivity(player.PlayerApiReference, player.PlayerKey);
        }

        public async Task<CLSPlayer> UpdatePlayerAsync(String playerApiReference, String playerKey, String playerName = null, String countryCode = null)
        {
            ValidateReference(playerApiReference, nameof(playerApiReference));

            var json = RequestJson();
            json["PlayerReference"] = playerApiReference;
            json["PlayerKey"] = playerKey;
            // Name and CountryCode are set even when they are null, unlike in RegisterPlayerAsync,
            // which leaves out a missing name.
            json["Name"] = playerName;
            json["CountryCode"] = countryCode;

            return await ApiResultRequest<CLSPlayer>("player/update", json, "player");
        }

        public async Task<CLSPlayer> UpdatePlayerAsync(CLSPlayer player, String playerName = null, String countryCode = null)
        {
            return await UpdatePlayerAsync(player.PlayerApiReference, player.PlayerKey, playerName, countryCode);
        }

        public async Task<CLSScoreboard> GetScoreboardResultsAsync(String scoreboardApiReference, Int32 offset = 0, Int32 limit = 10)
        {
            ValidateReference(scoreboardApiReference, nameof(scoreboardApiReference));

            // This allows offset 0 or higher and a limit from 1 to 1000. For example, offset -1 or
            // limit 0 throws before any request is sent.
            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, $"Offset must have a value greater or equal to 0.");

            if (limit < 1 || limit > 1000)
                throw new ArgumentOutOfRangeException(nameof(limit), limit, $"Limit must have a value between 1 and 1000.");

            var json = RequestJson();
            json["Offset"] = offset;
            json["Limit"] = limit;

            // The scoreboard reference goes in the URL path, not in the body. ValidateReference
            // has already made sure it parses as a GUID.
            return await ApiResultRequest<CLSScoreboard>("scoreboard/" + scoreboardApiReference + "/results", json, "scoreboard");
        }

        public async Task<CLSScoreboard> GetScoreboardResultsAsync(String scoreboardApiReference, String playerApiReference, Int32 offset = 0, Int32 limit = 10)
        {
            ValidateReference(scoreboardApiReference, nameof(scoreboardApiReference));
            ValidateReference(playerApiReference, nameof(playerApiReference));

            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, $"Offset must have a value greater than 0.");

            if (limit < 1 || limit > 1000)
                throw new ArgumentOutOfRangeException(nameof(limit), limit, $"Limit must have a value between 1 and 1000.");

            var json = RequestJson();
            // This does the same as the overload above but adds the player reference to the body.
            json["PlayerReference"] = playerApiReference;
            json["Offset"] = offset;
            json["Limit"] = limit;

            return await ApiResultRequest<CLSScoreboard>("scoreboard/" + scoreboardApiReference + "/results", json, "scoreboard");
        }

        public async Task<CLSScoreboard> GetScoreboardAsync(String scoreboardApiReference)
        {
            ValidateReference(scoreboardApiReference, nameof(scoreboardApiReference));

            var json = RequestJson();
            // Unlike the results call, this request carries the scoreboard reference in the body
            // and posts to the plain scoreboard endpoint.
            json["ScoreboardReference"] = scoreboardApiReference;

            return await ApiResultRequest<CLSScoreboard>("scoreboard", json, "scoreboard");
        }

        public async Task<CLSScoreboardEntry> InsertScoreboardRecordAsync(String scoreboardApiReference, CLSPlayer player, Double value)
        {
            if (player == null)
                throw new ArgumentNullException(nameof(player));

            return await InsertScoreboardRecordAsync(scoreboardApiReference, player.PlayerApiReference, player.PlayerKey, value);
        }

        public async Task<CLSScoreboardEntry> InsertScoreboardRecordAsync(String scoreboardApiReference, String playerApiReference, String playerKey, Double value)
        {
            ValidateReference(scoreboardApiReference, nameof(scoreboardApiReference));
            ValidateReference(playerApiReference, nameof(playerApiReference));

            var json = RequestJson();
            json["PlayerReference"] = playerApiReference;
            json["PlayerKey"] = playerKey;
            json["Value"] = value;
            // The client's local clock is sent with second precision and no time-zone suffix. The
            // invariant culture keeps the digits and separators the same on any machine.
            json["Timestamp"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

            return await ApiResultRequest<CLSScoreboardEntry>("scoreboard/" + scoreboardApiReference + "/insert", json, "entry");
        }

        public async Task<CLSAchievement> GetAchievementAsync(String achievementApiReference)
        {
            ValidateReference(achievementApiReference, nameof(achievementApiReference));

            var json = RequestJson();
            json["AchievementReference"] = achievementApiReference;
            return await ApiResultRequest<CLSAchievement>("achievement", json, "achievement");
        }

        public async Task<List<CLSAchievement>> GetAchievementsAsync()
        {
            var json = RequestJson();
            // This uses the same endpoint as GetAchievementAsync but sends no reference, and it
            // expects the list under an array key.
            return await ApiResultArrayRequest<CLSAchievement>("achievement", json, "achievements");
        }

        public async Task<List<CLSAchievementClaim>> GetAchievementClaimsAsync(String playerApiReference, String achievementApiReference = null)
        {
            ValidateReference(playerApiReference, nameof(playerApiReference));

            // The achievement reference is an optional filter. When it is null, it is neither
            // checked nor sent.
            if (achievementApiReference != null)
                ValidateReference(achievementApiReference, nameof(achievementApiReference));

            var json = RequestJson();
            json["PlayerReference"] = playerApiReference;

            if (achievementApiReference != null)
                json["AchievementReference"] = achievementApiReference;

            return await ApiResultArrayRequest<CLSAchievementClaim>("achievement/claims", json, "claims");
        }

        public async Task<CLSAchievementClaim> ClaimAchievementAsync(String playerApiReference, String playerKey, String achievementApiReference, Double? progress = null)
        {
            ValidateReference(playerApiReference, nameof(playerApiReference));
            ValidateReference(achievementApiReference, nameof(achievementApiReference));
            
            var json = RequestJson();
            json["PlayerReference"] = playerApiReference;
            json["PlayerKey"] = playerKey;
            json["AchievementReference"] = achievementApiReference;

            // Progress is sent only when the caller supplies it, so null and 0 produce different
            // requests.
            if (progress.HasValue)
                json["Progress"] = progress.Value;

            return await ApiResultRequest<CLSAchievementClaim>("achievement/claim", json, "claim");
        }

        /// <summary>
        /// This is the base body for every request. Each call gets a new object, so fields added by
        /// one method never leak into another.
        /// </summary>
        private JsonObject RequestJson()
        {
            return new JsonObject
            {
                ["ApiKey"] = ApiKey
            };
        }

        private async Task<TResult> ApiResultRequest<TResult>(String partialUrl, JsonValue requestJson, String resultKey) where TResult : CLSObject
        {
            var result = await ApiRequest(BaseUrl + partialUrl, requestJson);

            // A reply without the expected key is treated as malformed, even when the success
            // check has already passed.
            if (!result.ContainsKey(resultKey))
                throw new CLSInvalidResponseException();

            var resultJson = result[resultKey];
            // Any exception while building the result object becomes CLSInvalidResponseException.
            // This includes a missing field, a bad date or an exception thrown inside the
            // reflected constructor.
            try
            {
                return GenericCLSResult<TResult>(resultJson);
            }
            catch (Exception)
            {
                throw new CLSInvalidResponseException();
            }
        }

        private async Task<List<TResult>> ApiResultArrayRequest<TResult>(String partialUrl, JsonValue requestJson, String resultKey) where TResult : CLSObject
        {
            var result = await ApiRequest(BaseUrl + partialUrl, requestJson);

            if (!result.ContainsKey(resultKey))
                throw new CLSInvalidResponseException();

            // The value must be a JSON array, so a single object under this key is rejected
            // instead of being wrapped.
            if (!(result[resultKey] is JsonArray))
                throw new CLSInvalidResponseException();

            var resultJsonArray = (JsonArray)result[resultKey];
            try
            {
                // If one element is not an object or is malformed, the whole list fails with
                // CLSInvalidResponseException, and no partial result is returned.
                return resultJsonArray.Select(GenericCLSResult<TResult>).ToList();
            }
            catch (Exception)
            {
                throw new CLSInvalidResponseException();
            }
        }

        private TResult GenericCLSResult<TResult>(JsonValue json) where TResult : CLSObject
        {
            // Only a JsonObject can be passed on, so a string, number or null under the result key
            // is rejected.
            if (json is JsonObject jsonObject)
                return GenericCLSResult<TResult>(jsonObject);

            throw new CLSInvalidResponseException();
        }

        private TResult GenericCLSResult<TResult>(JsonObject json) where TResult : CLSObject
        {
            // This finds the non-public instance constructor that takes one JsonObject, which is
            // why every result type exposes an internal constructor of exactly that shape.
            return (TResult)typeof(TResult).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(JsonObject) }, null).Invoke(new object[] { json });
        }

        private async Task<JsonObject> ApiRequest(String url, JsonValue content)
        {
            // The client is created and disposed for each call, so no connection state is shared
            // between requests.
            using (var client = new HttpClient())
            {
                // An absolute url, such as BaseUrl plus a path, is used as it is, while a relative
                // one resolves against this base.
                client.BaseAddress = new Uri(BaseUrl);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                var httpRequest = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(content.ToString(), Encoding.UTF8, "application/json")
                };

                var httpResponse = await client.SendAsync(httpRequest);
                // A non-2xx status throws HttpRequestException before the body is read, so none of
                // the CLS exception types apply to it.
                httpResponse.EnsureSuccessStatusCode();

                // The reply must be a JSON object. A top-level array fails the cast with
                // InvalidCastException, and invalid JSON throws from Parse.
                var responseJson = (JsonObject)JsonObject.Parse(await httpResponse.Content.ReadAsStringAsync());

                // A failure counts only when a success key is present and false. If the key is
                // missing, the reply is returned as a success.
                if (responseJson.ContainsKey("success") && !responseJson["success"])
                {
                    // ParseErrorException throws the mapped exception itself, so this throw
                    // statement only passes on what that call raises.
                    if (responseJson.ContainsKey("error"))
                        throw ParseErrorException(responseJson["error"]);

                    throw new CLSApiException("API request failed.");
                }

                return responseJson;
            }
        }

        private static void ValidateReference(String apiReference, String referenceName)
        {
            if (String.IsNullOrWhiteSpace(apiReference))
                throw new ArgumentOutOfRangeException(referenceName, apiReference, "ApiReference must be non null or whitespace.");

            // Guid.TryParse accepts several layouts, for example with or without hyphens or
            // braces. Any of these passes, and the string is sent unchanged.
            if (!Guid.TryParse(apiReference, out _))
                throw new ArgumentOutOfRangeException(referenceName, apiReference, "ApiReference is not valid.");
        }

        private static CLSApiException ParseErrorException(String error)
        {
            // These comparisons ignore case, so "Invalid API-Key" maps to
            // CLSInvalidApiKeyException. Any other text becomes a plain CLSApiException carrying
            // the server's message.
            if (error.Equals("invalid api-key", StringComparison.InvariantCultureIgnoreCase))
                throw new CLSInvalidApiKeyException();

            if (error.Equals("invalid api-reference", StringComparison.InvariantCultureIgnoreCase))
                throw new CLSInvalidReferenceException();

            if (error.Equals("internal error", StringComparison.InvariantCultureIgnoreCase))
                throw new CLSInternalErrorException();

            throw new CLSApiException(error);
        }
    }
}
