/*
 * Theme choices, stored in IAppSettingsService.Scheme and passed to
 * IColorSchemeService.ChangeColorScheme.
 */
namespace FlightsTracker.Enums
{
	public enum EAppColorTheme
	{
		Original,
		Dark,
		Light,
		Auto,
		None
	}
}
