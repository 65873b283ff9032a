/*
 * Turns Xamarin.InAppBilling's Google Play callbacks into awaitable purchase results. Init must
 * store the app key before the first instance is built, because the constructor derives the key
 * and throws without it. The constructor then starts connecting and becomes the static current
 * instance, through which OnActivityResult and Destroy reach the connection. BuyProductAsync
 * registers a completion source per product id and starts the purchase. Billing handler events
 * later complete it through SetResult, or fail every pending entry through ClearAllPurchases.
 * RestorePurchasesAsync reads owned products and subscriptions directly once connected.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;

[assembly: Xamarin.Forms.Dependency(typeof(FlightsTracker.Droid.InAppBillingService))]
namespace FlightsTracker.Droid
{

	public class InAppBillingService : IInAppBillingService
	{
		private static InAppBillingService _currentInstance;
		private static string _PlayMarkerAppKey;
		/// <summary>
		/// Pending purchases keyed by product id: the source callers await, and the result object
		/// it is completed with. SetResult removes each entry once completed, so a later buy of the
		/// same id starts fresh.
		/// </summary>
		private Dictionary<string, Tuple<TaskCompletionSource<AOResult>, AOResult>> _buyingDictionary = new Dictionary<string, Tuple<TaskCompletionSource<AOResult>, AOResult>>();
		/// <summary>
		/// Non-null while a connect is in progress, so a concurrent ConnectAsync waits for it.
		/// OnConnected completes it.
		/// </summary>
		private TaskCompletionSource<bool> _connectionTaskSource;

		private InAppBillingServiceConnection _productManager
		{
			get;
			set;
		}

		public static void Init(string playMarkerAppKey)
		{
			_PlayMarkerAppKey = playMarkerAppKey;
		}

		/// <summary>
		/// Must be forwarded from the activity's OnActivityResult so the purchase flow's outcome
		/// reaches the billing handler. It is ignored before any instance exists.
		/// </summary>
		public static void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
			if(_currentInstance != null)
			{
				_currentInstance._productManager.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
			}
		}

		/// <summary>
		/// Disconnects and drops the current instance; any exception from disconnecting is ignored.
		/// </summary>
		public static void Destroy()
		{
			try
			{
				if(_currentInstance != null)
				{
					_currentInstance._productManager.Disconnect();
					_currentInstance = null;
				}
			}
			catch(Exception e)
			{}
		}

		public InAppBillingService()
		{
			_productManager = new InAppBillingServiceConnection(Forms.Context as Android.App.Activity, GetKey());
			ConnectAsync();
			_currentInstance = this;
		}

		public async Task<AOResult> BuyProductAsync(string productId)
		{
			// A second buy of a product that is still pending shares the first buy's result
			// instead of starting another purchase.
			if(_buyingDictionary.ContainsKey(productId))
			{
				var rres = await _buyingDictionary[productId].Item1.Task;
				return rres;
			}

			var buyingTaskSource = new TaskCompletionSource<AOResult>();
			_buyingDictionary.Add(productId, Tuple.Create(buyingTaskSource, new AOResult()));

			try
			{
				if(!_productManager.Connected)
				{
					await ConnectAsync();
				}

				// If connecting also failed, the buy fails. SetResult completes the source after
				// its delay, so awaiting it here returns the failed result.
				if(!_productManager.Connected)
				{
					SetResult(productId, false);
					return await buyingTaskSource.Task;
				}

				var queriedProducts = await _productManager.BillingHandler.QueryInventoryAsync(new List<string> { productId }, ItemType.Product);
				var product = queriedProducts.FirstOrDefault();
				if(product == null)
				{
					SetResult(productId, false);
					return await buyingTaskSource.Task;
				}
				// Opens the Play purchase flow. The outcome arrives later through the handler
				// events wired in SubscribeToManagerEvents, which complete buyingTaskSource.
				_productManager.BillingHandler.BuyProduct(product);
			}
			catch(Exception ex)
			{
				ErrorsTracker.TrackError(ex, ex.Message, null, "BuyProductAsync", "InAppBillingService", 98);
				SetResult(productId, false);
			}

			var res = await buyingTaskSource.Task;
			return res;
		}

		/// <summary>
		/// Returns a failure result if no connection can be made. Otherwise it lists owned products
		/// as NonConsumable and subscriptions as Subscribe, storing each purchase token in Title.
		/// </summary>
		public async Task<AOResult<IEnumerable<PurchaseModel>>> RestorePurchasesAsync(IEnumerable<string> purchasesList)
		{
			var res = new AOResult<IEnumerable<PurchaseModel>>();
			if(!_productManager.Connected)
			{
				await ConnectAsync();
			}
			if(_productManager.Connected)
			{
				var productPurchases = _productManager.BillingHandler.GetPurchases(ItemType.Product);
				var subPurchases = _productManager.BillingHandler.GetPurchases(ItemType.Subscription);

				var pps = new List<PurchaseModel>();

				foreach(var p in productPurchases)
				{
					var pqs = new PurchaseModel
					{
						Id = p.ProductId,
						PaymentType = EPaymentType.NonConsumable,
						Title = p.PurchaseToken
					};
					pps.Add(pqs);
				}

				foreach(var p in subPurchases)
				{
					var pqs = new PurchaseModel
					{
						Id = p.ProductId,
						PaymentType = EPaymentType.Subscribe,
						Title = p.PurchaseToken
					};
					pps.Add(pqs);
				}

				res.SetSuccess(pps);
			}
			else
			{
				res.SetFailure();
			}

			return res;
		}

		private string GetKey()
		{
			if(string.IsNullOrWhiteSpace(_PlayMarkerAppKey))
			{
				throw new Exception("Uninitialized billing service");
			}

			var key = Security.Unify(new string[] { _PlayMarkerAppKey }, new int[] { 0 });
			return key;
		}

		/// <summary>
		/// Waits for any connect already in progress, then either reports true at once or becomes
		/// the in-progress source and calls Connect, which OnConnected answers. The field is
		/// cleared afterwards so later calls do not wait on a finished task.
		/// </summary>
		private async Task<bool> ConnectAsync()
		{
			var taskSource = new TaskCompletionSource<bool>();
			if(_connectionTaskSource != null)
			{
				await _connectionTaskSource.Task;
			}

			if(_productManager.Connected)
			{
				taskSource.SetResult(true);
			}
			else
			{
				_connectionTaskSource = taskSource;
				_productManager.OnConnected += OnConnected;
				_productManager.Connect();
			}

			var res = await taskSource.Task;
			_connectionTaskSource = null;
			return res;
		}

		private void OnConnected()
		{
			// The handler unsubscribes itself so each Connect is answered once. Events are wired
			// only after a successful connection.
			_productManager.OnConnected -= OnConnected;
			if(_productManager.Connected)
			{
				SubscribeToManagerEvents();
			}
			_connectionTaskSource.SetResult(_productManager.Connected);
		}

		private void SubscribeToManagerEvents()
		{
			_productManager.BillingHandler.OnPurchaseConsumed += (token) => { };
			_productManager.BillingHandler.OnPurchaseConsumedError += (responseCode, token) =>
			{
				ClearAllPurchases();
			};
			_productManager.BillingHandler.OnGetProductsError += (responseCode, ownedItems) =>
			{
				ClearAllPurchases();
			};
			_productManager.BillingHandler.OnInvalidOwnedItemsBundleReturned += (ownedItems) =>
			{
				ClearAllPurchases();
			};
			_productManager.BillingHandler.OnProductPurchasedError += (responseCode, sku) =>
			{
				SetResult(sku, false);
			};
			// A purchase is reported as successful and then consumed by its token.
			_productManager.BillingHandler.OnProductPurchased += (response, purchase, purchaseData, purchaseSignature) =>
			{
				SetResult(purchase.ProductId, true);
				_productManager.BillingHandler.ConsumePurchase(purchase.PurchaseToken);
			};
			_productManager.BillingHandler.InAppBillingProcesingError += (message) =>
			{
				ClearAllPurchases();
			};
			_productManager.BillingHandler.OnUserCanceled += () =>
			{
				ClearAllPurchases();
			};
			_productManager.BillingHandler.BuyProductError += (responseCode, sku) =>
			{
				// Response code 7 counts as a successful purchase; every other code fails it.
				if(responseCode == 7)
				{
					SetResult(sku, true);
				}
				else
				{
					SetResult(sku, false);
				}
			};
			_productManager.BillingHandler.OnPurchaseFailedValidation += (purchase, purchaseData, purchaseSignature) =>
			{
				SetResult(purchase.ProductId, false);
			};
			_productManager.OnInAppBillingError += (error, message) =>
			{
				ClearAllPurchases();
			};
		}

		/// <summary>
		/// Fails every pending purchase. SetResult changes the dictionary only after its awaited
		/// delay, so this loop does not see it modified.
		/// </summary>
		private void ClearAllPurchases()
		{
			foreach(var pd in _buyingDictionary)
			{
				SetResult(pd.Key, false);
			}
		}

		/// <summary>
		/// Waits 300 ms, then completes a pending entry once and removes it. Ids that are not
		/// pending are only logged. Being async void, it returns to its caller before the result is
		/// set.
		/// </summary>
		private async void SetResult(string id, bool isSuccess)
		{
			await System.Threading.Tasks.Task.Delay(300);

			if(_buyingDictionary.ContainsKey(id))
			{
				var res = _buyingDictionary[id];
				if(res.Item1.Task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
				{
					res.Item2.SetResult(isSuccess);
					res.Item1.SetResult(res.Item2);
					Console.WriteLine($"SetResult Success: Id: {id} Success:{isSuccess}");
					_buyingDictionary.Remove(id);
				}
				else
				{
					Console.WriteLine($"SetResult IGNORED: Id: {id} Success:{isSuccess}");
				}
			}
			else
			{
				Console.WriteLine($"SetResult IGNORED (purchase id doesnt contains in the dictionary): Id: {id} Success:{isSuccess}");
			}
		}
	}

}
