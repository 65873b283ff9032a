/*
 * Purchase contract: buying takes one product id and yields an AOResult, while restoring takes a
 * list of ids and yields an AOResult wrapping PurchaseModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FlightsTracker
{
    public interface IInAppBillingService
    {
        Task<AOResult> BuyProductAsync(string productId);
        Task<AOResult<IEnumerable<PurchaseModel>>> RestorePurchasesAsync(IEnumerable<string> purchasesList);
    }
}
