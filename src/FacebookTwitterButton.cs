using UnityEngine;

/// <summary>
/// Hangar button that sends the player to a social page (like on Facebook, follow on Twitter) and
/// pays a one-off reward through ShopManager.AddMoney the first time it is used. Use is kept in
/// PlayerPrefs, and ShopPanels leaves used buttons out of the selection list.
/// </summary>
public class FacebookTwitterButton : MonoBehaviour
{
	public enum SocialTarget
	{
		DeveloperFacebook = 0,
		DeveloperTwitter,
		PublisherFacebook,
		PublisherTwitter,
		LorriTec
	}

	private const string USED_PLAYER_PREFS_PREFIX = "socialOptionUsed.";
	private const string TWITTER_URL = "https://twitter.com/";

	public SocialTarget m_SocialTarget;
	public ShopManager m_ShopManager;

	private string UsedPlayerPrefsKey
	{
		get { return USED_PLAYER_PREFS_PREFIX + m_SocialTarget.ToString(); }
	}

	/// <summary>
	/// True once this target's reward has been paid.
	/// </summary>
	public bool HasUsedOption()
	{
		return PlayerPrefs.GetInt(UsedPlayerPrefsKey, 0) == 1;
	}

	/// <summary>
	/// The page this button opens; LorriTec has none.
	/// </summary>
	public string TargetUrl
	{
		get
		{
			switch (m_SocialTarget)
			{
				case SocialTarget.DeveloperFacebook:
					return Constants.BLOWFISH_FACEBOOK;
				case SocialTarget.DeveloperTwitter:
					return TWITTER_URL + Constants.BLOWFISH_TWITTER_USERNAME;
				case SocialTarget.PublisherFacebook:
					return Constants.CRESCENT_MOON_FACEBOOK;
				case SocialTarget.PublisherTwitter:
					return TWITTER_URL + Constants.CRESCENT_MOON_TWITTER_USERNAME;
				default:
					return string.Empty;
			}
		}
	}

	// Used when the button is clicked: opens the page and pays the reward once.
	private void OnClick()
	{
		string url = TargetUrl;
		if (url.Length > 0)
		{
			Application.OpenURL(url);
		}

		if (!HasUsedOption())
		{
			PlayerPrefs.SetInt(UsedPlayerPrefsKey, 1);
			PlayerPrefs.Save();
			m_ShopManager.AddMoney(this);
		}
	}
}
