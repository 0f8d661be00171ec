/*
 * Broadcasts alerts through a static event: SendAlert packs the text and follow-up action into
 * MessageAppearEventArgs for every current subscriber.
 */
namespace Interface {
    using System;

    public class MessageCenter {
        public static event EventHandler<MessageAppearEventArgs> AlertAppear;

        public static void SendAlert(string message, PredefinedAction customAction = PredefinedAction.None) {
            // With no subscribers this does nothing; the sender is null because the event is
            // static.
            AlertAppear?.Invoke(null, new MessageAppearEventArgs { EndAction = customAction, Message = message });
        }
    }

    public class MessageAppearEventArgs : EventArgs {
        public PredefinedAction EndAction { get; set; }

        public string Message { get; set; }
    }
}
