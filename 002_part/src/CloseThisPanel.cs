/*
 * Dismisses the enclosing UIPanel on click and marks the first tutorial as seen in PlayerPrefs. It
 * also answers "HideIntroObject" queries through the ref flag.
 */
using UnityEngine;

public class CloseThisPanel : MonoBehaviour
{
	private const string cIntroTuts = "Tutorial1";
	private const string cHideTuts = "HideTutorials";
	
	private void OnClicked()
	{
		UIPanel panel = Utilities.GetComponentInParents<UIPanel>(gameObject);
		panel.Dismiss();
		PlayerPrefs.SetInt(cIntroTuts, 1);
	}

    void OnEnable()
    {
        Messenger<bool>.AddListener(gameObject, "HideIntroObject", OnHideIntroObject);
    }

    void OnDisable()
    {
        Messenger<bool>.RemoveListener(gameObject, "HideIntroObject", OnHideIntroObject);
    }
	
	void OnHideIntroObject(ref bool hide)
	{
		// Only whether both keys exist is checked; the stored values are never read.
		hide = PlayerPrefs.HasKey(cIntroTuts) && PlayerPrefs.HasKey(cHideTuts);
	}
}
