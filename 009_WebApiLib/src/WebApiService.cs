/*
 * Wraps the portal's HTTP API with token login and simple retries. The first PostObject or
 * GetObject call on an instance posts the stored credentials to the Token endpoint and keeps the
 * bearer token. Every client made by CreateClient after that carries the token. All requests go
 * through RequestWithRetry, which repeats a non-success response up to three more times.
 * PostObject returns the body whatever the final status, while GetObject throws when the last
 * attempt failed.
 */
using Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using WebApiLib.Response;

namespace WebApiLib
{
    public class WebApiService
    {
        #region private static properties

        /// <summary>
        /// Recomputed on each read, so the value PreferenceClass.WithServerUrl gives at call time
        /// is used. Token lives under BaseUrl and data resources under BaseApiUrl.
        /// </summary>
        private static string BaseUrl
        {
            get
            {
                return PreferenceClass.WithServerUrl("https://www.portal.example/Portal/");
            }
        }
        private static string BaseApiUrl { get { return BaseUrl + "api/"; } }

        #endregion

        #region Private properties

        /// <summary>
        /// Set only by a successful LoginAsync, and no method of this class clears it, so login
        /// runs once per instance after it succeeds.
        /// </summary>
        private string BearerToken { get; set; }

        #endregion

        #region Constructor

        public WebApiService(string userId, string password)
        {
            UserId = userId;
            Password = password;
        }

        #endregion

        #region public property

        public bool UserLogedIn { get { return !string.IsNullOrEmpty(BearerToken); } }
        public string UserId { get; }
        public string Password { get; }

        #endregion

        #region private method (Authorization)

        /// <summary>
        /// Posts an OAuth 2 password-grant form and reads the JSON answer. An error field gives
        /// (false, error_description or "Error"). An access_token is stored and gives (true,
        /// empty). A non-JSON body gives the parse message, and neither field gives (false, "error
        /// 2").
        /// </summary>
        private async Task<(bool, string)> LoginAsync(string username, string password) //Returns(Sucess, Error)
        {
            string resource = "Token";
            Dictionary<string, string> formContent = new Dictionary<string, string>();
            formContent.Add("Username", username);
            formContent.Add("password", password);
            formContent.Add("grant_type", "password");
            // The form post is retried like other requests, and its body is parsed whatever the
            // final status.
            string tokenAnswer = await PostForm(resource, formContent);

            try
            {
                JObject jsonAnswer = JObject.Parse(tokenAnswer);
                if (jsonAnswer.ContainsKey("error"))
                {
                    string errorValue = "Error";
                    if (jsonAnswer.ContainsKey("error_description"))
                    {
                        errorValue = (string)jsonAnswer.GetValue("error_description");
                    }
                    return (false, errorValue);
                }

                if (jsonAnswer.TryGetValue("access_token", out JToken token))
                {
                    BearerToken = token.Value<string>();
                    return (true, string.Empty);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return (false, e.Message);
            }

            return (false, "error 2");
        }
        /// <summary>
        /// Returns string response service
        /// </summary>
        private async Task<string> PostForm(string resource, Dictionary<string, string> formContent)
        {
            var answr = await PostWithRetryFORM(BaseUrl + resource, formContent);
            return await answr.Content.ReadAsStringAsync();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns string response service
        /// </summary>
        public async Task<string> PostObject(string resource, object obj)
        {
            #region User authorize
            // Login happens lazily on first use. An empty UserId is rejected before any request is
            // made.
            if (!UserLogedIn)
            {
                if (string.IsNullOrEmpty(UserId))
                {
                    throw new Exception("User ID can not be empty.");
                }

                (bool, string) IsLogged = await LoginAsync(UserId, Password);
                bool IsUserLogedIn = IsLogged.Item1; ;
                string ErrorMessage = IsLogged.Item2;

                if (!IsUserLogedIn)
                    throw new Exception(ErrorMessage);
            }
            #endregion

            string stringMessage = JsonConvert.SerializeObject(obj);

            // The body is returned even when every attempt ended in an error status, so callers
            // must inspect the content.
            var answr = await PostWithRetryJson(BaseApiUrl + resource, stringMessage);
            return await answr.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns string response service
        /// </summary>
        public async Task<string> GetObject(string resource)
        {
            #region User authorize
            if (!UserLogedIn)
            {
                (bool, string) IsLogged = await LoginAsync(UserId, Password);
                bool IsUserLogedIn = IsLogged.Item1; ;
                string ErrorMessage = IsLogged.Item2;

                if (!IsUserLogedIn)
                    throw new Exception(ErrorMessage);
            }
            #endregion

            // An exception is thrown when every attempt failed, so callers do not receive
            // error text instead of the JSON they expect.
            var answr = await GetWithRetry(BaseApiUrl + resource);
            answr.EnsureSuccessStatusCode();
            return await answr.Content.ReadAsStringAsync();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Each helper makes its own client and awaits the retried request inside the using block.
        /// The client is disposed only after the response arrives, and the default buffered read
        /// leaves the content readable after that.
        /// </summary>
        public async Task<HttpResponseMessage> PostWithRetryFORM(string url, Dictionary<string, string> formContent)
        {
            using (HttpClient client = CreateClient())
            {
                return await RequestWithRetry(async () =>
                {
                    return await client.PostAsync(url, new FormUrlEncodedContent(formContent));
                });
            }
        }

        public async Task<HttpResponseMessage> PostWithRetryJson(string url, string contentString)
        {
            using (HttpClient client = CreateClient())
            {
                return await RequestWithRetry(async () =>
                {
                    return await client.PostAsync(url, new StringContent(contentString, Encoding.UTF8, "application/json"));
                });
            }
        }

        public async Task<HttpResponseMessage> GetWithRetry(string url)
        {
            using (HttpClient client = CreateClient())
            {
                return await RequestWithRetry(async () =>
                {
                    return await client.GetAsync(url);
                });
            }
        }

        /// <summary>
        /// Makes up to four requests: one right away, then one after each 500 ms wait while the
        /// status is not a success. Trace: attempts 1 to 3 fail, the fourth response leaves attept
        /// at 4 and is returned whatever its status. Exceptions thrown by the request are not
        /// caught, so they end the retries at once.
        /// </summary>
        private async Task<HttpResponseMessage> RequestWithRetry(Func<Task<HttpResponseMessage>> request)
        {
            HttpResponseMessage result = null;
            bool retry = false;
            int MAX_RETRY = 3;
            int attept = 0;
            do
            {
                if (attept > 0)
                {
                    await Task.Delay(500);
                }

                result = await request();
                retry = !result.IsSuccessStatusCode;
                attept++;
            } while (retry && attept <= MAX_RETRY);

            return result;
        }

        /// <summary>
        /// Reads the token when the client is made. A client created before login, such as the
        /// login post itself, has no Authorization header.
        /// </summary>
        private HttpClient CreateClient()
        {
            HttpClient client = new HttpClient();
            if (!string.IsNullOrEmpty(BearerToken))
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + this.BearerToken);
            }
            return client;
        }

        #endregion
    }
}
