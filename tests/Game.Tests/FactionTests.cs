/*
 * Drives the options' user details popup and the faction dialog against the test server. A faction
 * with a passcode asks for it, rejects a wrong one and joins with the right one. An unknown name
 * is offered for creation and gets a generated passcode, and an empty name leaves the faction.
 * Each step waits for the dialog panel, then checks both the on-screen details and the server's
 * user and team records. The class saves the device identifier when it is built and restores it in
 * Dispose, because Leaderboards.NewDevice replaces it.
 */
using System;
using UnityEngine;
using Xunit;

public class FactionTests : IDisposable
{
	/// <summary>
	/// xUnit builds the class before the test body runs, so this still holds the identifier from
	/// before NewDevice changes it.
	/// </summary>
	readonly string m_Device = SystemInfo.deviceUniqueIdentifier;

	public void Dispose()
	{
		SystemInfo.deviceUniqueIdentifier = m_Device;
	}

	/// <summary>The options' user details: the faction field is changed and saved.</summary>
	static void SaveFaction(string factionName)
	{
		// The options panel must already be open. Only the second text field, the faction, is
		// changed, so the saved name stays as it was.
		Leaderboards.Tap("btnUserDetails");
		scrPopupDialog popup = Scenes.Popup();
		Assert.True(popup.dialog.activeInHierarchy);
		popup.m_TextField2.Text = factionName;
		Leaderboards.Tap("btnPopupYes");
	}

	[Fact]
	public void UserDetailsJoinAFactionWithItsPasscodeAfterAWrongOneCreateAnUnknownOneAndLeave()
	{
		// The tag makes both faction names unique on the shared server.
		string tag = Leaderboards.NewDevice();
		string red = "Red" + tag, blue = "Blue" + tag;
		// Red is created with passcode 1234. Blue is never added, so it is later offered for
		// creation.
		TestGame.Server.AddTeam(red, "1234");

		TestGame.StartToMainMenu();
		string userId = GameManager.Instance.UserID;
		FactionDialogScript faction = Scenes.FactionDialog();
		Leaderboards.Tap("btnOptions");
		Leaderboards.Tap("btnUserDetails");
		// The name and the faction go out in the same save.
		Scenes.Popup().m_TextField.Text = "Fay";
		Scenes.Popup().m_TextField2.Text = red;
		Leaderboards.Tap("btnPopupYes");

		// The faction wants a passcode: asked for it, with no error yet.
		Assert.True(TestGame.Until(() => faction.m_JoiningFactionParent.activeInHierarchy), "[" + faction.m_Title.Text + "] " + Leaderboards.Requests(userId));
		Assert.Equal(red, faction.m_JoiningFactionName.Text);
		Assert.True(faction.m_JoiningFactionError.IsHidden());

		// A wrong passcode is refused with its message.
		faction.m_JoiningFactionPasscodeField.Text = "9999";
		Leaderboards.Tap("btnFactionYes");
		Assert.True(TestGame.Until(() => faction.m_JoiningFactionParent.activeInHierarchy && !faction.m_JoiningFactionError.IsHidden()));
		Assert.Equal("Incorrect passcode. Please try again.", faction.m_JoiningFactionError.Text);
		// After the wrong passcode, the server still has the user in no team.
		Assert.Null(TestGame.Server.GetUser(userId).Team);

		// The right one joins.
		faction.m_JoiningFactionPasscodeField.Text = "1234";
		Leaderboards.Tap("btnFactionYes");
		Assert.True(TestGame.Until(() => faction.m_FactionJoinedParent.activeInHierarchy));
		Assert.Equal("1234", faction.m_FactionJoinedPasscode.Text);
		Leaderboards.Tap("btnFactionOk");
		// Ok closes the dialog, and the options details now show the joined faction and its
		// passcode.
		Assert.False(faction.m_Dialog.activeInHierarchy);
		Assert.Equal(red, TestGame.Find<SpriteText>("UserDetailsFaction").Text);
		Assert.Equal("1234", TestGame.Find<SpriteText>("UserDetailsPasscode").Text);
		Assert.Equal(red, TestGame.Server.GetUser(userId).Team.Name);
		Assert.Equal("Fay", TestGame.Server.GetUser(userId).Name);

		// An unknown faction is offered for creation, and created with a passcode of its own.
		SaveFaction(blue);
		Assert.True(TestGame.Until(() => faction.m_CreatingFactionParent.activeInHierarchy));
		Assert.Equal(blue, faction.m_CreatingFactionFactionName.Text);
		Leaderboards.Tap("btnFactionYes");
		Assert.True(TestGame.Until(() => faction.m_FactionJoinedParent.activeInHierarchy));
		string passcode = faction.m_FactionJoinedPasscode.Text;
		// The new faction's passcode is nine digits. The same value is shown in the details and
		// stored on the server.
		Assert.Matches("^[0-9]{9}$", passcode);
		Leaderboards.Tap("btnFactionOk");
		Assert.Equal(blue, GameManager.Instance.FactionName);
		Assert.Equal(passcode, TestGame.Find<SpriteText>("UserDetailsPasscode").Text);
		Assert.Equal(passcode, TestGame.Server.GetTeam(blue).Passcode);
		Assert.Equal(blue, TestGame.Server.GetUser(userId).Team.Name);

		// An empty faction name leaves it; the details show that when the options are opened next.
		SaveFaction(string.Empty);
		// Leaving is confirmed both on the server and in GameManager. The details only show it
		// after the options panel is closed and opened again.
		Assert.True(TestGame.Until(() => TestGame.Server.GetUser(userId).Team == null && !GameManager.Instance.IsInFaction));
		Leaderboards.Tap("btnOptionsBack");
		Leaderboards.Tap("btnOptions");
		Assert.Equal(string.Empty, TestGame.Find<SpriteText>("UserDetailsFaction").Text);
		Assert.Equal(string.Empty, TestGame.Find<SpriteText>("UserDetailsPasscode").Text);
	}
}
