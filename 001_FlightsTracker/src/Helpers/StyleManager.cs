using Xamarin.Forms;

namespace FlightsTracker.Helpers
{
    /// <summary>
    /// Style manager fro reading App ResourceDictionary
    /// </summary>
    public static class StyleManager
    {

        /// <summary>
        /// Get value from ResourceDictionary by key
        /// </summary>
        public static T GetAppResource<T>(string key) => (T) Application.Current.Resources[key];

    }
}
