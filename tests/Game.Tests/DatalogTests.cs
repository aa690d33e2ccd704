using UnityEngine;
using Xunit;

public class MenuPartDatalogTests
{
	[Fact]
	public void DatalogShowsTheFirstEntryThenTheChosenOneInEnglish()
	{
		TestGame.StartToMainMenu();
		MenuPart.Tap("btnDatalog");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Menu_Datalog" && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
		Engine.Step(2);

		Assert.Equal("DATALOG", MenuPart.Text("DatalogTitle"));
		Assert.Equal("Rail Gun", TestGame.Find<UIListItemContainer>("entryRAILGUN").Text);
		Assert.Equal("40mm Auto Cannon", MenuPart.Text("DatalogItemName"));
		Assert.NotNull(GameObject.Find("ModelAUTOCANNON"));
		Assert.Null(GameObject.Find("ModelRAILGUN"));

		MenuPart.Tap("DatalogRAILGUN");
		Assert.Equal("Rail Gun", MenuPart.Text("DatalogItemName"));
		Assert.Equal("Fires bolts at very high speed.", MenuPart.Text("DatalogItemDescription"));
		Assert.Null(GameObject.Find("ModelAUTOCANNON"));
		Assert.NotNull(GameObject.Find("ModelRAILGUN"));
		Assert.Equal(1f, TestGame.Find<PackedSprite>("HighlightRAILGUN").Color.a);
		Assert.Equal(0f, TestGame.Find<PackedSprite>("HighlightAUTOCANNON").Color.a);

		MenuPart.Tap("btnDatalogBack");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
	}
}
