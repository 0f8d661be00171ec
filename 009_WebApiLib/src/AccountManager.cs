/*
 * Checks the stored user ID and password against the user web service, then either shows an alert
 * or passes the result to the sync manager. A single instance is shared through Instance.
 */
using System;
using System.Threading.Tasks;
using Android.Util;
using Interface;
using Newtonsoft.Json;
using Plugin.Connectivity;
using WebApiLib.SignalR;
using WebApiLib.SignalRClient;

namespace WebApiLib
{
    public class AccountManager
    {
        private static AccountManager _instance;

        /// <summary>
        /// Created on first access and reused by later calls.
        /// </summary>
        public static AccountManager Instance => _instance ?? (_instance = new AccountManager());

        public async Task IdentifyUser()
        {
            // If either value is null or empty, nothing happens: no request is sent and no alert
            // is shown.
            if (!string.IsNullOrEmpty(PreferenceClass.UserID) && !string.IsNullOrEmpty(PreferenceClass.Password))
            {
                UserWebService wsService = new UserWebService(PreferenceClass.UserID, PreferenceClass.Password);

                UserIdentityResult result = await wsService
                    .IdentifyUser();

                if (result.HasError)
                {
                    // Exception errors offer a Reload action. Any other error type offers Close.
                    if (result.ErrorType == IsChildErrorType.ExceptionError)
                        MessageCenter.SendAlert(result.ErrorMessage, PredefinedAction.Reload);
                    else
                        MessageCenter.SendAlert(result.ErrorMessage, PredefinedAction.Close);
                }
                else
                {
                    // Started without awaiting, so IdentifyUser can finish before
                    // HandleAccountType does.
                    ProfitTriggerSyncManager.Instance.HandleAccountType(result)
                        .DoNotAwait();
                }
            }
        }
    }
}
