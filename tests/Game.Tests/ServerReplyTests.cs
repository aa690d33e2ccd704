/*
 * Tests how replies from the in-process game server reach the game. Messages queued on the server
 * must show on the main menu's news ticker, except the first entry of the skip list. A refused
 * login, seen through GameManager's error delegate, must be followed by the account being created
 * on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Replies of the game server as GameManager hands them on: the news ticker's messages, and an error.
/// </summary>
public class ServerReplyTests
{
	[Fact]
	public void NewsTickerShowsTheServersMessagesButNotTheSkippedOne()
	{
		// The random suffix makes the message unique, so no ticker text from another test can
		// satisfy the wait.
		string news = "News " + Guid.NewGuid().ToString("N");
		TestGame.Server.AddMessage(news);
		TestGame.Server.AddMessage(Constants.APPLICATION_MESSAGES_TO_SKIP[0]);
		TestGame.StartToMainMenu();

		GameObject ticker = GameObject.Find("NewsTicker");
		// Reads the ticker's texts again on every call, so the waits see messages that arrive in
		// later frames.
		Func<IEnumerable<string>> shown = () => ticker.GetComponentsInChildren<SpriteText>().Select(t => t.Text);
		Assert.True(TestGame.Until(() => shown().Contains(news)));
		// Checked only after the shown message arrived, so the skipped one had the same time to
		// appear.
		Assert.DoesNotContain(Constants.APPLICATION_MESSAGES_TO_SKIP[0], shown());
	}

	[Fact]
	public void RefusedLoginReachesTheErrorDelegateAndTheAccountIsCreatedInstead()
	{
		string userId = AccountTests.StartWithStoredAccount("Vasquez", ServerManager.RegionName.Europe);
		List<string> loginErrors = new List<string>();
		GameManager.Instance.ServerResponseErrorDelegate += (sso, response, error) =>
		{
			// Only login failures are collected; errors for other message types are ignored.
			if (sso.MessageType == ServerMessageType.UserLogin) loginErrors.Add(response);
		};

		Assert.True(TestGame.Until(() => loginErrors.Count > 0));
		// Error ID 10 is the refusal; the next wait then checks that the account was created on
		// the server.
		Assert.Equal(10, ServerManager.ParseServerError(loginErrors[0]).ErrorID);
		Assert.True(TestGame.Until(() => TestGame.Server.GetUser(userId) != null));
		Assert.Equal("Vasquez", TestGame.Server.GetUser(userId).Name);
	}
}
