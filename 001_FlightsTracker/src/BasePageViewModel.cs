/*
 * Base for page view models: an IsBusy flag raising change notices, and empty appearing and
 * disappearing hooks. Back-button handling returns false unless a subclass overrides it.
 */
namespace FlightsTracker
{
    public class BasePageViewModel : BaseViewModel, IViewActionsHandler
    {
        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        public virtual void OnAppearing()
        {
        }

        public virtual bool OnBackButtonPressed()
        {
            return false;
        }

        public virtual void OnDisappearing()
        {
        }
    }
}
