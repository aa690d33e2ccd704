// Stand-in for the EZ GUI / SpriteManager 2 UI kit (Above and Beyond Software): sprites, text,
// buttons, toggles, sliders, text fields, progress bars, scroll lists, panels and screen placement.
// Only the members the game calls. Controls hold their text, value, state and items; Tap() does
// what a finger tap on a control does in EZ GUI (the host and tests call it).
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	GameObject gameObject { get; }
}

public interface IUIListObject : IUIObject
{
}

/// <summary>A rectangle in 3D space (clipping area of text); built from a screen-plane Rect.</summary>
public struct Rect3D
{
	public Rect rect;

	public Rect3D(Rect r)
	{
		rect = r;
	}
}

public class SpriteRoot : MonoBehaviour
{
	public Camera renderCamera;
	public float width = 1f;
	protected Color m_Color = Color.white;
	protected bool m_Hidden;

	// A sprite that comes on is in the UI camera's view: its renderer becomes visible and the scripts
	// on its object get OnBecameVisible (OnBecameInvisible when it goes off), as the engine sends them.
	protected virtual void OnEnable()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.enabled && !m_Hidden && !r.isVisible)
		{
			r.isVisible = true;
			gameObject.SendMessage("OnBecameVisible", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnDisable()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.isVisible)
		{
			r.isVisible = false;
			gameObject.SendMessage("OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public Color Color
	{
		get { return m_Color; }
		set { SetColor(value); }
	}

	public virtual void SetColor(Color c)
	{
		m_Color = c;
	}

	public virtual void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = !tf;
		}
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}

	public void SetSize(float w, float h)
	{
		width = w;
	}
}

public class SpriteBase : SpriteRoot
{
	public int defaultAnim;
	protected int m_CurAnim = -1;

	public void PlayAnim(int index)
	{
		m_CurAnim = index;
	}

	public void DoAnim(int index)
	{
		if (m_CurAnim != index)
		{
			PlayAnim(index);
		}
	}
}

public class PackedSprite : SpriteBase
{
}

/// <summary>
/// Shared base of the pressable controls: enabled flag, the method invoked on a tap, value-changed
/// delegates and the control's label.
/// </summary>
public class AutoSpriteControlBase : SpriteBase, IUIObject
{
	public bool controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public float delay;
	protected EZValueChangedDelegate m_ChangeDelegate;
	protected string m_Text = string.Empty;

	public virtual string Text
	{
		get { return m_Text; }
		set
		{
			m_Text = value;
			SpriteText label = GetComponentInChildren<SpriteText>();
			if (label != null)
			{
				label.Text = value;
			}
		}
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_ChangeDelegate += del;
	}

	protected void RaiseValueChanged()
	{
		if (m_ChangeDelegate != null)
		{
			m_ChangeDelegate(this);
		}
	}

	/// <summary>
	/// Stand-in for a finger tap: when the control is enabled, not hidden and its object active, it does its own part
	/// (toggle, panel change, list selection), then invokes its method on its script and raises its
	/// value-changed delegates. Returns whether the tap was taken.
	/// </summary>
	public bool Tap()
	{
		if (!CanTouch)
		{
			return false;
		}
		OnTapped();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
		RaiseValueChanged();
		return true;
	}

	protected virtual void OnTapped()
	{
	}

	/// <summary>Whether a finger can work the control: enabled, not hidden and its object active.</summary>
	protected bool CanTouch
	{
		get { return controlIsEnabled && !IsHidden() && gameObject.activeInHierarchy; }
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED,
		DOWN,
		DIR_FORWARD
	}

	protected CONTROL_STATE m_CtrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_CtrlState; }
	}

	public void SetState(int s)
	{
		m_CtrlState = (CONTROL_STATE)s;
	}

	protected bool m_Held;

	/// <summary>
	/// Stand-in for a finger put down on the button and kept there: the button is ACTIVE and, as a
	/// held button repeats, its method is invoked every frame until Release. Returns whether the
	/// press was taken.
	/// </summary>
	public bool Hold()
	{
		if (!CanTouch)
		{
			return false;
		}
		m_Held = true;
		m_CtrlState = CONTROL_STATE.ACTIVE;
		return true;
	}

	/// <summary>Stand-in for the finger lifted off the button: it is NORMAL again.</summary>
	public void Release()
	{
		m_Held = false;
		m_CtrlState = CONTROL_STATE.NORMAL;
	}

	void Update()
	{
		if (m_Held && scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
	}
}

public class UIListItem : UIButton, IUIListObject
{
	internal UIScrollList m_List;

	protected override void OnTapped()
	{
		if (m_List != null)
		{
			m_List.SelectedItem = this;
		}
	}
}

public class UIBtnChangePanel : UIButton
{
	public enum ChangeType
	{
		BringIn,
		BringInForward,
		BringInBack,
		BringInImmediate,
		Dismiss,
		DismissCurrent,
		DismissImmediate,
		Toggle,
		MoveForward,
		MoveBack
	}

	public UIPanelManager panelManager;
	public string panel = string.Empty;
	public ChangeType changeType = ChangeType.BringIn;

	protected override void OnTapped()
	{
		UIPanelManager mgr = panelManager != null ? panelManager : UIPanelManager.instance;
		if (mgr == null)
		{
			return;
		}
		bool isCurrent = mgr.CurrentPanel != null && string.Equals(mgr.CurrentPanel.name, panel, StringComparison.CurrentCultureIgnoreCase);
		switch (changeType)
		{
		case ChangeType.BringIn: mgr.BringIn(panel); break;
		case ChangeType.BringInForward: mgr.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards); break;
		case ChangeType.BringInBack: mgr.BringIn(panel, UIPanelManager.MENU_DIRECTION.Backwards); break;
		case ChangeType.BringInImmediate: mgr.BringInImmediate(panel); break;
		case ChangeType.Dismiss: if (isCurrent) mgr.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards); break;
		case ChangeType.DismissCurrent: mgr.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards); break;
		case ChangeType.DismissImmediate: mgr.DismissImmediate(UIPanelManager.MENU_DIRECTION.Forwards); break;
		case ChangeType.Toggle: if (isCurrent) mgr.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards); else mgr.BringIn(panel); break;
		case ChangeType.MoveForward: mgr.MoveForward(); break;
		case ChangeType.MoveBack: mgr.MoveBack(); break;
		}
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	/// <summary>Names of the toggle's states, in order; a tap moves to the next, wrapping.</summary>
	public string[] states = { "On", "Off" };
	protected int m_StateNum;

	public int StateNum
	{
		get { return m_StateNum; }
	}

	public void SetToggleState(int s)
	{
		int count = Mathf.Max(1, states.Length);
		m_StateNum = ((s % count) + count) % count;
	}

	public void SetState(int s)
	{
		SetToggleState(s);
	}

	public void ToggleState()
	{
		SetToggleState(m_StateNum + 1);
	}

	protected override void OnTapped()
	{
		ToggleState();
	}
}

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	protected float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Stand-in for dragging the knob: when a finger can work the slider, sets the value, then
	/// invokes the method and delegates. Returns whether the drag was taken.
	/// </summary>
	public bool Slide(float value)
	{
		if (!CanTouch)
		{
			return false;
		}
		Value = value;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
		RaiseValueChanged();
		return true;
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	protected float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}

public class UITextField : AutoSpriteControlBase
{
	/// <summary>Every change of the text (typed or written) raises the value-changed delegates.</summary>
	public override string Text
	{
		get { return base.Text; }
		set
		{
			string old = m_Text;
			base.Text = value;
			if (old != m_Text)
			{
				RaiseValueChanged();
			}
		}
	}
}

public class SpriteText : MonoBehaviour
{
	public Color color = Color.white;
	public Camera renderCamera;
	public float characterSize = 1f;
	public float characterSpacing = 1f;
	public float lineSpacing = 1.1f;
	public Rect3D ClippingRect;
	protected string m_Text = string.Empty;
	protected bool m_Hidden;

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value == null ? string.Empty : value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	/// <summary>Width of the longest line: characters times the character size (half as wide as high) times spacing.</summary>
	public float TotalWidth
	{
		get
		{
			int longest = 0;
			foreach (string line in m_Text.Split('\n'))
			{
				longest = Math.Max(longest, line.Length);
			}
			return longest * characterSize * 0.5f * characterSpacing;
		}
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetLineSpacing(float spacing)
	{
		lineSpacing = spacing;
	}

	public void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = !tf;
		}
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}

	/// <summary>Frees the text's mesh; the text is emptied.</summary>
	public void Delete()
	{
		m_Text = string.Empty;
	}
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	protected string m_Text = string.Empty;

	public string Text
	{
		get { return m_Text; }
		set
		{
			m_Text = value;
			SpriteText label = GetComponentInChildren<SpriteText>();
			if (label != null)
			{
				label.Text = value;
			}
		}
	}
}

/// <summary>A list of items; adding an item makes it a child of the list, clearing without destroying lets it go, switched off.</summary>
public class UIScrollList : MonoBehaviour
{
	public GameObject[] sceneItems = new GameObject[0];
	public bool positionItemsImmediately = true;
	protected List<IUIListObject> m_Items = new List<IUIListObject>();
	protected float m_ScrollPos;

	public IUIListObject SelectedItem { get; internal set; }
	public IUIListObject SnappedItem { get; protected set; }

	public int Count
	{
		get { return m_Items.Count; }
	}

	/// <summary>0 = top of the list, 1 = bottom.</summary>
	public float ScrollPosition
	{
		get { return m_ScrollPos; }
	}

	void Start()
	{
		foreach (GameObject go in sceneItems)
		{
			if (go != null)
			{
				AddItem(go);
			}
		}
	}

	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null)
		{
			item = itemGO.AddComponent<UIListItemContainer>();
		}
		AddItem(item);
	}

	public void AddItem(UIListItemContainer item)
	{
		AddItem((IUIListObject)item);
	}

	protected void AddItem(IUIListObject item)
	{
		if (m_Items.Contains(item))
		{
			return;
		}
		m_Items.Add(item);
		// the list holds its items: they move under it and come on and off with it
		item.gameObject.transform.parent = transform;
		UIListItem listItem = item as UIListItem;
		if (listItem != null)
		{
			listItem.m_List = this;
		}
	}

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= m_Items.Count)
		{
			return null;
		}
		return m_Items[index];
	}

	public void ClearList(bool destroy)
	{
		List<IUIListObject> old = m_Items;
		m_Items = new List<IUIListObject>();
		SelectedItem = null;
		SnappedItem = null;
		m_ScrollPos = 0f;
		foreach (IUIListObject item in old)
		{
			if (item == null || item.gameObject == null)
			{
				continue;
			}
			if (destroy)
			{
				Destroy(item.gameObject);
			}
			else
			{
				// an item kept for later leaves the list, switched off
				item.gameObject.SetActive(false);
				item.gameObject.transform.parent = null;
			}
		}
	}

	public void ScrollListTo(float pos)
	{
		m_ScrollPos = Mathf.Clamp01(pos);
	}

	/// <summary>Scrolls so the item is centred and snaps to it (the glide time is not simulated).</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
		{
			return;
		}
		SnappedItem = item;
		m_ScrollPos = m_Items.Count > 1 ? (float)index / (m_Items.Count - 1) : 0f;
	}
}

public class UIPanel : MonoBehaviour
{
}

/// <summary>Shows one of its child panels at a time; moving between them deactivates the old panel's GameObject.</summary>
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Auto,
		Forwards,
		Backwards
	}

	public static UIPanelManager instance;
	protected List<UIPanel> m_Panels;
	protected Stack<UIPanel> m_History = new Stack<UIPanel>();
	protected UIPanel m_CurPanel;

	public UIPanel CurrentPanel
	{
		get { return m_CurPanel; }
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		CollectPanels();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	protected List<UIPanel> Panels
	{
		get
		{
			if (m_Panels == null)
			{
				CollectPanels();
			}
			return m_Panels;
		}
	}

	protected void CollectPanels()
	{
		m_Panels = new List<UIPanel>(GetComponentsInChildren<UIPanel>(true));
		if (m_CurPanel == null)
		{
			foreach (UIPanel p in m_Panels)
			{
				if (p.gameObject.activeSelf)
				{
					m_CurPanel = p;
					break;
				}
			}
		}
	}

	/// <summary>Finds a child panel by name, looking again at the children when it is not known yet.</summary>
	protected UIPanel FindPanel(string panelName)
	{
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (UIPanel p in Panels)
			{
				if (p != null && p.name == panelName)
				{
					return p;
				}
			}
			CollectPanels();
		}
		return null;
	}

	public void BringIn(string panelName)
	{
		BringIn(FindPanel(panelName), MENU_DIRECTION.Forwards);
	}

	public void BringIn(string panelName, MENU_DIRECTION dir)
	{
		BringIn(FindPanel(panelName), dir);
	}

	public void BringIn(UIPanel panel)
	{
		BringIn(panel, MENU_DIRECTION.Forwards);
	}

	public void BringIn(UIPanel panel, MENU_DIRECTION dir)
	{
		if (panel == null)
		{
			return;
		}
		if (m_CurPanel != null && m_CurPanel != panel)
		{
			if (dir != MENU_DIRECTION.Backwards)
			{
				m_History.Push(m_CurPanel);
			}
			m_CurPanel.gameObject.SetActive(false);
		}
		m_CurPanel = panel;
		panel.gameObject.SetActive(true);
	}

	public void BringInImmediate(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Forwards);
	}

	public void Dismiss()
	{
		Dismiss(MENU_DIRECTION.Forwards);
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		if (m_CurPanel != null)
		{
			m_CurPanel.gameObject.SetActive(false);
			m_CurPanel = null;
		}
	}

	public void DismissImmediate(MENU_DIRECTION dir)
	{
		Dismiss(dir);
	}

	/// <summary>Brings in the panel after the current one, in the order of the manager's children.</summary>
	public void MoveForward()
	{
		int i = m_CurPanel == null ? -1 : Panels.IndexOf(m_CurPanel);
		if (i + 1 < Panels.Count)
		{
			BringIn(Panels[i + 1], MENU_DIRECTION.Forwards);
		}
	}

	/// <summary>Goes back to the panel shown before the current one.</summary>
	public void MoveBack()
	{
		if (m_History.Count > 0)
		{
			BringIn(m_History.Pop(), MENU_DIRECTION.Backwards);
		}
		else
		{
			Dismiss(MENU_DIRECTION.Backwards);
		}
	}
}

/// <summary>Places its object at a screen position (pixels from bottom-left, z = distance from the camera).</summary>
public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;
	public Camera renderCamera;

	public void PositionOnScreen()
	{
		Camera cam = renderCamera != null ? renderCamera : Camera.main;
		if (cam != null)
		{
			transform.position = cam.ScreenToWorldPoint(screenPos);
		}
	}
}
