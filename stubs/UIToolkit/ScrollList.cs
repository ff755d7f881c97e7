// Replaces the scroll list of the sprite/panel UI library: rows are copies of a prefab made as
// children of the list's object. Nothing is drawn, so scrolling and clipping keep no state.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of a scroll list.
/// </summary>
public interface IUIListObject
{
	GameObject gameObject { get; }
}

/// <summary>
/// A row made of several controls.
/// </summary>
public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	/// <summary>
	/// Would pick up new child controls for clipping; nothing is clipped here.
	/// </summary>
	public void ScanChildren()
	{
	}
}

public class UIScrollList : MonoBehaviour
{
	public bool clipWhenMoving;
	List<GameObject> m_Rows = new List<GameObject>();

	/// <summary>
	/// Copies the prefab as the list's last row and returns the row's list object; a row without
	/// one gets a UIListItemContainer. A row made in a hidden list is hidden with it.
	/// </summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject row = (GameObject)Object.Instantiate(prefab);
		row.transform.parent = transform;
		if (!gameObject.active)
			row.SetActiveRecursively(false);
		m_Rows.Add(row);
		IUIListObject item = row.GetComponent<IUIListObject>();
		if (item == null)
			item = row.AddComponent<UIListItemContainer>();
		return item;
	}

	/// <summary>
	/// The rows leave the list at once; when asked, they are destroyed at the end of the frame.
	/// </summary>
	public void ClearList(bool destroy)
	{
		foreach (GameObject row in m_Rows)
		{
			row.transform.parent = null;
			if (destroy)
				Destroy(row);
		}
		m_Rows.Clear();
	}

	public void ScrollListTo(float pos)
	{
	}

	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
	}

	public void CalcClippingRect()
	{
	}
}
