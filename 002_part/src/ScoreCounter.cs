/*
 * Shows a score taken from the hero's x position; GameOver stops updates and tints the text green.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {
    
    public GUIText guitext;
    public GameObject hero;
	
	bool isGameOver = false;
	
	void Start () {
        guitext.text = "Score: 0";
    }
	
	void Update () {
        // Score is floor(x) + 1, shown only above 10: x = 10.2 gives "Score: 11".
        if(Mathf.FloorToInt(hero.transform.position.x)+1 > 10.0f && !isGameOver)
		{
        	guitext.text = "Score: " + (Mathf.FloorToInt(hero.transform.position.x) + 1);
		}
    }
    
    public void GameOver()
	{
		isGameOver = true;
		guitext.material.SetColor("_Color", new Color(0,.75f,0));
	}
}
