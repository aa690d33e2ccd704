using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On-screen announcements ("Achievement Unlocked", pickups grabbed...). Messages are queued per
/// channel and shown one after another, each for m_DisplayTime seconds; the shown text goes to
/// m_AnnouncementText when one is assigned.
/// </summary>
public class MessageManager : MonoBehaviour
{
	public float m_DisplayTime = 2.0f;
	// Label that shows the current message of the "Announcements" channel, if any.
	public SpriteText m_AnnouncementText;
	public string m_DisplayedChannel = "Announcements";

	private static MessageManager m_Instance;

	private class Channel
	{
		public Queue<string> m_Pending = new Queue<string>();
		public string m_Current;
		public float m_CurrentShownTime;
	}

	private Dictionary<string, Channel> m_Channels = new Dictionary<string, Channel>();

	/// <summary>
	/// Uses the manager already in a scene, or creates one on its own object.
	/// </summary>
	public static MessageManager Instance()
	{
		if (m_Instance == null)
		{
			m_Instance = (MessageManager)FindObjectOfType(typeof(MessageManager));

			if (m_Instance == null)
			{
				GameObject singletonObject = new GameObject("MessageManager");
				singletonObject.AddComponent(typeof(MessageManager));
				m_Instance = singletonObject.GetComponent<MessageManager>();
			}
		}

		return m_Instance;
	}

	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}

		m_Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Queues a message on a channel. It is shown once the messages queued before it have had
	/// their time.
	/// </summary>
	public void Message(string a_Channel, string a_Text)
	{
		Debug.Log("[" + a_Channel + "] " + a_Text);

		Channel channel = GetChannel(a_Channel);
		channel.m_Pending.Enqueue(a_Text);

		if (channel.m_Current == null)
		{
			ShowNext(a_Channel, channel);
		}
	}

	void Update()
	{
		foreach (KeyValuePair<string, Channel> pair in m_Channels)
		{
			Channel channel = pair.Value;
			if (channel.m_Current != null && Time.realtimeSinceStartup - channel.m_CurrentShownTime >= m_DisplayTime)
			{
				ShowNext(pair.Key, channel);
			}
		}
	}

	private Channel GetChannel(string a_Channel)
	{
		Channel channel;
		if (!m_Channels.TryGetValue(a_Channel, out channel))
		{
			channel = new Channel();
			m_Channels[a_Channel] = channel;
		}
		return channel;
	}

	private void ShowNext(string a_ChannelName, Channel a_Channel)
	{
		a_Channel.m_Current = (a_Channel.m_Pending.Count > 0) ? a_Channel.m_Pending.Dequeue() : null;
		a_Channel.m_CurrentShownTime = Time.realtimeSinceStartup;

		if (m_AnnouncementText != null && a_ChannelName == m_DisplayedChannel)
		{
			m_AnnouncementText.Text = (a_Channel.m_Current != null) ? a_Channel.m_Current : string.Empty;
		}
	}
}
