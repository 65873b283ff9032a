/*
 * Backs a contact form page with three text fields, a back command that goes back through
 * navigation, and a send command that checks all three fields before handing them to the messaging
 * service. Analytics events record each page visit and each send that the messaging service
 * reports as done. Empty fields and a false result from SendEmail each end in an alert.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FlightsTracker.Resources.Strings;
using FlightsTracker.Services;
using Prism.Navigation;

namespace FlightsTracker
{
    public class ContactUsViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IMessagingService _messagingService;
        private readonly IAnalyticsService _analyticsService;

        public ContactUsViewModel(INavigationService navigationService,
            IMessagingService messagingService,
            IAnalyticsService analyticsService)
        {
            _navigationService = navigationService;
            _messagingService = messagingService;
            _analyticsService = analyticsService;
        }

        private string _TitleEntryText;

        public string TitleEntryText
        {
            get { return _TitleEntryText; }
            set { SetProperty(ref _TitleEntryText, value); }
        }

        private string _NameEntryText;

        public string NameEntryText
        {
            get { return _NameEntryText; }
            set { SetProperty(ref _NameEntryText, value); }
        }

        private string _EditorText;

        public string EditorText
        {
            get { return _EditorText; }
            set { SetProperty(ref _EditorText, value); }
        }

        public ICommand BackCommand
        {
            // Each read of this property builds a new command object, so every binding holds
            // whichever instance it read.
            get { return SingleExecutionCommand.FromFunc(() => OnBackCommand(), 400); }
        }
        
        public ICommand SendCommand
        {
            get { return SingleExecutionCommand.FromFunc(() => OnSendCommand(), 400); }
        }

        
        /// <summary>
        /// Only forwards to the base, so property change notifications behave exactly as the base
        /// class defines.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        

        public override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackEvent("ContactUs_Page_Visit");
        }

        private async Task OnBackCommand()
        {
            await _navigationService.GoBackAsync();
        }

        private async Task OnSendCommand()
        {
            // IsNullOrEmpty rejects null and "", but a field holding only spaces passes this check
            // and is sent.
            if (string.IsNullOrEmpty(TitleEntryText) || string.IsNullOrEmpty(NameEntryText) || string.IsNullOrEmpty(EditorText))
            {
                await UserDialogs.Instance.AlertAsync(Strings.PleaseEnterAllFields, Strings.Sorry);
                
            } else if (_messagingService.SendEmail(TitleEntryText, NameEntryText, EditorText))
            {
                // Only a true result from SendEmail is tracked as a send, and the entered fields
                // are not cleared afterwards.
                _analyticsService.TrackEvent("ContactUs_Send");
            }
            else
            {
                // A false result shows this alert, and the entered text stays in place.
                await UserDialogs.Instance.AlertAsync(Strings.YourDeviceNotSupportedSendingEmail, Strings.Sorry);
            }
        }
    }
}
