/*
 * Sends text to the Bing Spell Check API and rebuilds the text with the corrections applied.
 * CheckAndUpdate stores the input in _spellCheckString, builds the query, and lets
 * MakeRequestAsync perform the GET. The JSON body is deserialized into SpellCheckResult. On
 * success, PrintSpellCheckResults splices the first suggestion for each flagged token into the
 * stored text. On failure, PrintErrors raises the first listed error as an exception. Any
 * exception is retried once, and a second one is reported and the input returned unchanged.
 */
using Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebApiLib.BingSpell
{
    public class SpellCheckResult
    {
        [JsonProperty(PropertyName = "flaggedTokens")]
        public List<FlaggedToken> FlaggedTokenList { get; set; }

        [JsonProperty(PropertyName = "errors")]
        public List<SpellError> SpellErrorList { get; set; }

        /// <summary>
        /// True whenever the response JSON carried an errors array, whatever the HTTP status.
        /// </summary>
        public bool HasError => SpellErrorList != null;
    }

    public class FlaggedToken
    {
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "offset")]
        public int Offset { get; set; }

        [JsonProperty(PropertyName = "suggestions")]
        public List<SpellSuggestion> Suggestions { get; set; } //not inited
    }

    public class SpellSuggestion
    {
        [JsonProperty(PropertyName = "suggestion")]
        public string Suggestion { get; set; }

        [JsonProperty(PropertyName = "score")]
        public float Score { get; set; }
    }

    //If response code is not 200 or response body JSON is empty
    public class SpellError
    {
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "subCode")]
        public string SubCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "moreDetails")]
        public string MoreDetails { get; set; }
    }

    public class SpellService
    {
        #region private properties

        private string _subscriptionKey = "YOUR_SUBSCRIPTION_KEY";
        private string _baseUri = "https://api.bing.microsoft.com/v7.0/spellcheck";
        string _clientIdHeader;

        private const string TEXT_PARAMETER = "?text=";
        private const string MKT_PARAMETER = "&mkt=";
        private const string MODE_PARAMETER = "&mode=";

        /// <summary>
        /// Base text that PrintSpellCheckResults edits, so overlapping checks on one instance share
        /// it.
        /// </summary>
        private string _spellCheckString = "";

        #endregion

        #region public methods

        public async Task<string> CheckAndUpdate(string spellCheckString)
        {
            // Lets the catch rerun the whole request once. The second exception falls through to
            // the crash report.
            bool retry = false;
            while (true)
            {
                try
                {
                    _spellCheckString = spellCheckString;

                    // Percent-encodes the text so spaces and symbols survive in the query, e.g.
                    // "teh cat" becomes text=teh%20cat.
                    var queryString = TEXT_PARAMETER + Uri.EscapeDataString(spellCheckString);
                    queryString += MODE_PARAMETER + "proof";
                    queryString += MKT_PARAMETER + "en-us";

                    var httpResponse = await MakeRequestAsync(queryString);
                    // GetValues throws when the header is absent, which sends control into the
                    // retry path.
                    _clientIdHeader = httpResponse.Headers.GetValues("X-MSEdge-ClientID").FirstOrDefault();
                    var jsonResponse = await httpResponse.Content.ReadAsStringAsync();

                    var result = JsonConvert.DeserializeObject<SpellCheckResult>(jsonResponse);

                    if (httpResponse.IsSuccessStatusCode)
                    {
                        return PrintSpellCheckResults(result.FlaggedTokenList);
                    }

                    // PrintErrors throws for any listed error, so this null is reached only when a
                    // failed response has an empty errors list.
                    PrintErrors(httpResponse.Headers, result.SpellErrorList);
                    return null;
                }
                catch (Exception e)
                {
                    if (!retry)
                    {
                        retry = true;
                        continue;
                    }

                    // Returns the caller's own text so the caller keeps the original wording.
                    StaticHolder.ReportCrash("SpellService", e);
                    return spellCheckString;
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Uses a new client per call. The response is returned whatever its status, leaving the
        /// status check to CheckAndUpdate.
        /// </summary>
        private async Task<HttpResponseMessage> MakeRequestAsync(string queryString)
        {
            var client = new System.Net.Http.HttpClient();

            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);

            var httpResponse = await client.GetAsync(_baseUri + queryString);

            return httpResponse;
        }

        /// <summary>
        /// Edits tokens in list order, so they must come in ascending Offset order, and each needs
        /// at least one suggestion. offset holds the running shift between original offsets and
        /// positions in result. Example: in "helo world", "helo" at 0 becomes "hello" and offset
        /// becomes 1, so a later token at original offset 5 is edited at 6.
        /// </summary>
        private string PrintSpellCheckResults(List<FlaggedToken> tokens)
        {
            string result = _spellCheckString;
            int offset = 0;
            int length = 0;
            bool wrong = false;
            foreach (var token in tokens)
            {
                length = token.Token.Length;

                // An empty first suggestion deletes the token plus the character before it. In "a
                // bb c", removing "bb" at 2 starts at 1, takes 3 characters, and leaves "a c".
                if (token.Suggestions[0].Suggestion == string.Empty)
                {
                    wrong = true;
                    offset--;
                    length++;
                }

                result = result.Remove(token.Offset + offset, length);

                if (!wrong)
                {
                    result = result.Insert(token.Offset + offset, token.Suggestions[0].Suggestion);
                }
                else
                {
                    wrong = false;
                    offset++;
                }

                // For a deletion the net shift is minus the token length minus one. In the "a bb
                // c" case offset goes -1, then 0, then 0 - 3 = -3, so "c" at original offset 5 is
                // found at 2.
                offset += token.Suggestions[0].Suggestion.Length - length;
            }

            return result;
        }

        /// <summary>
        /// PrintError throws, so the first listed error ends this method. The trace-ID line is
        /// reached only for an empty list.
        /// </summary>
        private void PrintErrors(System.Net.Http.Headers.HttpResponseHeaders headers, List<SpellError> response)
        {
            if (response.Count == 1)
            {
                PrintError(response[0]);
                return;
            }

            foreach (var error in response)
            {
                PrintError(error);
            }

            if (headers.TryGetValues("BingAPIs-TraceId", out var xTraceIdHeader))
            {
                System.Console.WriteLine("\nTrace ID: " + xTraceIdHeader.FirstOrDefault());
            }
        }

        private void PrintError(SpellError error)
        {
            // The exception text is what CheckAndUpdate's catch sees before retrying.
            throw new Exception("Code:" + error.Code + "; Message:" + error.Message + "; Details: " + error.MoreDetails);
        }

        #endregion
    }
}
