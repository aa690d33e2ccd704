using UnityEngine;
using Xunit;

public class ChallengesScreenTests
{
	static ChallengeItemContainer Row(UIScrollList list, int index)
	{
		ChallengeItemContainer row = list.GetItem(index).gameObject.GetComponent<ChallengeItemContainer>();
		return row;
	}

	[Fact]
	public void ChallengesShowTheirProgressAndRewardsAFinishedOneIsReplacedAndErasingStartsThemOver()
	{
		TestGame.StartToMainMenu();
		Engine.Step();
		Assert.Equal("0/50 total kills", TestGame.Find<SpriteText>("Challenge1Desc").Text);

		// Progress saved on the device: 20 of the 50 kills, and all 5 saves of the second challenge.
		PlayerPrefs.SetInt("ChallengeMgr.challengeStatus0", 20);
		PlayerPrefs.SetInt("ChallengeMgr.challengeStatus1", 5);
		Leaderboards.Restart();
		Assert.Equal("20/50 total kills", TestGame.Find<SpriteText>("Challenge1Desc").Text);
		// The finished one is still shown, done, with its reward, until the next challenge takes its place.
		GameObject second = GameObject.Find("Challenge2Desc");
		Assert.Equal("Save 5/5 humans", second.GetComponent<SpriteText>().Text);
		Assert.Equal(1, second.GetComponentInChildren<UIStateToggleBtn>().StateNum);
		Assert.Equal("+500", second.transform.Find("ChallengeReward").GetComponent<SpriteText>().Text);
		Assert.True(second.transform.Find("ChallengeReward").gameObject.activeInHierarchy);

		// The missions screen: the current three, and the list of all thirteen from the resources.
		Leaderboards.Tap("btnLeaderboards");
		Leaderboards.Tap("btnMissions");
		Assert.Equal("20/50 total kills", TestGame.Find<SpriteText>("lblMissionCurrent1").Text);
		UIScrollList list = TestGame.Find<UIScrollList>("ChallengesScrollList");
		Assert.True(TestGame.Until(() => list.Count == 13));
		Engine.Step();
		Assert.Equal("1", Row(list, 0).m_ChallengeId.Text);
		Assert.EndsWith("$250 " + I18n.GetI18nStringFromTag("RAZOR_BUCKS"), Row(list, 0).m_ChallengeName.Text);
		Assert.Equal(Color.white, Row(list, 0).m_ChallengeName.Color); // current
		Assert.Equal(1, Row(list, 1).m_CompleteBtn.StateNum); // done
		Assert.Equal(Color.white, Row(list, 3).m_ChallengeName.Color); // took the finished one's place
		Assert.Equal(0, Row(list, 3).m_CompleteBtn.StateNum);
		Assert.NotEqual(Color.white, Row(list, 4).m_ChallengeName.Color);

		// Erasing the progress starts the challenges over on the next start.
		Leaderboards.Tap("btnEraseChallengeProgress");
		Leaderboards.Restart();
		Assert.Equal("0/50 total kills", TestGame.Find<SpriteText>("Challenge1Desc").Text);
		Assert.Equal("Save 0/5 humans", TestGame.Find<SpriteText>("Challenge2Desc").Text);

		// A player who has finished all thirteen still gets the challenges shown, all done.
		for (int i = 0; i < 13; i++) PlayerPrefs.SetInt("ChallengeMgr.challengeStatus" + i, 100000);
		Leaderboards.Restart();
		Assert.Equal("50/50 total kills", TestGame.Find<SpriteText>("Challenge1Desc").Text);
		Assert.Equal(1, GameObject.Find("Challenge3Desc").GetComponentInChildren<UIStateToggleBtn>().StateNum);
	}
}
