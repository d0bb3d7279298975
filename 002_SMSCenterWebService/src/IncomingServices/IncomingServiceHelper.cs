/*
 * Builds the automatic reply sent back to someone who has opted out, and supplies the HTTP Basic
 * credentials used when incoming messages are forwarded over REST. SendOptOutReplyMessage only
 * goes ahead when the app settings contain the OptOutAutoReplyText key. It then loads the user,
 * takes the reply text from the user's permission settings or else from that app setting, and
 * picks a sender name through GetOriginator. Finally it saves a low-priority, automated message
 * addressed back to the sender through the gateway. For one hard-coded user id the
 * SetShellMessageContent extension may swap in another text first, and every failure is logged
 * rather than thrown.
 */
using static SMSCenter.MainSystem;
using SMSCenter.Users;
using SMSCenter.Users.PermissionDb;
using SMSCenter.Gateway.Messages;
using System;
using System.Linq;
using System.Configuration;

namespace SMSCenterWebService.IncomingServices
{
    /// <summary>
    /// Stateless: every call reads app settings and the shared Context afresh, so no order of calls
    /// is required.
    /// </summary>
    public static class IncomingServiceHelper
    {
        /// <summary>The HTTP Basic credentials of the REST forward to a user's receiver (Web.config).</summary>
        public static RestSharp.Authenticators.HttpBasicAuthenticator RestReceiverAuthenticator()
        {
            // Both keys are read each time an authenticator is built; a missing key yields null
            // for that half of the credentials, which is passed on as is.
            return new RestSharp.Authenticators.HttpBasicAuthenticator(ConfigurationManager.AppSettings["IncomingRestReceiverUserName"], ConfigurationManager.AppSettings["IncomingRestReceiverPassword"]);
        }

        /// <summary>
        /// Never throws to the caller, and sends nothing when the setting key is absent or when the
        /// chosen originator or text turns out empty.
        /// </summary>
        public static void SendOptOutReplyMessage(int userId, string senderAddress)
        {
            try
            {
                Context.LogWebServiceInfoFormat("SendOptOutReplyMessage Line 1: UserId: {0} - Sender:{1}", userId, senderAddress);
                // Only the key's presence is tested, not its value: a present but empty key still
                // enters this branch, and then only the user's own text can produce a non-empty
                // reply.
                if (ConfigurationManager.AppSettings.AllKeys.Any(t => t == "OptOutAutoReplyText"))
                {
                    User user = Context.Users.GetUser(userId);
                    UserSettings userSettings = user.Settings;
                    UserPermissionSettings userPermissionSettings = user.SettingsPermissionDb;
                    Context.LogWebServiceInfoFormat("SendOptOutReplyMessage OptOutText: {0}", ConfigurationManager.AppSettings["OptOutAutoReplyText"]);
                    // The user's own text wins when it has any characters; null or empty falls
                    // back to the app-wide text, so the app-wide value acts as the default for
                    // every user.
                    string optOutText = !string.IsNullOrEmpty(userPermissionSettings.OptOutAutoReplyText)
                        ? userPermissionSettings.OptOutAutoReplyText
                        : ConfigurationManager.AppSettings["OptOutAutoReplyText"];
                    Context.LogWebServiceInfoFormat("SendOptOutReplyMessage OptOutText: {0}", optOutText);

                    string originator = GetOriginator(userId, senderAddress, user, userPermissionSettings);
                    // An empty originator or empty text skips sending without any error;
                    // GetOriginator has already logged the empty-originator case.
                    if (!string.IsNullOrEmpty(originator) && !string.IsNullOrEmpty(optOutText))
                    {
                        Message message = new Message(user.UserId, "sms");
                        message.IsAutomated = true;
                        message.MessageCategory = SMSCenter.Gateway.Messages.MessageCategory.OptOut;
                        message.Priority = MessagePriority.Low;
                        message.FromName = originator;
                        // The reply is valid for one hour from the server's local clock.
                        message.ExpireDate = DateTime.Now.AddHours(1);
                        message.Text = optOutText;
                        message.Header["CheckFromName"] = "false";
                        Context.LogWebServiceInfoFormat("SendOptOutReplyMessage UserId: {0}", message.UserId);
                        // Applies to this single user id only, and must come after Text is set
                        // above, otherwise that assignment would overwrite the replacement text.
                        if (message.UserId.Equals(955995996))
                        {
                            message.SetShellMessageContent(senderAddress);
                        }
                        message.AddRecipient(senderAddress);
                        Context.LogWebServiceInfoFormat("SendOptOutReplyMessage Message: {0}", message.Text);
                        // The returned id is only used for the log line below.
                        int messageId = Context.Gateway.Messages.SaveMessage(message);

                        Context.LogWebServiceInfoFormat("SendOptOutReplyMessage Reciept: {1} MessageId: {0}", messageId, senderAddress);

                    }
                }else{
                    Context.LogWebServiceInfo("SendOptOutReplyMessage Info: OptOutAutoReplyText not found");
                }
            }
            catch (Exception ex)
            {
               
                // Any exception, for example while loading the user or saving the message, ends
                // the attempt here with a log entry only.
                Context.LogWebServiceError("SendOptOutReplyMessage Error:", ex);
            }
        }

        /// <summary>
        /// Looks the sender up in the user's address lists by mobile number; when no entry is found
        /// it marks the message with a UtilName and replaces its text with the
        /// ShellOptInFailedAutoReplyText setting, otherwise the message is left unchanged.
        /// </summary>
        private static void SetShellMessageContent(this Message message ,String phoneNo)
        {
            var listRecipient = Context.AddressListManager.AddressListRecipient_ReadByMobileNumber(message.UserId, phoneNo);
            // A returned record whose ListRecipientId is 0 counts as absent, just like null.
            bool isExistsInList = listRecipient != null && listRecipient.ListRecipientId != 0;
            Context.LogWebServiceInfoFormat("SendOptOutReplyMessage IsExists in List: {0}", isExistsInList);
            if (!isExistsInList)
            {
                message.UtilName = "OptOutAutoReplyFailedText";
                // If that key is missing the text becomes null.
                message.Text = ConfigurationManager.AppSettings["ShellOptInFailedAutoReplyText"];
            }
        }

        /// <summary>
        /// Picks the sender name in priority order: the permission-db Orginator, then the first
        /// entry in the user's originator list; if both are empty the empty value is returned and
        /// logged, and the caller then sends nothing.
        /// </summary>
        private static string GetOriginator(int userId,string senderAddress,User user ,UserPermissionSettings userPermissionSettings)
        {
            string originator = userPermissionSettings.Orginator;
            if (string.IsNullOrEmpty(originator))
            {
                // FirstOrDefault gives null when the user has no originators.
                originator = user.Originators.Originators.FirstOrDefault();
            }
            if (string.IsNullOrEmpty(originator))
            {
                Context.LogWebServiceInfoFormat("Orginator is empty userId:{0} senderAddress: {1}", userId, senderAddress);
            }
            Context.LogWebServiceInfoFormat("Orginator :{0}", originator);

            return originator;

        }

    }
}
