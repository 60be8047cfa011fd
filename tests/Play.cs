using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, on the host's own scenes, and plays it frame by frame.
/// </summary>
static class Play
{
	public const float Frame = 1 / 60f;

	/// A fresh engine and save, then the "login" scene; online, the menu is up after a few frames.
	public static void Boot(bool online = true)
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		Engine.Reset();
		Scenes.Register();
		if (!online)
			Application.internetReachability = NetworkReachability.NotReachable;
		SceneManager.LoadScene("login");
		Engine.RunFrame(0);
		Wait(0.1f);
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Frame); i++)
			Engine.RunFrame(Frame);
	}

	/// A slash path from a root's name, as the host's commands take it.
	public static GameObject Find(string path)
	{
		var names = path.Split('/', 2);
		var root = Engine.Roots().Where(r => r.name == names[0]).OrderBy(r => !r.activeSelf).First();
		return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
	}

	public static T Get<T>(string path) where T : Component
	{
		return Find(path).GetComponent<T>();
	}

	public static void Click(string path)
	{
		var button = Get<Button>(path);
		Assert.True(button.gameObject.activeInHierarchy, path + " is not shown");
		button.onClick.Invoke();
		Engine.RunFrame(Frame);
	}

	/// What the game printed (analytics events, gizmos, achievements) while doing the action.
	public static string Output(Action action)
	{
		var was = Console.Out;
		var text = new StringWriter();
		Console.SetOut(text);
		try { action(); }
		finally { Console.SetOut(was); }
		return text.ToString();
	}
}
