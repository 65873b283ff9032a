/*
 * Three payment kinds: NonConsumable, Consumable and Subscribe, with underlying values 0, 1 and 2.
 */
namespace FlightsTracker
{
    public enum EPaymentType
    {
        NonConsumable,
        Consumable,
        Subscribe
    }
}
