/*
 * Applies an EAppColorTheme, the same enum type that IAppSettingsService.Scheme stores.
 */
using FlightsTracker.Enums;

namespace FlightsTracker.Services
{
	public interface IColorSchemeService
	{
		void ChangeColorScheme(EAppColorTheme usedColorScheme);
	}
}
