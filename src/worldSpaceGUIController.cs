/*
 * Shows this object with the weapon's name and clip ammo when the given object has a
 * WeaponBehaviour; otherwise nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class worldSpaceGUIController : MonoBehaviour {

	WeaponBehaviour wb;

	public Text weapontext;

	public void worldspaceGUI(GameObject hitgo){
		wb = hitgo.GetComponent<WeaponBehaviour> ();
		if (wb != null) {
			if(!gameObject.activeInHierarchy){
				gameObject.SetActive(true);
			}
			weapontext.text = wb.name + "\nAmmo: " + wb.currentClipSize;
		}
	}

}
