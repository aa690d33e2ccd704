using UnityEngine;
using Xunit;

public class MenuPartShopTests
{
	static int Cash { get { return SecurePlayerPrefs.GetInt(ShopManager.cashPrefString, 0, true); } }

	static string PopupTitle { get { return MenuPart.Text("HangarPopupTitle"); } }

	static void StartInHangar(bool billingSupported)
	{
		IABAndroid.StandInSetBillingSupported(billingSupported);
		IABAndroid.PurchaseRequests.Clear();
		EtceteraAndroid.ShownAlerts.Clear();
		TestGame.StartToMainMenu();
		MenuPart.Tap("btnHangar");
	}

	[Fact]
	public void FirstRunCashBuysAnUpgradeOnlyWhenItIsEnoughAndTheSocialRewardPaysOnce()
	{
		StartInHangar(false);
		Assert.Equal(5000, Cash);
		Assert.Equal("\n$5,000", MenuPart.Text("HangarMoney"));

		MenuPart.Tap("btnAutoCannon");
		Assert.Equal("$10,000", MenuPart.Text("AutoCannonUpgrade0Cost"));
		MenuPart.Tap("btnAutoCannonUpgrade0");
		Assert.Equal("Not enough cash", PopupTitle);
		Assert.Null(GameObject.Find("HangarPopupYes"));
		MenuPart.Tap("HangarPopupOkay");
		Assert.Null(GameObject.Find("HangarPopupDialog"));
		Assert.Equal(5000, Cash);

		MenuPart.Tap("btnHangarExtras");
		MenuPart.Tap("btnDeveloperFacebook");
		Assert.Equal(30000, Cash);
		MenuPart.Tap("btnHangarWeapons");
		MenuPart.Tap("btnHangarExtras");
		Assert.Null(GameObject.Find("btnDeveloperFacebook"));
		Assert.NotNull(GameObject.Find("btnDeveloperTwitter"));

		MenuPart.Tap("btnHangarWeapons");
		MenuPart.Tap("btnAutoCannon");
		MenuPart.Tap("btnAutoCannonUpgrade0");
		Assert.Equal("Are you sure?", PopupTitle);
		MenuPart.Tap("HangarPopupYes");
		Assert.Equal(20000, Cash);
		Assert.Equal(1, TestGame.Find<InGameSupervisor>("InGameSupervisor").GetUpgradeLevel((int)InGameSupervisor.UpgradableObjects.AutoCannon, 0));
		Assert.Equal("$20,000", MenuPart.Text("AutoCannonUpgrade0Cost"));

		// the start bonus is paid on the first run only
		MenuPart.RestartToMainMenu();
		MenuPart.Tap("btnHangar");
		Assert.Equal(20000, Cash);
	}

	[Fact]
	public void MedalsComeOnlyFromACompletedStorePurchaseAndPayForSkinsModelsAndCash()
	{
		StartInHangar(true);
		try
		{
			MenuPart.Tap("btnHangarExtras");
			MenuPart.Tap("btnIAP");
			MenuPart.Tap("btnMedalPack4");
			string requested = Assert.Single(IABAndroid.PurchaseRequests);
			Assert.EndsWith("medalpack.04", requested);
			Engine.Step(2);
			Assert.Equal("0", MenuPart.Text("HangarMedals"));
			Assert.NotNull(GameObject.Find("HangarLoadingWheel"));

			IABAndroid.StandInCompletePurchase(requested);
			Assert.Equal("150", MenuPart.Text("HangarMedals"));
			Assert.Null(GameObject.Find("HangarLoadingWheel"));

			MenuPart.Tap("btnHangarBack");
			MenuPart.Tap("btnDropshipSkins");
			Assert.Equal("5 medals", MenuPart.Text("DropshipSkin_DesertCost"));
			MenuPart.Tap("btnDropshipSkin_Desert");
			MenuPart.Tap("HangarPopupYes");
			Assert.Equal("145", MenuPart.Text("HangarMedals"));
			Assert.Equal("Activated", MenuPart.Text("DropshipSkin_DesertCost"));
			Assert.Equal(Util.SkinType.Desert, Util.GetCurrentSkinTypeActivated(Util.SkinCategory.DropshipSkin));
			Assert.Equal("DropshipSkin_Desert(Clone)", TestGame.Find<Renderer>("HangarDropshipModel").sharedMaterial.name);

			MenuPart.Tap("btnHangarBack");
			MenuPart.Tap("btnHumanChickModels");
			MenuPart.Tap("btnBikiniGirl");
			MenuPart.Tap("HangarPopupYes");
			Assert.True(GameManager.Instance.HasPurchasedBikiniGirl);
			Assert.True(GameManager.Instance.IsUsingBikiniGirl);
			Assert.Equal("95", MenuPart.Text("HangarMedals"));

			MenuPart.Tap("btnHangarBack");
			MenuPart.Tap("btnConvertMedals");
			MenuPart.Tap("btnConvertMedals10");
			Assert.Equal("85", MenuPart.Text("HangarMedals"));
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
		MenuPart.Tap("btnHangarExtras");
		MenuPart.Tap("btnIAP");
		MenuPart.Tap("btnMedalPack1");
		Assert.Empty(IABAndroid.PurchaseRequests);
		Assert.Equal("Market not reachable", EtceteraAndroid.ShownAlerts[0][1]);

		// a purchase the game did not ask for gives nothing
		IABAndroid.StandInCompletePurchase("other.medalpack.05");
		Assert.Equal(0, Util.GetTotalMedalsCount());

		MenuPart.Tap("btnHangarBack");
		MenuPart.Tap("btnHazmatSkins");
		MenuPart.Tap("btnHazmatSkin_Jungle");
		Assert.Equal("Not enough medals", PopupTitle);
		// yes offers the medal packs instead of buying
		MenuPart.Tap("HangarPopupYes");
		Assert.False(Util.HasBoughtSkin(Util.SkinCategory.HazmatSkin, Util.SkinType.Jungle));
		Assert.Equal("BUY MEDALS", MenuPart.Text("ShopPanelExtrasHeading"));

		MenuPart.Tap("btnHangarBack");
		MenuPart.Tap("btnHumanChickModels");
		MenuPart.Tap("btnCheerleader");
		Assert.Equal("Not enough medals", PopupTitle);
		MenuPart.Tap("HangarPopupNo");
		Assert.False(GameManager.Instance.HasPurchasedCheerleader);

		MenuPart.Tap("btnHangarBack");
		MenuPart.Tap("btnConvertMedals");
		MenuPart.Tap("btnConvertMedals1");
		Assert.Equal("Not enough medals", PopupTitle);
		Assert.Equal(5000, Cash);
	}
}
