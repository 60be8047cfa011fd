using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Starts the run with a countdown, brings the selected character in, and handles lost lives and the game's end.
	/// </summary>
	public class LevelManager : MonoBehaviour
	{
		public static LevelManager Instance;

		/// the characters' prefabs, indexed by character index
		public GameObject[] CharacterPrefabs;
		public Transform StartingPosition;
		/// the speed the level scrolls at
		public float Speed = 10;
		public float IntroFadeDuration = 1f;
		public float OutroFadeDuration = 1f;
		/// the countdown's length in seconds
		public int CountdownLength = 3;

		public Unicorn currentChar;

		protected virtual void Awake()
		{
			Instance = this;
		}

		protected virtual void Start()
		{
			SaveDataBundle save = PainServiceIntegration.instance.CurrentCloudSave;
			currentChar = new Unicorn(save.GetCharacter(save.lastSlectedCharIndex));
			GameManager.Instance.TotalLives = currentChar.stats.lives;
			GameManager.Instance.CurrentLives = currentChar.stats.lives;
			// Before the character comes: Initialize clears the power-up timers its spawn bonus sets.
			GUIManager.Instance.Initialize();
			GUIManager.Instance.FaderOn(false, IntroFadeDuration);
			StartCoroutine(Countdown());
		}

		/// <summary>
		/// Shows the countdown one number a second, then starts the run.
		/// </summary>
		protected virtual IEnumerator Countdown()
		{
			GUIManager.Instance.SetCountdownActive(true);
			for (int i = CountdownLength; i > 0; i--)
			{
				GUIManager.Instance.SetCountdownText(i.ToString());
				yield return new WaitForSeconds(1f);
			}
			GUIManager.Instance.SetCountdownActive(false);
			StartRun();
		}

		/// <summary>
		/// Brings the selected character in at the starting position and sets the run in progress.
		/// </summary>
		protected virtual void StartRun()
		{
			GameObject character = Instantiate(CharacterPrefabs[currentChar.data.index], StartingPosition.position, Quaternion.identity);
			PlayableCharacter playableCharacter = character.GetComponent<PlayableCharacter>();
			playableCharacter.SetInitialPosition(StartingPosition.position);
			GameManager.Instance.CurrentPlayableCharacters.Add(playableCharacter);
			GameManager.Instance.Status = GameManager.GameStatus.GameInProgress;
		}

		/// <summary>
		/// Kills the character and takes a life; at no lives left the game is over.
		/// </summary>
		public virtual void KillCharacter(PlayableCharacter player)
		{
			player.Die();
			GameManager.Instance.CurrentPlayableCharacters.Remove(player);
			GameManager.Instance.CurrentLives--;
			GUIManager.Instance.InitializeLives();
			if (GameManager.Instance.CurrentLives <= 0)
			{
				GameManager.Instance.Status = GameManager.GameStatus.GameOver;
				GUIManager.Instance.SetGameOverScreen(true, false);
			}
			else
			{
				GameManager.Instance.Status = GameManager.GameStatus.LifeLost;
			}
		}

		/// <summary>
		/// After a lost life, the character comes again and the run goes on.
		/// </summary>
		public virtual void LifeLostAction()
		{
			StartRun();
		}

		/// <summary>
		/// At game over, fades out and goes back to the menu.
		/// </summary>
		public virtual void GameOverAction()
		{
			StartCoroutine(GoToMenu());
		}

		protected virtual IEnumerator GoToMenu()
		{
			GUIManager.Instance.FaderOn(true, OutroFadeDuration);
			yield return new WaitForSeconds(OutroFadeDuration);
			SceneManager.LoadScene("preload");
		}
	}
}
