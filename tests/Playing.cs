using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the start does: the example's scenes, input lines in its format, the
/// stand-in's frames. What the game reports (sounds, scenes, logs) is kept in heard.
/// </summary>
public abstract class Playing {

	protected List<string> heard = new List<string>();

	protected Playing() {
		Engine.Report = heard.Add;
		Game.Begin();
	}

	protected void Play(params string[] lines) {
		foreach (string line in lines) {
			Game.Play(line);
		}
	}

	// From the menu into Level_002, with the player landed.
	protected void Level() {
		Play("click Play", "*3");
		heard.Clear();
	}

	// Looks down at the weapon lying that many degrees round, takes it and looks ahead again.
	protected void Take(float angle) {
		Play($"Mouse X={angle}", "Mouse Y=-45", "Use", "Mouse Y=45", $"Mouse X={-angle}", "*5");
	}

	protected GameObject Find(string name) {
		return Engine.objects.First(o => o.name == name);
	}

	protected GameObject Player {
		get { return Find("Player"); }
	}

	protected GameObject[] Enemies() {
		return GameObject.FindGameObjectsWithTag("Enemy");
	}

	// Moves a thing of the scene onto the floor at x, z, turned to face yaw degrees.
	protected GameObject Put(GameObject go, float x, float z, float yaw = 0) {
		go.transform.position = new Vector3(x, 0, z);
		go.transform.rotation = Quaternion.Euler(0, yaw, 0);
		return go;
	}

	protected string TextOf(string name) {
		return Find(name).GetComponent<Text>().text;
	}

	protected string Hud {
		get { return TextOf("HUD"); }
	}

	protected bool Shown(string name) {
		return Find(name).activeInHierarchy;
	}

	protected float Health(GameObject go) {
		return go.GetComponent<healthManager>().Health;
	}

	protected float Ammo(string weapon) {
		return Find(weapon).GetComponent<WeaponBehaviour>().currentClipSize;
	}

	protected int Heard(string line) {
		return heard.Count(h => h == line);
	}
}
