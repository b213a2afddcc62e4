/*
 * Decides the end of a match. A coroutine polls the two team arrays every two seconds. When one
 * team is entirely dead, Win shows a message, activates the message's parent object and returns to
 * the "Menu" scene three seconds later. An OnHit message ends the match as a draw.
 */
using System.Collections;
using UnityEngine;

public class VictoryManager : MonoBehaviour
{
	public Player[] Team1;
	public Player[] Team2;
	
	public TextMesh text;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("CheckWin");
	}
	
	bool EitherTeamDead()
	{
		// A team with no players counts as all dead and ends the match at the first check.
		bool allDead = true;
		//Team1
		for (int i = 0; i < Team1.Length; i++) {
			if (!Team1[i].dead) {
				allDead = false;
				continue;
			}
		}
		// Team1 is checked first, so if both teams are dead at once only this result is shown.
		if (allDead==true) {
			Win ("Donuts");
			return true;
		}
		 allDead = true;
		//Team 2
		for (int i = 0; i < Team2.Length; i++) {
			if (!Team2[i].dead) {
				allDead = false;
				continue;
			}
		}
					
		if (allDead==true) {
			Win ("LifeGuards");
			return true;
		}
		
		return false;
		
	}
	
	public void Win(string team)
	{
		text.text = (team + "\n Won!");
		text.transform.parent.gameObject.SetActive(true);
		
		Invoke ("GoToMenu",3);
	}
	
	void OnHit() {
		Draw ();
	}
	
	void Draw()
	{
		Win("No-One");
		
	}
	
	void GoToMenu()
	{
		Application.LoadLevel("Menu");
	}
	
	IEnumerator CheckWin()
	{
		// The first check runs at once, and polling stops after any win.
		while (!EitherTeamDead())
		{			
			yield return new WaitForSeconds(2);
		}
	}
}
