/*
 * Builds the contact page: the send button requires a name and a description, then composes an
 * email to the configured contact address through the messaging plugin. If either field is empty,
 * an alert is shown instead.
 */
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
        {
            InitializeComponent();
            send.Clicked += async (sender, e) =>
            {
                if (ValidateFiels())
                {
                    var emailMessenger = CrossMessaging.Current.EmailMessenger;
                    // On a device that cannot send email, the click ends here without any message
                    // to the user.
                    if (emailMessenger.CanSendEmail)
                    {
                        var message = new EmailMessageBuilder()
                            .To(Constants.ContactUsEmail)
                            .Subject(title.Text)
                            .Body("From " + name.Text + System.Environment.NewLine + description.Text)
                            .Build();

                        emailMessenger.SendEmail(message);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "All fields are required", "Cancel");
                }
            };
        }

        private bool ValidateFiels()
        {
            if (string.IsNullOrEmpty(name.Text)) return false;
            if (string.IsNullOrEmpty(description.Text)) return false;
            return true;
        }
    }
}
