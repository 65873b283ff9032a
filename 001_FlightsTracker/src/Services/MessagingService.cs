/*
 * Composes an email to Constants.ContactUsEmail with the title as subject and a body made of
 * Strings.From, the name, a newline and the description, then hands it to the platform messenger.
 * It returns false, without sending anything, when the device cannot send email.
 */
using FlightsTracker.Resources.Strings;
using Plugin.Messaging;

namespace FlightsTracker.Services
{
    public class MessagingService : IMessagingService
    {
        public bool SendEmail(string title, string name, string description)
        {
            var emailMessenger = CrossMessaging.Current.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                var email = new EmailMessageBuilder().To(Constants.ContactUsEmail).Subject(title)
                    .Body(Strings.From + name + System.Environment.NewLine + description)
                    .Build();
                emailMessenger.SendEmail(email);
                return true;
            }
            return false;
        }
    }
}
