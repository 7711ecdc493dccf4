using System.Collections.Generic;
using UnityEngine;
using Xunit;
using com.amazon.device.iap.cpt;
using OnePF;

/// <summary>
/// The two stores answer unpaid, seen through the game's own store handlers.
/// </summary>
public class PluginStandInTests : GameTest
{
	// Exact in binary, so frame sums carry no rounding.
	const float DT = 0.25f;

	[Fact]
	public void AmazonPurchaseOfTheJungleAnswersFailedOnALaterFrame()
	{
		string store = TelteRex.BUILD_STORE;
		try {
			AmazonIapV2Impl.TestSetPaid(false);
			TelteRex.BUILD_STORE = TelteRex.BUILD_STORE_AMAZON;
			AmazonIAPHandler handler = new GameObject("map").AddComponent<AmazonIAPHandler>();
			var statuses = new List<string>();
			handler.purchaseResponseSignal.AddListener(response => statuses.Add(response.Status));

			handler.Purchase(AmazonIAPHandler.JUNGLE_AMAZON_SKU);
			Assert.Empty(statuses);

			Host.Frame(DT);
			Host.Frame(DT);
			Assert.Equal(new[] { "FAILED" }, statuses);
			Assert.Empty(Host.Exceptions);
		} finally {
			TelteRex.BUILD_STORE = store;
		}
	}

	[Fact]
	public void GooglePurchaseOfTheJungleFails()
	{
		string store = TelteRex.BUILD_STORE;
		try {
			OpenIAB.TestSetPaid(false);
			TelteRex.BUILD_STORE = TelteRex.BUILD_STORE_GOOGLE;
			OpenIABStoreKitHandler handler = new GameObject("map").AddComponent<OpenIABStoreKitHandler>();
			Host.Frame(DT);
			Host.Frame(DT);
			Assert.True(handler.isBillingSupported);

			int purchased = 0, failed = 0;
			handler.productPurchasedSignal.AddListener(() => purchased++);
			handler.purchaseFailedSignal.AddListener(() => failed++);
			handler.PurchaseJungle();
			Assert.Equal(0, failed);

			Host.Frame(DT);
			Host.Frame(DT);
			Assert.Equal(0, purchased);
			Assert.Equal(1, failed);
			Assert.Empty(Host.Exceptions);
		} finally {
			TelteRex.BUILD_STORE = store;
		}
	}
}
