using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example host: plays the Unity player's part. It starts the game at "login" and passes on
/// a player's input read from standard input, one command a line.
/// </summary>
static class Program
{
	const float Frame = 1 / 60f;

	static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		bool started = false;
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				continue;
			// "net" lines before any other command set the network the sign-in starts with.
			if (!started && a[0] != "net")
			{
				SceneManager.LoadScene("login");
				Engine.RunFrame(0);
				started = true;
			}
			Run(a, line);
		}
	}

	static void Run(string[] a, string line)
	{
		float value = 0;
		if (a.Length == 3)
			float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		switch (a[0], a.Length)
		{
			case ("click", 2):
				var button = Get<Button>(a[1]);
				if (button != null && !(button.gameObject.activeInHierarchy && button.enabled))
					Console.WriteLine("? not active: " + a[1]);
				else if (button != null)
					Step(button.onClick.Invoke);
				break;
			case ("toggle", 2):
				var toggle = Get<Toggle>(a[1]);
				if (toggle != null)
					Step(() => toggle.isOn = !toggle.isOn);
				break;
			case ("slide", 3):
				var slider = Get<Slider>(a[1]);
				if (slider != null)
					Step(() => slider.value = value);
				break;
			case ("key", 2):
				Input.SetButton(a[1], true);
				Engine.RunFrame(Frame);
				Input.SetButton(a[1], false);
				Engine.RunFrame(Frame);
				break;
			case ("axis", 3):
				Step(() => Input.SetAxis(a[1], value));
				break;
			case ("touch", 3):
			case ("leave", 3):
				// As in Unity, only objects with a collider touch.
				Collider2D x = Get<Collider2D>(a[1]), y = Get<Collider2D>(a[2]);
				if (x != null && y != null)
					Step(() => { if (a[0] == "touch") Engine.Touch(x.gameObject, y.gameObject); else Engine.Leave(x.gameObject, y.gameObject); });
				break;
			case ("place", 3):
				var placed = Find(a[1]);
				if (placed != null)
					Step(() => { placed.transform.position = new Vector3(value, placed.transform.position.y, placed.transform.position.z); placed.SetActive(true); });
				break;
			case ("send", 3):
				var target = Find(a[1]);
				if (target != null)
					Step(() => target.SendMessage(a[2]));
				break;
			case ("wait", 2):
				float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
				for (int i = 0; i < Math.Round(value * 60); i++)
					Engine.RunFrame(Frame);
				break;
			case ("net", 2):
				Application.internetReachability = a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case ("pause", 2):
				var all = new List<GameObject>();
				foreach (var root in Engine.Roots())
					Collect(root.transform, all);
				Step(() => all.ForEach(go => go.SendMessage("OnApplicationPause", a[1] == "on")));
				break;
			case ("show", 1):
				foreach (var root in Engine.Roots())
					Show(root.transform, "");
				break;
			case ("show", 2):
				var shown = Find(a[1]);
				if (shown != null && !shown.activeInHierarchy)
					Console.WriteLine("? not active: " + a[1]);
				else if (shown != null)
					Show(shown.transform, "");
				break;
			case ("where", 2):
				var t = Find(a[1])?.transform;
				if (t != null)
					Console.WriteLine($"{a[1]}: position {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale}");
				break;
			default:
				Console.WriteLine("? unknown command: " + line);
				break;
		}
	}

	/// Does the input, then runs one frame for the game to answer it. As Unity's event system does,
	/// an exception in a handler is logged and the game goes on.
	static void Step(Action input)
	{
		try { input(); }
		catch (Exception e) { Console.Error.WriteLine(e); }
		Engine.RunFrame(Frame);
	}

	/// A slash path from a root's name; of roots with that name the first active one is taken.
	static GameObject Find(string path)
	{
		var names = path.Split('/', 2);
		var root = Engine.Roots().Where(r => r.name == names[0]).OrderBy(r => !r.activeSelf).FirstOrDefault();
		var found = root == null || names.Length == 1 ? root : root.transform.Find(names[1])?.gameObject;
		if (found == null)
			Console.WriteLine("? no object: " + path);
		return found;
	}

	static T Get<T>(string path) where T : Component
	{
		var go = Find(path);
		var component = go == null ? null : go.GetComponent<T>();
		if (go != null && component == null)
			Console.WriteLine($"? no {typeof(T).Name} on {path}");
		return component;
	}

	static void Collect(Transform t, List<GameObject> all)
	{
		if (!t.gameObject.activeSelf)
			return;
		all.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			Collect(t.GetChild(i), all);
	}

	/// One line an active object: its text, toggle, slider value, image fill, mute and animator state.
	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf)
			return;
		var line = indent + t.name;
		var text = t.GetComponent<Text>();
		if (text != null && text.enabled)
			line += " \"" + text.text?.Replace("\n", "\\n") + "\"";
		var toggle = t.GetComponent<Toggle>();
		if (toggle != null)
			line += toggle.isOn ? " [x]" : " [ ]";
		var slider = t.GetComponent<Slider>();
		if (slider != null)
			line += " slider=" + slider.value.ToString("0.###");
		var image = t.GetComponent<Image>();
		if (image != null && image.enabled)
			line += " fill=" + image.fillAmount.ToString("0.###");
		var audio = t.GetComponent<AudioSource>();
		if (audio != null && audio.mute)
			line += " muted";
		var animator = t.GetComponent<Animator>();
		if (animator != null && !string.IsNullOrEmpty(animator.state))
			line += " anim=" + animator.state;
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i), indent + "  ");
	}
}
