/*
 * Empty view model for the root page that adds nothing to BasePageViewModel.
 */
namespace FlightsTracker.ViewModels
{
    public class RootViewModel : BasePageViewModel
    {
        public RootViewModel()
        {

        }
    }
}
