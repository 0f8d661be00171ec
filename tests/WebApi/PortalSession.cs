using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Interface;
using Interface.Models;

namespace Tests.WebApi
{
    /// <summary>
    /// The phone signed in as a catalogue account, with the server setting pointing 009's portal, hub
    /// and messaging addresses at the in-process servers, and a fresh default profit trigger set.
    /// </summary>
    internal static class PortalSession
    {
        public const string Parent = "seller@example.com";
        public const string ParentPassword = "secret1";
        public const string Child = "helper@example.com";
        public const string ChildPassword = "secret2";

        public static void SignIn(ServerFixture servers, string user, string password)
        {
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.UserID = user;
            PreferenceClass.Password = password;
            PreferenceClass.SelectedTriggerSet = 0;
            ProfitTriggerSetManager.Instance.SetList = new List<ProfitTriggerSetModel> { new ProfitTriggerSetModel { IsDefault = true } };
        }

        /// <summary>Waits up to ten seconds for work the code does in the background to show.</summary>
        public static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
                await Task.Delay(50);
        }

        /// <summary>The first raise of an event that passes the check, within ten seconds.</summary>
        public static async Task<T> Wait<T>(Action<EventHandler<T>> subscribe, Action<EventHandler<T>> unsubscribe, Func<T, bool> check, Func<Task> act)
        {
            var raised = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<T> handler = (s, e) =>
            {
                if (check(e))
                    raised.TrySetResult(e);
            };
            subscribe(handler);
            try
            {
                await act();
                var done = await Task.WhenAny(raised.Task, Task.Delay(TimeSpan.FromSeconds(10)));
                if (done != raised.Task)
                    throw new TimeoutException("The event was not raised.");
                return await raised.Task;
            }
            finally
            {
                unsubscribe(handler);
            }
        }
    }
}
