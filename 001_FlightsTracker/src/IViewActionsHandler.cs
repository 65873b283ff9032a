/*
 * Three view lifecycle hooks; only the back-button handler returns a value, a bool, to its caller.
 */
namespace FlightsTracker
{
    public interface IViewActionsHandler
    {
        bool OnBackButtonPressed();

        void OnAppearing();

        void OnDisappearing();
    }
}
