/*
 * Loads the datalog scene from the main menu and walks through its pages. A page opens on its
 * first entry. Tapping an entry swaps in that entry's name, description, model and highlight. Each
 * Escape steps back one level until the main menu loads again. ControllerButtonChoiceManager's
 * m_CurrentScreen follows which page is open.
 */
using UnityEngine;
using Xunit;

public class DatalogTests
{
	[Fact]
	public void ADatalogPageShowsItsFirstEntryThenTheChosenOneInEnglishAndEscapeGoesBackAPageAtATime()
	{
		TestGame.StartToMainMenu();
		Menu.Tap("btnDatalog");
		// The test waits up to 300 frames for the scene name to change and for the level loader to
		// finish.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Menu_Datalog" && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
		Engine.Step(2);
		ControllerButtonChoiceManager chooser = TestGame.Find<ControllerButtonChoiceManager>("ControllerButtonChoiceManager");
		Assert.Equal("DATALOG", Menu.Text("DatalogTitle"));
		// Entries such as the rail gun exist only once their page has been opened.
		Assert.Null(GameObject.Find("entryRAILGUN"));

		Menu.Tap("btnDatalogSalvation");
		Engine.Step(1);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.DatalogSalvation, chooser.m_CurrentScreen);
		Assert.Equal("Rail Gun", TestGame.Find<UIListItemContainer>("entryRAILGUN").Text);
		// Before any entry is tapped, the Salvation page shows its first entry, Dropship, along
		// with its model.
		Assert.Equal("Dropship", Menu.Text("DatalogItemName"));
		Assert.NotNull(GameObject.Find("ModelDROPSHIP"));
		Assert.Null(GameObject.Find("ModelRAILGUN"));

		Menu.Tap("DatalogRAILGUN");
		Assert.Equal("Rail Gun", Menu.Text("DatalogItemName"));
		Assert.Equal("Fires bolts at very high speed.", Menu.Text("DatalogItemDescription"));
		Assert.Null(GameObject.Find("ModelDROPSHIP"));
		Assert.NotNull(GameObject.Find("ModelRAILGUN"));
		// Only the chosen entry's highlight is opaque; the others are at alpha 0.
		Assert.Equal(1f, TestGame.Find<PackedSprite>("HighlightRAILGUN").Color.a);
		Assert.Equal(0f, TestGame.Find<PackedSprite>("HighlightDROPSHIP").Color.a);

		Program.Run("press Escape");
		Engine.Step(2);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.DatalogMain, chooser.m_CurrentScreen);
		Assert.Null(GameObject.Find("ModelRAILGUN"));
		Assert.NotNull(GameObject.Find("btnDatalogXenos"));

		// Each page shows its own item: Walker on the Xenos page is not the Humanity page's.
		TestGame.Run("tap btnDatalogHumanity", "frames 1", "press Escape", "frames 2", "tap btnDatalogXenos", "frames 1", "tap DatalogWALKER", "press Escape", "frames 2", "tap btnDatalogHumanity", "frames 1");
		// The Humanity page still shows its own first item, even though Walker was picked on the
		// Xenos page.
		Assert.Equal("Civilian in Hazmat Suit", Menu.Text("DatalogItemName"));
		Program.Run("press Escape");
		Engine.Step(2);
		// This Escape comes from the datalog's main page, so it leaves the scene and returns to
		// the main menu.
		Program.Run("press Escape");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
	}
}
