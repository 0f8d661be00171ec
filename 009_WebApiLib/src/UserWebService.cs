/*
 * Asks the portal whether the configured user is a child account and turns the answer into a
 * UserIdentityResult. IdentifyUser calls WebApiService.GetObject, which logs in on first use and
 * throws on a failed final status. It then copies the parent name and messaging suffix and picks
 * the account type from the child flag. Any failure yields a ChildUser result with no parent name
 * or suffix.
 */
using Interface;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using WebApiLib.Response;

namespace WebApiLib
{
    public class UserWebService
    {
        #region private fields

        private const string IsChildUserResource = "ProfitTriggerAPI/IsCurrentUserChild?userName=";

        #endregion

        #region Constructor

        /// <summary>
        /// WebApiService keeps the credentials given here. Changing UserID later alters the queried
        /// name but not the login account.
        /// </summary>
        public UserWebService(string userId, string password)
        {
            WebService = new WebApiService(userId, password);
            UserID = userId;
            Password = password;
        }

        #endregion

        #region public properties

        public string UserID { get; set; }
        public string Password { get; set; }

        #endregion

        #region private properties

        private WebApiService WebService { get; set; }

        #endregion

        #region public methods

        public async Task<UserIdentityResult> IdentifyUser()
        {
            try
            {
                string resource = IsChildUserResource + UserID;
                string jsonAnswer = await WebService.GetObject(resource);
                // A response whose body has no IsChildUser field deserializes with false, giving
                // ParentUser.
                IsChildUserResponse response = JsonConvert.DeserializeObject<IsChildUserResponse>(jsonAnswer);

                UserIdentityResult identResult = new UserIdentityResult();
                identResult.ParentUserName = response.ParentUsername;
                identResult.MessagingChannelSufix = response.MessagingChannelSufix;

                if (response.IsChildUser)
                {
                    identResult.AccountType = UserIdentity.ChildUser;
                }
                else
                {
                    identResult.AccountType = UserIdentity.ParentUser;
                }

                return identResult;
            }
            catch (Exception ex)
            {
                // Failures whose message mentions an inactive account skip the crash report but
                // still get the fallback result.
                if (!ex.Message.Contains("Account is inactive"))
                    StaticHolder.ReportCrash("IsChildUser fail " + ex.Message, ex);
                // On any error the caller is treated as a child account, with no parent name or
                // messaging suffix.
                return new UserIdentityResult { AccountType = UserIdentity.ChildUser };
            }
        }

        #endregion
    }

    public class UserIdentityResult
    {
        #region public properties

        public string ParentUserName { get; set; }
        public string MessagingChannelSufix { get; set; }
        /// <summary>
        /// Stays UserIdentity.None until IdentifyUser assigns it.
        /// </summary>
        public UserIdentity AccountType { get; set; }

        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public IsChildErrorType ErrorType { get; set; }

        #endregion
    }

    public enum IsChildErrorType
    {
        IncorrectUser,
        ExceptionError,
    }
}
