using UnityEngine;

/// <summary>
/// Only the player reaching this area sends the game back to the menu; other colliders are only
/// logged.
/// </summary>
public class DeathAreaScript : MonoBehaviour {

	void OnCollisionEnter(Collision col){
		if (col.gameObject.tag == "Player") {
			Application.LoadLevel ("MainMenu");
		} 
		Debug.Log ("TAALLA");
		Debug.Log (col.transform.tag);
	}
}
