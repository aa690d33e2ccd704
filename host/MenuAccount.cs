using System.Collections.Generic;
using UnityEngine;

// The main menu's account part: the arrows of the shared popup's region list, the player's details
// on the options panel (ChangeUserDetailsButton) and the news ticker (TextScroller).
public static partial class Scenes
{
	static partial void BuildMenuAccount(GameObject menu)
	{
		scrPopupDialog popup = Popup();

		// The region list is stepped through with two arrows (scrPopupDialog.MoveLeft/MoveRight). Like
		// the rest of the dialog they stay hidden until ShowDialog brings the region select in.
		GameObject regionSelect = popup.m_RegionSelectParent;
		Button("btnRegionLeft", popup, "MoveLeft", regionSelect).gameObject.SetActive(false);
		Button("btnRegionRight", popup, "MoveRight", regionSelect).gameObject.SetActive(false);

		// The options panel shows the name, region, faction and passcode; its button opens the popup
		// to edit them.
		UIPanel options = Panel("pnlOptions");
		ChangeUserDetailsButton details = Add<ChangeUserDetailsButton>("UserDetails", options.gameObject);
		details.m_PopupDialog = popup;
		details.m_FactionDialog = FactionDialog();
		details.m_UsernameText = Add<SpriteText>("UserDetailsName", details.gameObject);
		details.m_RegionText = Add<SpriteText>("UserDetailsRegion", details.gameObject);
		details.m_FactionText = Add<SpriteText>("UserDetailsFaction", details.gameObject);
		details.m_PasscodeText = Add<SpriteText>("UserDetailsPasscode", details.gameObject);
		Button("btnUserDetails", details, "OnUserInfoPressed", details.gameObject);

		// The news ticker on the main menu: a hidden text it clones for every message, and the parent
		// of the copies that fill its width.
		TextScroller ticker = Add<TextScroller>("NewsTicker", menu);
		ticker.m_TextEntries = new List<string>();
		ticker.m_SpriteTextToClone = Add<SpriteText>("NewsTickerText", ticker.gameObject);
		ticker.m_DuplicateSpriteTextsParent = new GameObject("NewsTickerCopies");
		ticker.m_DuplicateSpriteTextsParent.transform.parent = ticker.transform;
	}
}
