namespace FlightsTracker
{
    public static class Constants
    {
        public const string ContactUsEmail = "support@flightstracker.example";

        /// <summary>
        /// Store product ids of the in-app purchases.
        /// </summary>
        public const string InAppP_DisableAd = "disable_ad";
        public const string InAppP_UnlockTravelPage = "unlock_travel_page";
    }
}
