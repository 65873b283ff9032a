/*
 * Sets up a search page with three tabs and two result lists. The tab click handlers write a page
 * index (0, 1 or 2) into the bound SearchViewModel. The constructor gives each list a data
 * template that builds a FlightInfoCell for every row.
 */
using System.Runtime.CompilerServices;
using Prism.Navigation;
using Plugin.Messaging;
using Acr.UserDialogs;
using NControl.Controls;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace FlightsTracker
{
    public partial class SearchView : BaseContentPage
    {
        public SearchView()
        {
            InitializeComponent();
            // InitializeComponent must run first, because it assigns the named list fields that
            // these lines set templates on.
            routeResultsList.ItemTemplate = (DataTemplate)LoadDataTemplate();
            airportResultsList.ItemTemplate = (DataTemplate)LoadSecondDataTemplate();
        }

        /// <summary>
        /// Each tab handler casts BindingContext to SearchViewModel, which throws
        /// InvalidCastException if the page is bound to any other type.
        /// </summary>
        private void OnNumberTabClicked(object sender, System.EventArgs e) => ((SearchViewModel)BindingContext).ActivePageIndex = 0;

        private void OnRouteTabClicked(object sender, System.EventArgs e) => ((SearchViewModel)BindingContext).ActivePageIndex = 1;

        private void OnAirportTabClicked(object sender, System.EventArgs e) => ((SearchViewModel)BindingContext).ActivePageIndex = 2;

		protected object LoadDataTemplate()
		{
			// The factory runs once per row, and each cell gets its own NameScope so that named
			// elements in one cell do not collide with those in another.
			var rootTemplate = new global::Xamarin.Forms.DataTemplate(() => {
				var dt_nameScopeOwner = new global::FlightsTracker.Cells.FlightInfoCell();
				var nameScope = new global::Xamarin.Forms.Internals.NameScope();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(dt_nameScopeOwner, nameScope);
				return dt_nameScopeOwner;
			});
			return rootTemplate;
		}

		protected object LoadSecondDataTemplate()
		{
			// Builds the same cell as LoadDataTemplate, so airport results render with the
			// FlightInfoCell layout.
			var rootTemplate = new global::Xamarin.Forms.DataTemplate(() => {
				var dt_nameScopeOwner = new global::FlightsTracker.Cells.FlightInfoCell();
				var nameScope = new global::Xamarin.Forms.Internals.NameScope();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(dt_nameScopeOwner, nameScope);
				return dt_nameScopeOwner;
			});
			return rootTemplate;
		}
    }
}
