// Stand-in for the OpenIAB Unity plug-in (the Google Play store; not available here): the calls
// answer on a later frame through OpenIABEventManager's events, as the store would. The store
// answers unpaid: a purchase fails and a restore finds nothing. Inventory queries give every SKU
// asked for at "$2.99". With no internet connection, init, query, purchase and restore fail. Only
// a test may make it paid, with OpenIAB.TestSetPaid(true): purchases then succeed and restores
// list them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class SkuDetails
	{
		public string Price { get; private set; }
		internal SkuDetails(string price) { Price = price; }
	}

	public class Purchase
	{
		public string Sku { get; private set; }
		internal Purchase(string sku) { Sku = sku; }
	}

	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> _details = new Dictionary<string, SkuDetails>();

		internal Inventory(string[] skus)
		{
			foreach (string sku in skus) _details[sku] = new SkuDetails("$2.99");
		}

		public SkuDetails GetSkuDetails(string sku) { SkuDetails d; return _details.TryGetValue(sku, out d) ? d : null; }
	}

	public static class OpenIAB
	{
		static bool s_paid;
		static readonly List<string> s_owned = new List<string>();

		/// For tests only: whether purchases are paid for. Defaults to unpaid; any call forgets
		/// what was bought.
		public static void TestSetPaid(bool paid)
		{
			s_paid = paid;
			s_owned.Clear();
		}

		static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		/// The store SKUs are the game's own here: nothing to map.
		public static void mapSku(string sku, string storeName, string storeSku) { }

		public static void init(Options options)
		{
			if (Online) Host.SendFromNative(OpenIABEventManager.RaiseBillingSupported);
			else Host.SendFromNative(() => OpenIABEventManager.RaiseBillingNotSupported("Billing service unavailable"));
		}

		public static void queryInventory(string[] inAppSkus)
		{
			if (!Online) {
				Host.SendFromNative(() => OpenIABEventManager.RaiseQueryInventoryFailed("No connection"));
				return;
			}
			var inventory = new Inventory(inAppSkus);
			Host.SendFromNative(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
		}

		public static void purchaseProduct(string sku)
		{
			if (!s_paid || !Online) {
				Host.SendFromNative(() => OpenIABEventManager.RaisePurchaseFailed(6, "Purchase not completed"));
				return;
			}
			if (!s_owned.Contains(sku)) s_owned.Add(sku);
			var purchase = new Purchase(sku);
			Host.SendFromNative(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
		}

		public static void restoreTransactions()
		{
			if (!Online) {
				Host.SendFromNative(() => OpenIABEventManager.RaiseRestoreFailed("No connection"));
				return;
			}
			string[] owned = s_owned.ToArray();
			Host.SendFromNative(() => {
				foreach (string sku in owned) OpenIABEventManager.RaiseTransactionRestored(sku);
				OpenIABEventManager.RaiseRestoreSucceeded();
			});
		}
	}
}

/// The plug-in's event hub: the store's answers are raised here on a later frame.
public static class OpenIABEventManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<OnePF.Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<string> transactionRestoredEvent;
	public static event Action restoreSucceededEvent;
	public static event Action<string> restoreFailedEvent;

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
	internal static void RaiseQueryInventorySucceeded(OnePF.Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
	internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void RaisePurchaseSucceeded(OnePF.Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
	internal static void RaiseTransactionRestored(string sku) { if (transactionRestoredEvent != null) transactionRestoredEvent(sku); }
	internal static void RaiseRestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }
	internal static void RaiseRestoreFailed(string error) { if (restoreFailedEvent != null) restoreFailedEvent(error); }
}
