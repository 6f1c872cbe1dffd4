using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scenes, plays input lines frame by frame and tells what is on screen.
/// </summary>
public static class Game {

	public static int frame;

	// Registers the scenes in build order and loads the first.
	public static void Begin() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.scenes.Clear();
		Engine.scenes.Add(("MainMenu", Scenes.MainMenu));
		Engine.scenes.Add(("Level_002", Scenes.Level_002));
		Engine.quit = false;
		frame = 0;
		Engine.Load(0);
	}

	// One line: buttons held and AXIS=VALUE items, split by commas, for one frame or for N with a
	// trailing *N; or "click LABEL", "show", or a # comment.
	public static void Play(string line) {
		line = line.Trim();
		if (line.StartsWith("#")) {
			return;
		}
		if (line == "show") {
			Engine.Report(Show());
			return;
		}
		if (line.StartsWith("click ")) {
			Click(line.Substring(6).Trim());
			return;
		}
		int times = 1, star = line.LastIndexOf('*');
		if (star >= 0) {
			times = int.Parse(line.Substring(star + 1));
			line = line.Substring(0, star);
		}
		List<string> held = new List<string>();
		Dictionary<string, float> axes = new Dictionary<string, float>();
		foreach (string item in line.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
			string[] pair = item.Split('=');
			if (pair.Length == 2) {
				axes[pair[0].Trim()] = float.Parse(pair[1]);
			} else {
				held.Add(item);
			}
		}
		for (int i = 0; i < times && !Engine.quit; i++) {
			frame++;
			Engine.Frame(held, axes);
		}
	}

	// Presses a menu button only while it is on screen, then plays an idle frame.
	static void Click(string label) {
		GameObject button = Scenes.buttons.Keys.FirstOrDefault(b => b != null && b.name == label && b.activeInHierarchy);
		if (button == null) {
			Engine.Report("no button " + label + " on screen");
			return;
		}
		Scenes.buttons[button]();
		Play("");
	}

	// The frame, scene and cursor; then the texts and images on screen, the objects that have a
	// collider or a camera and the effects, with where they are, and the labels drawn this frame.
	public static string Show() {
		StringBuilder s = new StringBuilder();
		s.Append($"frame {frame} scene {Engine.scenes[Application.loadedLevel].name} cursor {(Cursor.visible ? "shown" : "hidden")} {Cursor.lockState}");
		foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy)) {
			Text text = go.GetComponent<Text>();
			Camera camera = go.GetComponent<Camera>();
			if (text != null) {
				s.Append("\ntext " + text.text.Replace("\n", " | "));
			}
			if (go.GetComponent<Image>() != null) {
				s.Append($"\nimage {go.name} x {go.transform.position.x:F2}");
			}
			if (go.GetComponent<Collider>() != null || camera != null || go.name.EndsWith("(Clone)") && go.GetComponent<AudioSource>() == null) {
				s.Append($"\nobject {go.name} at {go.transform.position} turned {go.transform.rotation.eulerAngles}");
				if (camera != null) {
					s.Append($" fov {camera.fieldOfView:F1}");
				}
			}
		}
		foreach (var label in GUI.labels) {
			s.Append($"\nlabel {label.image.name} at {label.position}");
		}
		return s.ToString();
	}
}
