/*
 * Checks the Jungle purchase on the map for both store builds. MakeMap hand-builds the map and its
 * IAP container, and JunglePage sets the store and pans to the Jungle page. BuyThroughTheGate
 * walks the lock, banner and parents gate, and AssertJungleOpen and AssertJungleLocked check the
 * settings, the markers and the save file. Dispose puts back the store hooks and the statics
 * captured at construction, so the next test starts clean.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using com.amazon.device.iap.cpt;
using OnePF;

/// <summary>
/// The Jungle world sold in the app, on the map: the lock, the banner with the store's price, the
/// parents gate, the purchase and the restore, through the Google (OpenIAB) and Amazon stores. The
/// stores answer unpaid unless a test's own call sets them paid.
/// </summary>
public class JunglePurchaseTests : GameTest, IDisposable
{
	/// <summary>
	/// Values captured at construction, for Dispose to put back.
	/// </summary>
	readonly string _store = TelteRex.BUILD_STORE, _region = GlobalSettings.regionPrefix;
	readonly MapIntroEnum _intro = MapScene.introState;

	/// <summary>
	/// Listing IDisposable again on this class maps the interface to this new method; it calls
	/// base.Dispose last.
	/// </summary>
	public new void Dispose()
	{
		AmazonIapV2Impl.TestSetPaid(false);
		OpenIAB.TestSetPaid(false);
		TelteRex.BUILD_STORE = _store;
		GlobalSettings.regionPrefix = _region;
		MapScene.introState = _intro;
		base.Dispose();
	}

	static Button ButtonOn(GameObject go, UnityEngine.Events.UnityAction click)
	{
		// Uses a Button already on the object, or adds one, then hooks the click.
		Button b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		b.onClick.AddListener(click);
		return b;
	}

	/// MapScene as its scene joins it, with the map object carrying both store handlers and the
	/// Jungle container (hidden) with its lock, banner, parents gate and restore buttons.
	static MapScene MakeMap()
	{
		SoundFXPlayer fx = AddUi<SoundFXPlayer>("SoundFX");
		fx.m_audioSource = fx.gameObject.AddComponent<AudioSource>();
		var cam = new GameObject("Main Camera");
		LevelSelectorController levels = AddUi<LevelSelectorController>("Levels");
		levels.m_clickedAudioSource = levels.gameObject.AddComponent<AudioSource>();
		levels.m_level17LockedTrans = ChildUi("Lock17", null).transform;
		levels.m_level18LockedTrans = ChildUi("Lock18", null).transform;
		var sections = Enumerable.Range(0, 4).Select(s => ChildUi("Section" + s, levels.transform).transform).ToList();
		// Twenty markers, five per section; section s sits at x 20·s, so level 7 lands in section
		// 1 at x 20.
		for (int i = 0; i < 20; i++) {
			sections[i / 5].position = new Vector3(20 * (i / 5), 0, 0);
			GameObject marker = ChildUi("Level" + i, sections[i / 5]);
			marker.AddComponent<BoxCollider>();
			marker.AddComponent<MapLevel>().m_level = (LevelNameEnum)i;
			LevelSelector selector = marker.AddComponent<LevelSelector>();
			selector.m_priority = ChildUi("Priority", marker.transform);
			selector.m_reward = ChildUi("Reward", marker.transform);
			selector.m_body = ChildUi("Body", marker.transform);
			selector.m_body.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			selector.m_highlight = AddUi<ParticleSystem>("Highlight", marker.transform);
		}

		Transform canvas = AddUi<Canvas>("Canvas").transform;
		Button back = AddUi<Button>("Back", canvas), left = AddUi<Button>("Left", canvas), right = AddUi<Button>("Right", canvas);
		TutorialHand hand = AddUi<TutorialHand>("Hand", canvas);
		hand.m_target = (RectTransform)hand.transform;
		hand.m_canvasGroup = hand.gameObject.AddComponent<CanvasGroup>();

		IAPContainer iap = AddUi<IAPContainer>("IAPContainer", canvas);
		iap.m_lockCanvasGroup = AddUi<CanvasGroup>("Lock", iap.transform);
		iap.m_iapBannerCanvasGroup = AddUi<CanvasGroup>("Banner", iap.transform);
		AddUi<Text>("Price", iap.m_iapBannerCanvasGroup.transform);
		ParentsAreaConfirm gate = iap.m_parentAreaConfirm = AddUi<ParentsAreaConfirm>("ParentsArea", iap.transform);
		gate.gameObject.AddComponent<CanvasGroup>();
		gate.m_inputText = AddUi<Text>("Input", gate.transform);
		gate.m_expectedValuesText = AddUi<Text>("Expected", gate.transform);
		iap.m_restoreBtn = ChildUi("Restore", iap.transform);
		iap.m_iapProcessingScreen = ChildUi("Processing", iap.transform);
		iap.m_txtProcessing = AddUi<Text>("ProcessingText", iap.m_iapProcessingScreen.transform);
		ButtonOn(iap.m_lockCanvasGroup.gameObject, iap.OnLockClick);
		ButtonOn(iap.m_iapBannerCanvasGroup.gameObject, iap.OnBannerClick);
		ButtonOn(iap.m_restoreBtn, iap.OnRestoreClick);
		// The container starts hidden; JunglePage checks that it stays hidden until the pan.
		iap.gameObject.SetActive(false);

		var root = new GameObject("MapScene");
		root.AddComponent<InactiveSignaler>();
		MapCameraMovement pan = Pan(root, cam.transform, sections, left, right, canvas.gameObject.AddComponent<AudioSource>());
		// Both store handlers sit on the map object; the tests pick the store through
		// TelteRex.BUILD_STORE.
		root.AddComponent<OpenIABStoreKitHandler>();
		root.AddComponent<AmazonIAPHandler>();
		MapScene map = root.AddComponent<MapScene>();
		map.m_backButton = back; map.m_leftButton = left; map.m_rightButton = right;
		map.m_camera = cam.transform;
		map.m_nonExpeditionTutorial = AddUi<MapTutorialNonExpedition>("NonExpedition");
		map.m_nonExpeditionTutorial.m_soundFx = fx;
		map.m_soundFx = fx;
		map.m_levelSelectController = levels;
		map.m_tutorialHand = hand;
		map.m_uiAudioSource = pan.m_uiAudioSource;
		map.m_omnitureTracker = AddUi<S2OmnitureTracker>("Omniture");
		map.m_iapContainer = iap;
		map.m_IAPBanner = iap.m_iapBannerCanvasGroup.gameObject.AddComponent<IAPBanner>();
		map.m_ParentArea = gate;
		// Only the left arrow is hooked, which is enough to pan from the Farm to the Jungle.
		left.onClick.AddListener(pan.LeftButtonClickedHandler);
		return map;
	}

	/// Starts the map on a Google build (the shipped TelteRexInfo) or an Amazon one, and pans left
	/// from the Farm to the Jungle page.
	static MapScene JunglePage(bool amazon)
	{
		TelteRex.ReadSerialFile();
		// The serial file read from disk must name Google; Amazon is forced by overwriting
		// BUILD_STORE, which Dispose restores.
		Assert.Equal(TelteRex.BUILD_STORE_GOOGLE, TelteRex.BUILD_STORE);
		if (amazon) TelteRex.BUILD_STORE = TelteRex.BUILD_STORE_AMAZON;
		MapScene.introState = MapIntroEnum.NON_EXPEDITION;
		MapScene map = null;
		Host.Build(() => map = MakeMap());
		Host.Run(0.1f);
		Assert.False(map.m_iapContainer.gameObject.activeSelf);
		map.m_leftButton.onClick.Invoke();
		// Gives the pan 1.5 s to finish.
		Host.Run(1.5f);
		return map;
	}

	static void Tap(CanvasGroup group) { group.GetComponent<Button>().onClick.Invoke(); }

	static int[] Code(ParentsAreaConfirm gate, string[] words)
	{
		// Maps each shown word to its index in words; a word missing from words gives -1, which
		// the range checks catch.
		return gate.m_expectedValuesText.text.Split(", ").Select(w => Array.IndexOf(words, w)).ToArray();
	}

	/// Lock → banner with the price → parents gate → right code: the store is asked to buy.
	static void BuyThroughTheGate(MapScene map)
	{
		IAPContainer iap = map.m_iapContainer;
		Assert.True(iap.gameObject.activeInHierarchy);
		// The lock starts fully visible.
		Assert.Equal(1f, iap.m_lockCanvasGroup.alpha);
		Assert.True(iap.m_restoreBtn.activeSelf);
		Tap(iap.m_lockCanvasGroup);
		Host.Run(0.6f);
		Assert.True(iap.m_iapBannerCanvasGroup.gameObject.activeSelf);
		// The banner shows the price that the store layer returns.
		Assert.Equal("$2.99", iap.m_iapBannerCanvasGroup.GetComponentInChildren<Text>().text);

		Tap(iap.m_iapBannerCanvasGroup);
		Host.Run(0.1f);
		ParentsAreaConfirm gate = iap.m_parentAreaConfirm;
		Assert.True(gate.gameObject.activeInHierarchy);
		foreach (int digit in Code(gate, ParentsAreaConfirm.intValuesToTextEN)) gate.NumberButtonClick(digit);
		// The gate closes as soon as the last right digit is entered.
		Assert.False(gate.gameObject.activeSelf);
		Host.Run(0.2f);
	}

	static void AssertJungleOpen(MapScene map)
	{
		LevelSelector[] markers = map.m_levelSelectController.GetComponentsInChildren<LevelSelector>();
		Assert.True(GlobalSettings.iapJunglePurchased);
		// Levels 15 and 16 become 2 while 17 to 19 stay 0, both in GlobalSettings and on the
		// markers.
		Assert.Equal(new[] { 2, 2, 0, 0, 0 }, GlobalSettings.levelStates.Skip(15));
		Assert.Equal(new[] { 2, 2, 0, 0, 0 }, markers.Skip(15).Select(m => m.state));
		Assert.False(map.m_iapContainer.gameObject.activeSelf);
		// Wipes the in-memory values so that reading the file proves the purchase was saved.
		GlobalSettings.iapJunglePurchased = false;
		GlobalSettings.levelStates = new int[20];
		GlobalSettings.ReadFromFile();
		Assert.True(GlobalSettings.iapJunglePurchased);
		Assert.Equal(new[] { 2, 2, 0, 0, 0 }, GlobalSettings.levelStates.Skip(15));
		Assert.Empty(Host.Exceptions);
	}

	static void AssertJungleLocked(MapScene map)
	{
		Assert.False(GlobalSettings.iapJunglePurchased);
		Assert.All(GlobalSettings.levelStates.Skip(15), s => Assert.Equal(0, s));
		Assert.True(map.m_iapContainer.gameObject.activeInHierarchy);
		Assert.True(map.m_iapContainer.m_lockCanvasGroup.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UnpaidPurchaseLeavesTheJungleLockedAndTakesTheBannerAway(bool amazon)
	{
		MapScene map = JunglePage(amazon);
		// Without a network, tapping the lock shows no banner and logs the failure.
		Host.internetReachable = false;
		Tap(map.m_iapContainer.m_lockCanvasGroup);
		Host.Run(0.6f);
		Assert.False(map.m_iapContainer.m_iapBannerCanvasGroup.gameObject.activeSelf);
		Assert.Contains(Host.Logs, l => l.Contains("No Network Connection"));
		Host.internetReachable = true;
		BuyThroughTheGate(map);
		Assert.False(map.m_iapContainer.m_iapBannerCanvasGroup.gameObject.activeSelf);
		Host.Run(0.6f);
		// After an unpaid purchase, the lock is back at full alpha within 0.6 s.
		Assert.Equal(1f, map.m_iapContainer.m_lockCanvasGroup.alpha);
		AssertJungleLocked(map);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PaidPurchaseOpensLevels15And16SavesAndTakesTheLockAway(bool amazon)
	{
		// The paid answer is set before the map is built.
		if (amazon) AmazonIapV2Impl.TestSetPaid(true); else OpenIAB.TestSetPaid(true);
		MapScene map = JunglePage(amazon);
		BuyThroughTheGate(map);
		AssertJungleOpen(map);
	}

	[Fact]
	public void ParentsGateTakesTheWordedDigitsInOrderAndAWrongOneGivesANewCodeAfterAMoment()
	{
		// The "fr" region makes the gate show French words.
		GlobalSettings.regionPrefix = "fr";
		MapScene map = JunglePage(false);
		IAPContainer iap = map.m_iapContainer;
		int successes = 0;
		iap.passwordSuccessSignal.connect(() => successes++);
		iap.OnBannerClick();
		Host.Run(0.1f);
		ParentsAreaConfirm gate = iap.m_parentAreaConfirm;
		int[] code = Code(gate, ParentsAreaConfirm.intValuesToTextFR);
		// Three digits, each from 0 to 9.
		Assert.Equal(3, code.Length);
		Assert.All(code, d => Assert.InRange(d, 0, 9));

		gate.NumberButtonClick(code[0]);
		Assert.Equal(code[0] + ", ", gate.m_inputText.text);
		// (d + 1) % 10 is always a wrong digit; for 9 it gives 0.
		gate.NumberButtonClick((code[1] + 1) % 10);
		Assert.Equal("Incorrect", gate.m_expectedValuesText.text);
		// Taps after a wrong digit are ignored, so the input is unchanged.
		gate.NumberButtonClick(code[1]);
		Assert.Equal(code[0] + ", ", gate.m_inputText.text);
		Host.Run(0.9f);
		// "Incorrect" still shows at 0.9 s; by 1.1 s the input is cleared and a new code is shown.
		Assert.Equal("Incorrect", gate.m_expectedValuesText.text);
		Host.Run(0.2f);
		Assert.Equal("", gate.m_inputText.text);
		code = Code(gate, ParentsAreaConfirm.intValuesToTextFR);
		Assert.All(code, d => Assert.InRange(d, 0, 9));

		foreach (int digit in code) gate.NumberButtonClick(digit);
		// An extra tap after success does not count again, so successes stays 1.
		gate.NumberButtonClick(code[2]);
		Assert.Equal(1, successes);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void RestoreOpensTheJungleOnlyWhenTheStoreFindsAPastPurchase(bool amazon, bool bought)
	{
		if (bought && amazon) {
			AmazonIapV2Impl.TestSetPaid(true);
			AmazonIapV2Impl.Instance.Purchase(new SkuInput { Sku = AmazonIAPHandler.JUNGLE_AMAZON_SKU });
		} else if (bought) {
			OpenIAB.TestSetPaid(true);
			OpenIAB.purchaseProduct(OpenIABStoreKitHandler.JUNGLE_GOOGLE_SKU);
		}
		// The past purchase is made before the map exists; the run lets it settle.
		Host.Run(0.1f);
		MapScene map = JunglePage(amazon);
		IAPContainer iap = map.m_iapContainer;
		iap.m_restoreBtn.GetComponent<Button>().onClick.Invoke();
		Assert.True(iap.m_iapProcessingScreen.activeSelf);
		Assert.StartsWith("Restoring purchase", iap.m_txtProcessing.text);
		Host.Run(0.5f);
		if (bought) {
			Assert.Equal("Restore purchase complete!", iap.m_txtProcessing.text);
			AssertJungleOpen(map);
			return;
		}
		Assert.Equal("Restore purchase failed.", iap.m_txtProcessing.text);
		Assert.True(iap.m_iapProcessingScreen.activeSelf);
		Host.Run(2f);
		Assert.False(iap.m_iapProcessingScreen.activeSelf);
		// A failed restore shows its message, then the processing screen goes within 2 s and the
		// Jungle stays locked.
		AssertJungleLocked(map);
	}
}
