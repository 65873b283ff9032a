/*
 * Lets the user pick one of three app color themes from a list and applies each pick straight
 * away. The constructor fills the list and selects the item whose title matches the saved scheme.
 * Every change to SelectedIndex, including that first one, switches the color scheme and the
 * status bar style. The back command writes the chosen scheme to settings, maps it back from the
 * item's title, and then navigates back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FlightsTracker.Enums;
using FlightsTracker.Services;
using FlightsTracker.Services.StatusBar;
using Prism.Navigation;

namespace FlightsTracker
{
    public class ChangeColorSchemeViewModel : BasePageViewModel
    {
        private readonly IAppSettingsService _appSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IColorSchemeService _colorSchemeManager;
        private readonly IAnalyticsService _analyticsService;
        private readonly IChangeStatusBarColorService _changeStatusBarColorService;
        /// <summary>
        /// Items are added in Original, Dark, Light order; ChangeScheme casts a list position
        /// directly to EAppColorTheme, so this order must match the enum's numeric values.
        /// </summary>
        public System.Collections.Generic.IList<FlightsTracker.Models.ButtonWithImageModel> ListOfItems { get; set; } = new System.Collections.Generic.List<FlightsTracker.Models.ButtonWithImageModel>();

        public ChangeColorSchemeViewModel(IColorSchemeService colorSchemeManager, IAppSettingsService appSettingsService, INavigationService navigationService, IAnalyticsService analyticsService, IChangeStatusBarColorService changeStatusBarColorService)
        {
            _appSettingsService = appSettingsService;
            _navigationService = navigationService;
            _colorSchemeManager = colorSchemeManager;
            _analyticsService = analyticsService;
            _changeStatusBarColorService = changeStatusBarColorService;

            // Runs after all services are assigned, because setting SelectedIndex inside it can
            // reach ChangeScheme, which uses two of them.
            InitCurrentScheme();
        }

        private int _SelectedIndex;

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { SetProperty(ref _SelectedIndex, value); }
        }

        public ICommand BackCommand => SingleExecutionCommand.FromFunc(OnBackCommand);

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Any set that raises a change for SelectedIndex applies the theme at once, without
            // waiting for the back command to save it.
            if (e.PropertyName == nameof(SelectedIndex))
            {
                ChangeScheme();
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            _analyticsService.TrackEvent("Scheme_Page_Visit");
        }

        private void ChangeScheme()
        {
            // Index 1, for example, becomes the enum value 1, and that same value is then used to
            // choose the status bar style.
            var selectedScheme = (EAppColorTheme)SelectedIndex;
            _colorSchemeManager.ChangeColorScheme(selectedScheme);
            // Dark and Original get light status bar content and Light gets dark, so the bar stays
            // readable against each scheme.
            if (selectedScheme == EAppColorTheme.Dark || selectedScheme == EAppColorTheme.Original)
            {
                _changeStatusBarColorService.ChangeToLight();
            }
            else
            {
                _changeStatusBarColorService.ChangeToDark();
            }
        }

        private void InitCurrentScheme()
        {
            ListOfItems.Add(new Models.ButtonWithImageModel { Title = Resources.Strings.Strings.OriginalAppTheme, SourceWithImage = "color_scheme_original" });
            ListOfItems.Add(new Models.ButtonWithImageModel { Title = Resources.Strings.Strings.DarkAppTheme, SourceWithImage = "color_scheme_dark" });
            ListOfItems.Add(new Models.ButtonWithImageModel { Title = Resources.Strings.Strings.LightAppTheme, SourceWithImage = "color_scheme_light" });

            var currentSchemeName = _appSettingsService.Scheme;
            // Unknown enum values map to the Original title, so the search still finds an item
            // unless the titles fail to match.
            SelectedIndex = ListOfItems.IndexOf(ListOfItems.FirstOrDefault(item => item.Title == GetStringFromEnum(currentSchemeName)));
        }

        private async Task OnBackCommand()
        {
            // Saving finishes before navigating, so the chosen scheme is stored before the page is
            // left.
            await SaveSettings();

            await _navigationService.GoBackAsync();
        }

        private async Task SaveSettings()
        {
            // Goes from index to title to enum, so it relies on every item title being one of the
            // three theme strings.
            var title = ListOfItems.ElementAt(SelectedIndex).Title;
            _appSettingsService.Scheme = GetEnumFromString(title);
            await _appSettingsService.SaveAsync();
        }

        private string GetStringFromEnum(EAppColorTheme appTheme)
        {
            switch (appTheme)
            {
                case EAppColorTheme.Original:
                    return Resources.Strings.Strings.OriginalAppTheme;
                case EAppColorTheme.Dark:
                    return Resources.Strings.Strings.DarkAppTheme;
                case EAppColorTheme.Light:
                    return Resources.Strings.Strings.LightAppTheme;
                default:
                    return Resources.Strings.Strings.OriginalAppTheme;
            }
        }

        private EAppColorTheme GetEnumFromString(string appTheme)
        {
            if (appTheme == Resources.Strings.Strings.OriginalAppTheme)
            {
                return EAppColorTheme.Original;
            }
            else if (appTheme == Resources.Strings.Strings.DarkAppTheme)
            {
                return EAppColorTheme.Dark;
            }
            else if (appTheme == Resources.Strings.Strings.LightAppTheme)
            {
                return EAppColorTheme.Light;
            }
            else
            {
                // Any title that matches none of the three is stored as Original.
                return EAppColorTheme.Original;
            }
        }
    }
}
