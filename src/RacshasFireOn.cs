/*
 * Activates the assigned objects once, on the first frame the player is alive after a battle.
 */
using UnityEngine;

public class RacshasFireOn : MonoBehaviour {
	bool once=false;
	public GameObject enabledObjects;
	
	void Start () {
		
	}
	
	void Update () {
		if (!once) {
			if (StartGame.Player1.HP!=0 && StartGame.Player1.Status==Player.BasicStatus.AfterBattle){
				once=true;
				enabledObjects.SetActive(true);
			}
		}
	}
}
