/*
 * Holds one purchase entry: its Id, Title and EPaymentType.
 */
namespace FlightsTracker
{
    public class PurchaseModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public EPaymentType PaymentType { get; set; }
    }
}
