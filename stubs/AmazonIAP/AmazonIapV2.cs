// Stand-in for the Amazon In-App Purchasing v2 Unity plug-in (com.amazon.device.iap.cpt; not
// available here). Requests are answered on a later frame through the listeners, as the store
// would. The store answers unpaid: a purchase FAILS and purchase updates find no receipts. Product
// data gives every SKU asked for at "$2.99"; GetUserData succeeds. Only a test may make it paid,
// with AmazonIapV2Impl.TestSetPaid(true): purchases then succeed and updates list them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);
	public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
	public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

	public interface IAmazonIapV2
	{
		RequestOutput GetUserData();
		RequestOutput Purchase(SkuInput skuInput);
		RequestOutput GetProductData(SkusInput skusInput);
		RequestOutput GetPurchaseUpdates(ResetInput resetInput);
		void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);
		void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
		void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
		void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
		void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
		void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
		void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
		void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
		void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
	}

	public class AmazonIapV2Impl : IAmazonIapV2
	{
		public static readonly IAmazonIapV2 Instance = new AmazonIapV2Impl();

		static bool s_paid;
		static readonly List<string> s_owned = new List<string>();
		int _requests;
		GetUserDataResponseDelegate _userData;
		PurchaseResponseDelegate _purchase;
		GetProductDataResponseDelegate _productData;
		GetPurchaseUpdatesResponseDelegate _purchaseUpdates;

		/// For tests only: whether purchases are paid for. Defaults to unpaid; any call forgets
		/// what was bought.
		public static void TestSetPaid(bool paid)
		{
			s_paid = paid;
			s_owned.Clear();
		}

		RequestOutput NextRequest() { return new RequestOutput { RequestId = "request-" + (++_requests) }; }

		public RequestOutput GetUserData()
		{
			RequestOutput output = NextRequest();
			var response = new GetUserDataResponse {
				RequestId = output.RequestId, Status = "SUCCESSFUL",
				AmazonUserData = new AmazonUserData { UserId = "test-user", Marketplace = "US" }
			};
			Host.SendFromNative(() => { if (_userData != null) _userData(response); });
			return output;
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			RequestOutput output = NextRequest();
			string sku = skuInput.Sku;
			var receipt = new PurchaseReceipt { Sku = sku, ReceiptId = "" };
			string status = "FAILED";
			if (s_paid && s_owned.Contains(sku)) {
				status = "ALREADY_PURCHASED";
			} else if (s_paid) {
				status = "SUCCESSFUL";
				receipt.ReceiptId = "receipt-" + output.RequestId;
				s_owned.Add(sku);
			}
			var response = new PurchaseResponse { Status = status, PurchaseReceipt = receipt };
			Host.SendFromNative(() => { if (_purchase != null) _purchase(response); });
			return output;
		}

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			RequestOutput output = NextRequest();
			var map = new Dictionary<string, ProductData>();
			foreach (string sku in skusInput.Skus) {
				map[sku] = new ProductData { Sku = sku, ProductType = "ENTITLED", Price = "$2.99", Title = sku, Description = "", SmallIconUrl = "" };
			}
			var response = new GetProductDataResponse {
				RequestId = output.RequestId, Status = "SUCCESSFUL", ProductDataMap = map, UnavailableSkus = new List<string>()
			};
			Host.SendFromNative(() => { if (_productData != null) _productData(response); });
			return output;
		}

		public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
		{
			RequestOutput output = NextRequest();
			var receipts = new List<PurchaseReceipt>();
			foreach (string sku in s_owned) receipts.Add(new PurchaseReceipt { Sku = sku, ReceiptId = "receipt-" + sku, CancelDate = 0 });
			var response = new GetPurchaseUpdatesResponse { Receipts = receipts };
			Host.SendFromNative(() => { if (_purchaseUpdates != null) _purchaseUpdates(response); });
			return output;
		}

		public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput) { }

		public void AddGetUserDataResponseListener(GetUserDataResponseDelegate d) { _userData += d; }
		public void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate d) { _userData -= d; }
		public void AddPurchaseResponseListener(PurchaseResponseDelegate d) { _purchase += d; }
		public void RemovePurchaseResponseListener(PurchaseResponseDelegate d) { _purchase -= d; }
		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate d) { _productData += d; }
		public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate d) { _productData -= d; }
		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) { _purchaseUpdates += d; }
		public void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) { _purchaseUpdates -= d; }
	}

	public class RequestOutput { public string RequestId { get; set; } }
	public class SkuInput { public string Sku { get; set; } }
	public class SkusInput { public List<string> Skus { get; set; } }
	public class ResetInput { public bool Reset { get; set; } }
	public class NotifyFulfillmentInput { public string ReceiptId { get; set; } public string FulfillmentResult { get; set; } }

	public class AmazonUserData { public string UserId { get; set; } public string Marketplace { get; set; } }

	public class GetUserDataResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
	}

	public class PurchaseReceipt
	{
		public string ReceiptId { get; set; }
		public long CancelDate { get; set; }
		public string Sku { get; set; }
	}

	public class PurchaseResponse
	{
		public string Status { get; set; }
		public PurchaseReceipt PurchaseReceipt { get; set; }
	}

	public class ProductData
	{
		public string Sku { get; set; }
		public string ProductType { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string SmallIconUrl { get; set; }
	}

	public class GetProductDataResponse
	{
		public string RequestId { get; set; }
		public string Status { get; set; }
		public Dictionary<string, ProductData> ProductDataMap { get; set; }
		public List<string> UnavailableSkus { get; set; }
	}

	public class GetPurchaseUpdatesResponse
	{
		public List<PurchaseReceipt> Receipts { get; set; }
	}
}
