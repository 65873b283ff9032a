/*
 * Ad banner that adds a Size setting, defaulting to SmartBannerPortrait, chosen from a fixed set
 * of banner sizes.
 */
using Xamarinos.AdMob.Forms;

namespace FlightsTracker.Controls
{
    public class CustomAdBanner:AdBanner
    {
        public Sizes Size { get; set; }=Sizes.SmartBannerPortrait;
        
		public enum Sizes
		{
			Standardbanner,
			LargeBanner,
			MediumRectangle,
			FullBanner,
			Leaderboard,
            SmartBannerPortrait,
		}
    }
}
