/*
 * Button handlers for the main menu: Play loads Level_002, Quit exits, and the rest swap which of
 * the main, options and info panels is active.
 */
using UnityEngine;

public class mainMenuGUIController : MonoBehaviour {
	
	public GameObject mainMenuParent;
	public GameObject optionsMenuParent;
	public GameObject infoParent;

	public void Play() {
		Application.LoadLevel ("Level_002");
	}
	
	public void Options() {
		mainMenuParent.SetActive(false);
		optionsMenuParent.SetActive (true);
	}
	
	/// <summary>
	/// Steps back one panel: options returns to main, and info returns to options.
	/// </summary>
	public void Back() {
		if (optionsMenuParent.activeInHierarchy) {
			optionsMenuParent.SetActive (false);
			mainMenuParent.SetActive (true);
		}
		if (infoParent.activeInHierarchy) {
			infoParent.SetActive(false);
			optionsMenuParent.SetActive(true);
		}
	}
	
	public void Quit() {
		Application.Quit ();
	}

	public void Info() {
		optionsMenuParent.SetActive (false);
		infoParent.SetActive (true);
	}

}
