// Replaces the controls of the sprite/panel UI library: buttons, toggles, tabs, progress bars and
// the pointer input they take. A tap on an enabled button calls its method by name on its script,
// which is how a button press reaches the game; the host presses a button with Tap().
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
	}

	public enum POINTER_TYPE
	{
		MOUSE,
		TOUCHPAD,
	}

	public INPUT_EVENT evt;
	public POINTER_TYPE type;
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIButton : AutoSpriteControlBase
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	EZValueChangedDelegate m_Changed;

	/// <summary>
	/// The delegate is called at each tap, before the method.
	/// </summary>
	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_Changed += del;
	}

	/// <summary>
	/// A tap on an enabled control calls the delegates, then methodToInvoke on
	/// scriptWithMethodToInvoke, private methods too.
	/// </summary>
	public virtual void OnInput(POINTER_INFO ptr)
	{
		if (!controlIsEnabled || ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		if (m_Changed != null)
			m_Changed(this);
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		MethodInfo method = null;
		for (Type t = scriptWithMethodToInvoke.GetType(); method == null && t != null; t = t.BaseType)
			method = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("Button '" + name + "' can't call " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke);
			return;
		}
		try
		{
			method.Invoke(scriptWithMethodToInvoke, null);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	/// <summary>
	/// The host's press of the button: a tap from a touch.
	/// </summary>
	public void Tap()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		ptr.type = POINTER_INFO.POINTER_TYPE.TOUCHPAD;
		OnInput(ptr);
	}
}

/// <summary>
/// A button with two states; a tap moves to the other state before the method is called.
/// </summary>
public class UIStateToggleBtn : UIButton
{
	[SerializeField] int m_State;

	public int StateNum
	{
		get { return m_State; }
	}

	public void SetToggleState(int state)
	{
		m_State = state;
	}

	public override void OnInput(POINTER_INFO ptr)
	{
		if (controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			m_State = (m_State + 1) % 2;
		base.OnInput(ptr);
	}
}

/// <summary>
/// A tab; Value says whether it is the chosen one. A tap brings in its panel through its
/// manager and chooses the tab.
/// </summary>
public class UIPanelTab : UIButton
{
	public UIPanelManager panelManager;
	public UIPanelBase panel;
	[SerializeField] bool m_Value;

	public bool Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}

	public override void OnInput(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && controlIsEnabled && panelManager != null && panel != null)
		{
			panelManager.BringIn(panel);
			m_Value = true;
		}
		base.OnInput(ptr);
	}
}

/// <summary>
/// A button that changes panels as it is tapped, before its method is called. Only the change
/// back is made here: the manager of the panel the button sits in moves back through its history.
/// </summary>
public class UIBtnChangePanel : UIButton
{
	public override void OnInput(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && controlIsEnabled)
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIPanelManager manager = t.GetComponent<UIPanelManager>();
				if (manager != null)
				{
					manager.MoveBack();
					break;
				}
			}
		}
		base.OnInput(ptr);
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField] float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}
}

/// <summary>
/// Made on first use. Nothing is drawn, so no pointer is ever over the UI; buttons are tapped by
/// name.
/// </summary>
public class UIManager
{
	static UIManager s_Instance;

	public static UIManager instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new UIManager();
			return s_Instance;
		}
	}

	public bool DidPointerHitUI(int pointerID)
	{
		return false;
	}
}
