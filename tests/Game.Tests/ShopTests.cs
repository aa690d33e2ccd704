/*
 * Exercises the hangar shop by menu taps: cash spent on upgrades, the one-time social reward,
 * medals bought through the store and spent on skins, models and cash, and the refusals when
 * medals or billing are missing. StartInHangar sets billing and clears the recorded purchase
 * requests and alerts before the game starts, so each test sees only its own. Cash reads the
 * balance from secure prefs, so figures are checked in storage as well as in the HUD text.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Missing balance reads as 0, the default given here.
	/// </summary>
	static int Cash { get { return SecurePlayerPrefs.GetInt(ShopManager.cashPrefString, 0, true); } }

	static string PopupTitle { get { return Menu.Text("HangarPopupTitle"); } }

	static void StartInHangar(bool billingSupported)
	{
		// Billing support is set before the game starts, and the records are emptied before it
		// too.
		IABAndroid.StandInSetBillingSupported(billingSupported);
		IABAndroid.PurchaseRequests.Clear();
		EtceteraAndroid.ShownAlerts.Clear();
		TestGame.StartToMainMenu();
		Menu.Tap("btnHangar");
	}

	[Fact]
	public void FirstRunCashBuysAnUpgradeOnlyWhenItIsEnoughAndTheSocialRewardPaysOnce()
	{
		StartInHangar(false);
		// 5000 is the first-run start bonus; the restart at the end checks it is not paid again.
		Assert.Equal(5000, Cash);
		Assert.Equal("\n$5,000", Menu.Text("HangarMoney"));

		Menu.Tap("btnAutoCannon");
		// The first upgrade costs 10,000, twice the starting cash, so the tap must be refused.
		Assert.Equal("$10,000", Menu.Text("AutoCannonUpgrade0Cost"));
		Menu.Tap("btnAutoCannonUpgrade0");
		Assert.Equal("Not enough cash", PopupTitle);
		// The refusal offers only an okay button, no yes.
		Assert.Null(GameObject.Find("HangarPopupYes"));
		Menu.Tap("HangarPopupOkay");
		Assert.Null(GameObject.Find("HangarPopupDialog"));
		Assert.Equal(5000, Cash);

		Menu.Tap("btnHangarExtras");
		Menu.Tap("btnDeveloperFacebook");
		// The reward adds 25,000: 5,000 becomes 30,000.
		Assert.Equal(30000, Cash);
		Menu.Tap("btnHangarWeapons");
		Menu.Tap("btnHangarExtras");
		// Reopening the extras tab shows the reward button gone and the next social button
		// instead, so the reward cannot be claimed twice.
		Assert.Null(GameObject.Find("btnDeveloperFacebook"));
		Assert.NotNull(GameObject.Find("btnDeveloperTwitter"));

		Menu.Tap("btnHangarWeapons");
		Menu.Tap("btnAutoCannon");
		Menu.Tap("btnAutoCannonUpgrade0");
		Assert.Equal("Are you sure?", PopupTitle);
		Menu.Tap("HangarPopupYes");
		// 30,000 − 10,000 leaves 20,000, and the next upgrade of that slot now costs 20,000.
		Assert.Equal(20000, Cash);
		Assert.Equal(1, TestGame.Find<InGameSupervisor>("InGameSupervisor").GetUpgradeLevel((int)InGameSupervisor.UpgradableObjects.AutoCannon, 0));
		Assert.Equal("$20,000", Menu.Text("AutoCannonUpgrade0Cost"));

		// the start bonus is paid on the first run only
		Menu.RestartToMainMenu();
		Menu.Tap("btnHangar");
		// Still 20,000: the restart added nothing.
		Assert.Equal(20000, Cash);
	}

	[Fact]
	public void MedalsComeOnlyFromACompletedStorePurchaseAndPayForSkinsModelsAndCash()
	{
		StartInHangar(true);
		// The finally turns billing off again even when an assertion fails, so later tests do not
		// start with it on.
		try
		{
			Menu.Tap("btnHangarExtras");
			Menu.Tap("btnIAP");
			Menu.Tap("btnMedalPack4");
			// Exactly one store request, for the fourth pack.
			string requested = Assert.Single(IABAndroid.PurchaseRequests);
			Assert.EndsWith("medalpack.04", requested);
			Engine.Step(2);
			// Two frames on, still no medals: the request alone pays nothing while the loading
			// wheel shows.
			Assert.Equal("0", Menu.Text("HangarMedals"));
			Assert.NotNull(GameObject.Find("HangarLoadingWheel"));

			// Completing the recorded request pays 150 medals and takes the wheel down.
			IABAndroid.StandInCompletePurchase(requested);
			Assert.Equal("150", Menu.Text("HangarMedals"));
			Assert.Null(GameObject.Find("HangarLoadingWheel"));

			Menu.Tap("btnHangarBack");
			Menu.Tap("btnDropshipSkins");
			Assert.Equal("5 medals", Menu.Text("DropshipSkin_DesertCost"));
			Menu.Tap("btnDropshipSkin_Desert");
			Menu.Tap("HangarPopupYes");
			// 150 − 5 = 145 for the desert skin.
			Assert.Equal("145", Menu.Text("HangarMedals"));
			Assert.Equal("Activated", Menu.Text("DropshipSkin_DesertCost"));
			Assert.Equal(Util.SkinType.Desert, Util.GetCurrentSkinTypeActivated(Util.SkinCategory.DropshipSkin));
			// The hangar model's material is an instance of the skin material, hence the (Clone)
			// suffix Unity gives instances.
			Assert.Equal("DropshipSkin_Desert(Clone)", TestGame.Find<Renderer>("HangarDropshipModel").sharedMaterial.name);

			Menu.Tap("btnHangarBack");
			Menu.Tap("btnHumanChickModels");
			Menu.Tap("btnBikiniGirl");
			Menu.Tap("HangarPopupYes");
			Assert.True(GameManager.Instance.HasPurchasedBikiniGirl);
			Assert.True(GameManager.Instance.IsUsingBikiniGirl);
			// 145 − 50 = 95 for the model.
			Assert.Equal("95", Menu.Text("HangarMedals"));

			Menu.Tap("btnHangarBack");
			Menu.Tap("btnConvertMedals");
			Menu.Tap("btnConvertMedals10");
			Assert.Equal("85", Menu.Text("HangarMedals"));
			// Ten medals (95 → 85) convert at MEDAL_CONVERSION_RATE each, on top of the 5,000
			// start cash.
			Assert.Equal(5000 + 10 * ShopManager.MEDAL_CONVERSION_RATE, Cash);
		}
		finally
		{
			IABAndroid.StandInSetBillingSupported(false);
		}
	}

	[Fact]
	public void WithoutMedalsOrAStoreNothingIsBought()
	{
		StartInHangar(false);
		Menu.Tap("btnHangarExtras");
		Menu.Tap("btnIAP");
		Menu.Tap("btnMedalPack1");
		// Without billing no request is sent; the alert's second field holds the message.
		Assert.Empty(IABAndroid.PurchaseRequests);
		Assert.Equal("Market not reachable", EtceteraAndroid.ShownAlerts[0][1]);

		// a purchase the game did not ask for gives nothing
		IABAndroid.StandInCompletePurchase("other.medalpack.05");
		// Read from Util, not the HUD, so no medal was credited even silently.
		Assert.Equal(0, Util.GetTotalMedalsCount());

		Menu.Tap("btnHangarBack");
		Menu.Tap("btnHazmatSkins");
		Menu.Tap("btnHazmatSkin_Jungle");
		Assert.Equal("Not enough medals", PopupTitle);
		// yes offers the medal packs instead of buying
		Menu.Tap("HangarPopupYes");
		Assert.False(Util.HasBoughtSkin(Util.SkinCategory.HazmatSkin, Util.SkinType.Jungle));
		Assert.Equal("BUY MEDALS", Menu.Text("ShopPanelExtrasHeading"));

		Menu.Tap("btnHangarBack");
		Menu.Tap("btnHumanChickModels");
		Menu.Tap("btnCheerleader");
		Assert.Equal("Not enough medals", PopupTitle);
		// No declines the offer; the model stays unbought.
		Menu.Tap("HangarPopupNo");
		Assert.False(GameManager.Instance.HasPurchasedCheerleader);

		Menu.Tap("btnHangarBack");
		Menu.Tap("btnConvertMedals");
		Menu.Tap("btnConvertMedals1");
		Assert.Equal("Not enough medals", PopupTitle);
		// The failed conversion leaves cash at the 5,000 start bonus.
		Assert.Equal(5000, Cash);
	}
}
