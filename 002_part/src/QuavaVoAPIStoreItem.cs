using UnityEngine;

/// <summary>
/// Names the backend option that the panel it sits on shows.
/// </summary>
public class QuavaVoAPIStoreItem : MonoBehaviour
{
	public int m_OptionID = -1;
}
