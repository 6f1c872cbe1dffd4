using UnityEngine;

/// <summary>
/// Only the player reaching this area sends the game back to the menu; other colliders are only
/// logged.
/// </summary>
public class DeathAreaScript : MonoBehaviour {

	void OnCollisionEnter(Collision col){
		if (col.gameObject.tag == "Player") {
			// Back to the menu with the cursor freed, as Escape does.
			Application.LoadLevel ("MainMenu");
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		} 
		Debug.Log ("TAALLA");
		Debug.Log (col.transform.tag);
	}
}
