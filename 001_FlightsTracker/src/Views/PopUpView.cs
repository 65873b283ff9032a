/*
 * Builds the 288 by 253 track-card pop-up: a TrackCard bound to the view model's flight status and
 * track command. Closing is routed to the view model's back command.
 */
using System.Threading.Tasks;
using NControl.Controls;
using Prism.Mvvm;
using Xamarin.Forms;
using FlightsTracker.Controls;
using FlightsTracker.ViewModels;

namespace FlightsTracker.Views
{
    public class PopUpView : CardPage
    {
        public PopUpView()
        {
            // Autowiring sets the PopUpViewModel as the binding context that the two bindings
            // below read.
            ViewModelLocator.SetAutowireViewModel(this, true);

            RequestedHeight = 253;
            RequestedWidth = 288;

            HasShaddow = false;

            var cardContent = new TrackCard();
            // Bound by nameof paths, so a rename of either view model property carries over to the
            // binding.
            cardContent.SetBinding(TrackCard.FlightStatusProperty, nameof(PopUpViewModel.FlightStatusesResponseItem));
            cardContent.SetBinding(TrackCard.TrackFlightCommandProperty, nameof(PopUpViewModel.TrackFlightCommand));
            Content = cardContent;

        }

        /// <summary>
        /// Closing runs BackCommand without awaiting it and without calling the base close.
        /// </summary>
        public async override Task CloseAsync()
        {
            if (BindingContext is PopUpViewModel bindingContext)
            {
                bindingContext.BackCommand?.Execute(null);
            }
        }

    }
}
