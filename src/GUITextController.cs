/*
 * Rewrites a UI Text every frame with the held weapon's name and clip ammo, or its rounded fuse
 * timer when the weapon is named Grenade, plus rounded health. The health comes from the
 * healthManager on the playerShoot's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUITextController : MonoBehaviour {

	public playerShoot ps;

	private WeaponBehaviour wb;

	private Text mytext;

	void Start(){
		mytext = GetComponent<Text> ();
	}
	
	void Update () {
		if (ps.currentWeapon != null) {
			// Fetched again each frame, so the text follows weapon swaps.
			wb = ps.currentWeapon.GetComponent<WeaponBehaviour>();
			if(ps.currentWeapon.name.Equals("Grenade")){
				mytext.text = "Weapon: Grenade"+"\nFuseTimer: "+ Mathf.Round(wb.timetolive) + "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth());
			}
			else{
				mytext.text = "Weapon: " + wb.name + "\nAmmo: " + wb.currentClipSize + "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth());
			}
		}
		else{
			mytext.text = "Weapon: none" + "\nAmmo: 0"+ "\nHealth: " + Mathf.Round(ps.GetComponent<healthManager>().getCurrentHealth());
			
		}

	}
}
