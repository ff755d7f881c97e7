using UnityEngine;
/// <summary>
/// Only holds ad placement settings; Start, OnEnable and Update are empty here.
/// </summary>
public class AdWhirlAdapter : MonoBehaviour
{
	public bool m_IsTestMode;
	
	public bool autorotateAds = true;
	
	public bool isLandscape = true;
	
	public int m_PortraitX = -1;
	
	public int m_PortraitY = -1;
	
	public int m_LandscapeX = -1;
	
	public int m_LandscapeY = -1;
		
	public string publisherId = "YOUR_ADWHIRL_PUBLISHER_ID";
	
	// Determines where horizontally the ad appears on the screen
	public int offsetFromLeft = 320;
	
	// Determines where with respect to then bottom of the screen the ad appears.
	public int offsetFromBottom = 50;

	private void Start()
	{
	}
	
	void OnEnable()
	{
	}
	
	private void Update()
	{
	}
}
