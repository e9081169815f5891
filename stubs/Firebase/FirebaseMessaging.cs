// Stand-in for the push message service's client (Firebase Cloud Messaging). Subscribing to
// TokenReceived hands the handler this device's registration token; Deliver plays the push
// server's part and raises MessageReceived.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public static class FirebaseMessaging
    {
        private static readonly string token = Guid.NewGuid().ToString("N");

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { value(null, new TokenReceivedEventArgs { Token = token }); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Deliver(string message)
        {
            if (MessageReceived != null) MessageReceived(null, new MessageReceivedEventArgs { Message = message });
        }
    }
}
