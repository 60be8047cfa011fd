using System.Collections.Generic;
using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Holds the run's state: its status, lives, points and diamonds, and the playable characters.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		public enum GameStatus { BeforeGameStart, GameInProgress, Paused, LifeLost, GameOver }

		public static GameManager Instance;

		public GameStatus Status;
		public int TotalLives;
		public int CurrentLives;
		public long Points;
		public long Diamonds;
		public List<PlayableCharacter> CurrentPlayableCharacters = new List<PlayableCharacter>();
		/// the points earned per second while the run is in progress
		public float PointsPerSecond = 20;

		protected GameStatus _statusBeforePause;
		/// the part of a point earned but not yet added to Points
		protected float _pointsFraction;

		protected virtual void Awake()
		{
			Instance = this;
		}

		protected virtual void Update()
		{
			if (Status != GameStatus.GameInProgress)
			{
				return;
			}
			// Whole points are added and the rest is carried, so 20 per second adds up at 60 frames a second.
			_pointsFraction += PointsPerSecond * Time.deltaTime;
			long earned = (long)_pointsFraction;
			_pointsFraction -= earned;
			Points += earned;
			GUIManager.Instance.RefreshPoints();
		}

		/// <summary>
		/// Pauses the game, or puts it back in the state it had before the pause.
		/// </summary>
		public virtual void Pause()
		{
			if (Status != GameStatus.Paused)
			{
				_statusBeforePause = Status;
				Status = GameStatus.Paused;
				Time.timeScale = 0f;
				GUIManager.Instance.SetPause(true);
			}
			else
			{
				Status = _statusBeforePause;
				Time.timeScale = 1f;
				GUIManager.Instance.SetPause(false);
			}
		}
	}
}
