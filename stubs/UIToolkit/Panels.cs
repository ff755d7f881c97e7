// Replaces the panels of the sprite/panel UI library: panels brought in and dismissed, and the
// manager that swaps its child panels and keeps a history to go back through. Nothing is
// animated: a panel shows or hides at once, and its transition ends late in the same frame, when
// its delegates run, whether they were added before or after the BringIn or Dismiss.
// A panel is up between BringIn and Dismiss. Bringing it in wakes its objects if they are inactive
// and shows its renderers; panels nested in it stay as they were, but for those that stay awake
// when not up, which wake with it. Dismissing it deactivates its
// objects, or, for a panel set not to, only hides its renderers, so its scripts keep listening and
// it can still be found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

/// <summary>
/// Only holds the animation settings that the game reads.
/// </summary>
public class EZAnimation
{
	[Serializable]
	public class AnimParams
	{
		public float duration = 0.5f;
	}
}

[Serializable]
public class EZTransition
{
	public EZAnimation.AnimParams[] animParams = { new EZAnimation.AnimParams() };
}

public class UIPanelBase : MonoBehaviour
{
	public int index;
	/// <summary>
	/// One transition for each UIPanelManager.SHOW_MODE, in its order.
	/// </summary>
	public EZTransition[] transitions = { new EZTransition(), new EZTransition(), new EZTransition(), new EZTransition() };
	/// <summary>
	/// Whether Dismiss deactivates the panel's objects; when not, only its renderers hide.
	/// </summary>
	public bool deactivateOnDismiss = true;
	[SerializeField] bool m_Shown;
	List<TransitionCompleteDelegate> m_TempDelegates = new List<TransitionCompleteDelegate>();

	/// <summary>
	/// Whether the panel is up: brought in and not dismissed since.
	/// </summary>
	public bool IsShown
	{
		get { return m_Shown && gameObject.active && (Outer() == null || Outer().IsShown); }
	}

	/// <summary>
	/// The panel this one is nested in, if any.
	/// </summary>
	UIPanelBase Outer()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			UIPanelBase outer = t.GetComponent<UIPanelBase>();
			if (outer != null)
				return outer;
		}
		return null;
	}

	void Awake()
	{
		if (!m_Shown)
			ShowRenderers(transform, false);
	}

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode)
	{
		return transitions[(int)mode];
	}

	/// <summary>
	/// The delegate is called once, when the next transition ends.
	/// </summary>
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		m_TempDelegates.Add(del);
	}

	public void BringIn()
	{
		m_Shown = true;
		if (!gameObject.active)
			Activate(transform);
		ShowRenderers(transform, Outer() == null || Outer().IsShown);
		EndTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void Dismiss()
	{
		m_Shown = false;
		if (deactivateOnDismiss)
			gameObject.SetActiveRecursively(false);
		else
			ShowRenderers(transform, false);
		EndTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	/// <summary>
	/// The panel's own objects, and panels nested in it that are up (or, to wake, that stay awake
	/// when not up).
	/// </summary>
	static bool OwnObject(Transform t, bool waking)
	{
		UIPanelBase nested = t.GetComponent<UIPanelBase>();
		return nested == null || nested.m_Shown || (waking && !nested.deactivateOnDismiss);
	}

	static void Activate(Transform t)
	{
		t.gameObject.active = true;
		foreach (Transform child in t)
		{
			if (OwnObject(child, true))
				Activate(child);
		}
	}

	/// <summary>
	/// Sprites and text hidden by their own Hide stay hidden.
	/// </summary>
	void ShowRenderers(Transform t, bool show)
	{
		Renderer r = t.GetComponent<Renderer>();
		SpriteRoot sprite = t.GetComponent<SpriteRoot>();
		if (r != null)
			r.enabled = show && !(sprite != null && sprite.IsHidden());
		foreach (Transform child in t)
		{
			if (!show || OwnObject(child, false))
				ShowRenderers(child, show);
		}
	}

	void EndTransition(UIPanelManager.SHOW_MODE mode)
	{
		UITransitions.Queue(this, mode);
	}

	internal void CallDelegates(UIPanelManager.SHOW_MODE mode)
	{
		TransitionCompleteDelegate[] delegates = m_TempDelegates.ToArray();
		m_TempDelegates.Clear();
		foreach (TransitionCompleteDelegate del in delegates)
			del(this, GetTransition(mode));
	}
}

public class UIPanel : UIPanelBase
{
}

/// <summary>
/// Ends the transitions started during the frame, in LateUpdate, on a hidden object kept across
/// loads.
/// </summary>
public class UITransitions : MonoBehaviour
{
	static UITransitions s_Runner;
	static List<KeyValuePair<UIPanelBase, UIPanelManager.SHOW_MODE>> s_Pending = new List<KeyValuePair<UIPanelBase, UIPanelManager.SHOW_MODE>>();

	internal static void Queue(UIPanelBase panel, UIPanelManager.SHOW_MODE mode)
	{
		if (s_Runner == null)
		{
			GameObject go = new GameObject("UITransitions");
			DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<UITransitions>();
		}
		s_Pending.Add(new KeyValuePair<UIPanelBase, UIPanelManager.SHOW_MODE>(panel, mode));
	}

	void LateUpdate()
	{
		KeyValuePair<UIPanelBase, UIPanelManager.SHOW_MODE>[] pending = s_Pending.ToArray();
		s_Pending.Clear();
		foreach (KeyValuePair<UIPanelBase, UIPanelManager.SHOW_MODE> transition in pending)
		{
			if (transition.Key != null)
				transition.Key.CallDelegates(transition.Value);
		}
	}
}

/// <summary>
/// Shows one of its child panels at a time. Panels that are brought in replace the current one,
/// which goes on the history that MoveBack returns through.
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Auto,
		Forwards,
		Backwards,
		None,
	}

	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack,
	}

	UIPanelBase m_CurrentPanel;
	List<UIPanelBase> m_History = new List<UIPanelBase>();

	public UIPanelBase CurrentPanel
	{
		get { return m_CurrentPanel; }
	}

	/// <summary>
	/// Panels show and hide at once, so none is ever between states.
	/// </summary>
	public int TransitioningPanelCount
	{
		get { return 0; }
	}

	/// <summary>
	/// The panels on the manager's direct children, sorted by index. They are read at each
	/// look-up, so panels added or re-indexed later are always seen.
	/// </summary>
	List<UIPanelBase> Panels()
	{
		List<UIPanelBase> panels = new List<UIPanelBase>();
		foreach (Transform child in transform)
			panels.AddRange(child.GetComponents<UIPanelBase>());
		// A stable sort, so panels of the same index keep the order of the children.
		return panels.OrderBy(p => p.index).ToList();
	}

	/// <summary>
	/// Nothing to do: the panels are read from the children, in index order, at each look-up.
	/// </summary>
	public void ScanChildren()
	{
	}

	public void AddChild(GameObject go)
	{
		go.transform.parent = transform;
	}

	public void BringIn(string panelName)
	{
		BringIn(panelName, MENU_DIRECTION.Auto);
	}

	public void BringIn(string panelName, MENU_DIRECTION dir)
	{
		UIPanelBase panel = Panels().Find(p => p.name == panelName);
		if (panel == null)
		{
			Debug.LogWarning("Panel manager '" + name + "' has no panel named '" + panelName + "'");
			return;
		}
		BringIn(panel, dir);
	}

	public void BringIn(int panelIndex)
	{
		UIPanelBase panel = Panels().Find(p => p.index == panelIndex);
		if (panel == null)
		{
			Debug.LogWarning("Panel manager '" + name + "' has no panel with index " + panelIndex);
			return;
		}
		BringIn(panel, MENU_DIRECTION.Auto);
	}

	public void BringIn(UIPanelBase panel)
	{
		BringIn(panel, MENU_DIRECTION.Auto);
	}

	/// <summary>
	/// Bringing in the current panel again only shows it again, in case it was dismissed on its
	/// own.
	/// </summary>
	public void BringIn(UIPanelBase panel, MENU_DIRECTION dir)
	{
		if (m_CurrentPanel != null && m_CurrentPanel != panel)
		{
			m_CurrentPanel.Dismiss();
			m_History.Add(m_CurrentPanel);
		}
		m_CurrentPanel = panel;
		panel.BringIn();
	}

	/// <summary>
	/// The current panel goes without a place on the history; there is then no current panel.
	/// </summary>
	public void Dismiss(MENU_DIRECTION dir)
	{
		if (m_CurrentPanel == null)
			return;
		UIPanelBase panel = m_CurrentPanel;
		m_CurrentPanel = null;
		panel.Dismiss();
	}

	public void DismissImmediate()
	{
		Dismiss(MENU_DIRECTION.None);
	}

	/// <summary>
	/// Dismisses the current panel and brings back the one before it; false when the history is
	/// empty.
	/// </summary>
	public bool MoveBack()
	{
		if (m_History.Count == 0)
			return false;
		UIPanelBase previous = m_History[m_History.Count - 1];
		m_History.RemoveAt(m_History.Count - 1);
		if (m_CurrentPanel != null)
			m_CurrentPanel.Dismiss();
		m_CurrentPanel = previous;
		previous.BringIn();
		return true;
	}
}
