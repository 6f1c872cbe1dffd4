/*
 * Tracks the level's enemies and its screens. Start counts the objects tagged Enemy once, and
 * healthManager lowers enemyCount as each enemy dies. Each frame, Escape returns to the main menu.
 * A count of zero shows the completed screen and loads the menu two seconds later. The intro
 * screen hides once its timer passes.
 */
using UnityEngine;


public class GeneralScript : MonoBehaviour {

	private GameObject[] enemiesInLevel;
	private float timer;
	private float waitingTime = 2;

	public int enemyCount;
	public GameObject levelgui;
	public GameObject playerGUI;
	public GameObject diedGUI;
	public GameObject levelCompletedGUI;
	// Use this for initialization
	void Start () {
		enemiesInLevel = GameObject.FindGameObjectsWithTag ("Enemy");
		enemyCount = enemiesInLevel.Length;
		// The one timer serves first as the intro screen's deadline and is later reset as the
		// completed screen's deadline.
		timer = Time.time + waitingTime;
	}
		
	// Update is called once per frame
	void Update () {
		checkKeyPresses ();
		scenecompleted ();
		levelGUI ();
	}


	void levelGUI() {
		if (levelgui != null && levelgui.activeInHierarchy) {
			if (Time.time > timer) {
				levelgui.SetActive (false);
			}
		}
	}

	void checkKeyPresses() {
		if (Input.GetKey (KeyCode.Escape)) {
			Application.LoadLevel ("MainMenu");
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	void scenecompleted() {
		if (enemyCount == 0) {
			// Only the first frame at zero enemies gets here, because the screen is then active,
			// so the deadline is set once.
			if (!levelCompletedGUI.activeInHierarchy) {
				levelCompletedGUI.SetActive (true);
				playerGUI.SetActive (false);
				timer = Time.time + waitingTime;
			}
			if (Time.time > timer) {
				Application.LoadLevel ("MainMenu");
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}
}
