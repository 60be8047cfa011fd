using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Sign-in, the save, the leaderboard and the saved-game choice, through the platform's Social API
/// and PlayerPrefs.
/// </summary>
public class PainServiceIntegration : MonoBehaviour
{
	public const string LeaderboardId = "best_score";
	const string SaveKey = "save";
	// As many as the leaderboard screen has rows.
	const int TopScoreCount = 10;

	public static PainServiceIntegration instance;

	public SaveDataBundle CurrentCloudSave;

	void Awake()
	{
		instance = this;
	}

	public void Login(Action<bool> callback)
	{
		Social.localUser.Authenticate(callback);
	}

	public void InitPain()
	{
		if (PlayerPrefs.HasKey(SaveKey))
		{
			CurrentCloudSave = JsonUtility.FromJson<SaveDataBundle>(PlayerPrefs.GetString(SaveKey));
		}
		else
		{
			CurrentCloudSave = new SaveDataBundle();
		}
		SceneManager.LoadScene("init");
	}

	public void Save(Action<bool> callback = null)
	{
		PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(CurrentCloudSave));
		PlayerPrefs.Save();
		if (callback != null)
		{
			callback(true);
		}
	}

	public string GetUserName()
	{
		return Social.localUser.userName;
	}

	public void ReportScore(long score, Action<bool> callback)
	{
		Social.ReportScore(score, LeaderboardId, callback);
	}

	public void LoadTopScoreWithUserNames(Action<FormatedScore[]> callback)
	{
		Social.LoadScores(LeaderboardId, scores => WithUserNames(scores.Take(TopScoreCount).ToArray(), callback));
	}

	public void LoadPlayerScoreWithUserNames(Action<FormatedScore[]> callback, int count)
	{
		Social.LoadScores(LeaderboardId, scores => WithUserNames(scores.Where(s => s.userID == Social.localUser.id).Take(count).ToArray(), callback));
	}

	/// <summary>
	/// Turns scores into rows named after their players; null when there is no score.
	/// </summary>
	void WithUserNames(IScore[] scores, Action<FormatedScore[]> callback)
	{
		if (scores.Length == 0)
		{
			callback(null);
			return;
		}
		Social.LoadUsers(scores.Select(s => s.userID).ToArray(), users =>
		{
			callback(scores.Select(s => new FormatedScore
			{
				Place = s.rank,
				Name = users.First(u => u.id == s.userID).userName,
				Value = s.value
			}).ToArray());
		});
	}

	/// <summary>
	/// The platform has one saved game: it is loaded over the current save, so the menu keeps the
	/// same character objects, and the menu is refreshed.
	/// </summary>
	public void LoadSaveUI()
	{
		if (PlayerPrefs.HasKey(SaveKey))
		{
			JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(SaveKey), CurrentCloudSave);
		}
		SceneManager.LoadScene("preload");
	}
}
