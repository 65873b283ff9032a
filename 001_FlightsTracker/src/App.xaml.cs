/*
 * Bootstraps the app: sets up the Unity container behind Prism, registers shared services and
 * navigable views, shows the root page, and refreshes tracked flights when the app starts or
 * resumes. RegisterTypes must fill the container before the constructor resolves the root view
 * model. GetAppResourcesFromSettings then applies the stored color scheme and ad visibility on
 * start.
 */
using FlightsTracker.Services;
using FlightsTracker.ViewModels;

using Unity;

using Prism.Navigation;
using Prism.Unity;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FlightsTracker
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : PrismApplication
	{
		/// <summary>
		/// Static access to the container through the running App instance, for code that cannot
		/// take constructor injection.
		/// </summary>
		public static T Resolve<T>()
		{
			return ((App)Application.Current).Container.Resolve<T>();
		}

		/* 
		 * The Xamarin Forms XAML Previewer in Visual Studio uses System.Activator.CreateInstance.
		 * This imposes a limitation in which the App class must have a default constructor. 
		 * App(IPlatformInitializer initializer = null) cannot be handled by the Activator.
		 */
		public App() : base(null)
		{
			InitializeComponent();
			// The root page's view model comes from the container, so its services must already be
			// registered when this runs.
			MainPage = new NavigationPage(new RootView { BindingContext = Resolve<RootViewModel>() });
		}

		private void GetAppResourcesFromSettings()
		{
			IAppSettingsService appSettingsService = Resolve<IAppSettingsService>();
			IColorSchemeService colorSchemeService = Resolve<IColorSchemeService>();

			colorSchemeService.ChangeColorScheme(appSettingsService.Scheme);

			appSettingsService.IsFreeApp = true;
			// IsFreeApp has just been set to true, so the ternary reduces to the negation of
			// IsAdDisabled: with IsAdDisabled false, the XAML resource "IsAdVisible" becomes true.
			Current.Resources["IsAdVisible"] = appSettingsService.IsFreeApp ? !appSettingsService.IsAdDisabled : false;
		}

		protected override void OnInitialized()
		{
		}

		protected override void RegisterTypes()
		{
			// Each service is built once and registered as an instance, so every consumer shares
			// one object per interface. Order matters, because a concrete type that needs an
			// interface can only be built once that interface is registered.
			Container.RegisterInstance<INavigationService>(Container.Resolve<Prism.Unity.Navigation.UnityPageNavigationService>());
			Container.RegisterInstance<Acr.UserDialogs.IUserDialogs>(Acr.UserDialogs.UserDialogs.Instance);
			Container.RegisterInstance<IAppSettingsService>(Resolve<AppSettingsService>());
			Container.RegisterInstance<IColorSchemeService>(Resolve<ColorSchemeService>());
			Container.RegisterInstance<IJsonConverterService>(Resolve<JsonConverterService>());
			Container.RegisterInstance<IRestService>(Container.Resolve<RestService>());
			Container.RegisterInstance<ILocationService>(Container.Resolve<LocationService>());
			Container.RegisterInstance<IDistanceService>(Container.Resolve<DistanceService>());
			Container.RegisterInstance<ITrackService>(Container.Resolve<TrackService>());
			Container.RegisterInstance<IFlightsService>(Container.Resolve<FlightsService>());
			Container.RegisterInstance<IFlightsInfoService>(Container.Resolve<FlightsInfoService>());
			Container.RegisterInstance<IMessagingService>(Container.Resolve<MessagingService>());
			// IShareService is taken from Xamarin.Forms DependencyService rather than built by the
			// container.
			Container.RegisterInstance(DependencyService.Get<IShareService>());

			// The string keys are the names passed to the navigation service to open each view.
			Container.RegisterTypeForNavigation<RootView>("Root");
			Container.RegisterTypeForNavigation<MainView>("Main");
			Container.RegisterTypeForNavigation<FlightInfoView>("FlightInfo");
			Container.RegisterTypeForNavigation<Views.PopUpView>("PopUp");
			Container.RegisterTypeForNavigation<PreferencesView>("Preferences");
			Container.RegisterTypeForNavigation<Views.InAppPurchasePopUpView>("InAppPurchasePopUp");
			Container.RegisterTypeForNavigation<Views.SharingView>("Sharing");
			Container.RegisterTypeForNavigation<PushNotificationsView>("PushNotifications");
			Container.RegisterTypeForNavigation<ChangeColorSchemeView>("ChangeColorScheme");
			Container.RegisterTypeForNavigation<ContactUsView>("ContactUs");
			Container.RegisterTypeForNavigation<AboutUsView>("AboutUs");
			Container.RegisterTypeForNavigation<HelpView>("Help");
		}

		protected override void OnStart()
		{
			// Refreshes tracked flights before the settings-driven resources are applied.
			Singleton.sharedInstance().updateTrackedFlights();
			GetAppResourcesFromSettings();
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
			// A resume refreshes flights again but does not reapply the color scheme or ad
			// settings.
			Singleton.sharedInstance().updateTrackedFlights();
		}
	}
}
