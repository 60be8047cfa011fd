/*
 * Polls the "Pause" and "MainAction" input buttons each frame and routes their presses, releases
 * and holds to handler methods. The directional handlers are public and are not polled here, so
 * other callers such as UI must invoke them. Main action and directional handlers fan out to every
 * character in GameManager.Instance.CurrentPlayableCharacters. Pause goes to GameManager instead,
 * and a main action press goes to LevelManager during game over or after a lost life. The instance
 * is reached through the static Instance, which Awake sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Input manager, catches keyboard/touch/UI input and forwards it to the corresponding method (in that class or in the Character class)
	/// </summary>
	public class InputManager : MonoBehaviour
	{		
		/// <summary>
		/// Null until Awake runs; the most recently woken InputManager is the one returned.
		/// </summary>
		protected static InputManager _instance;
		public static InputManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// On awake, we set our instance
		/// </summary>
		public void Awake()
		{
			_instance=this;
			
		}

		/// <summary>
		/// On Update, we handle our keyboard events
		/// </summary>
		private void Update()
		{
			HandleKeyboard ();
		}

		/// <summary>
		/// Handles keyboard and virtual controller events
		/// </summary>
		protected virtual void HandleKeyboard()
		{
		    // Pause
		    if (Input.GetButtonDown("Pause"))      { PauseButtonDown(); }
		    // All three checks run every frame. On the frame a button goes down, GetButton is also
		    // true, so the down and held handlers both fire.
		    if (Input.GetButtonUp("Pause"))        { PauseButtonUp(); }
		    if (Input.GetButton("Pause"))          { PauseButtonPressed(); }

		    // Main action
		    if (Input.GetButtonDown("MainAction"))      { MainActionButtonDown(); }
		    if (Input.GetButtonUp("MainAction"))        { MainActionButtonUp(); }
		    if (Input.GetButton("MainAction"))          { MainActionButtonPressed(); }

		}

		/// <summary>
		/// Pause acts only on press; the release and hold handlers are empty hooks for subclasses.
		/// </summary>
		public virtual void PauseButtonDown()
		{
			GameManager.Instance.Pause ();
		}

		public virtual void PauseButtonUp()
		{

		}

		public virtual void PauseButtonPressed()
		{

		}

		public virtual void MainActionButtonDown()
		{
			// In the game over and lost-life states, the press triggers that state's action and
			// returns, so characters get MainActionStart only in other states.
			if (GameManager.Instance.Status == GameManager.GameStatus.GameOver)
			{				
				LevelManager.Instance.GameOverAction ();
				return;
			}

			if (GameManager.Instance.Status == GameManager.GameStatus.LifeLost)
			{
				LevelManager.Instance.LifeLostAction ();
				return;
			}

			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].MainActionStart ();
			}
		}

		public void MainActionButtonUp()
		{
			// Release and hold are forwarded without any status check, so characters still receive
			// MainActionEnd and MainActionOngoing after game over.
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].MainActionEnd ();
			}
		}

		public void MainActionButtonPressed()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].MainActionOngoing ();
			}
		}

		/// <summary>
		/// Each directional handler calls the matching Start, Ongoing or End method on every
		/// current playable character, in list order.
		/// </summary>
		public virtual void LeftButtonUp()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].LeftEnd ();
			}
		}

		public virtual void LeftButtonPressed()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].LeftOngoing ();
			}
		}

		public virtual void RightButtonDown()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].RightStart ();
			}
		}

		public virtual void RightButtonUp()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].RightEnd ();
			}
		}

		public virtual void RightButtonPressed()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].RightOngoing ();
			}
		}

		public virtual void DownButtonDown()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].DownStart ();
			}
		}

		public virtual void DownButtonUp()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].DownEnd ();
			}
		}

		public virtual void DownButtonPressed()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].DownOngoing ();
			}
		}

		public virtual void UpButtonDown()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].UpStart ();
			}
		}

		public virtual void UpButtonUp()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].UpEnd ();
			}
		}

		public virtual void UpButtonPressed()
		{
			for (int i=0;i<GameManager.Instance.CurrentPlayableCharacters.Count;i++)
			{
				GameManager.Instance.CurrentPlayableCharacters[i].UpOngoing ();
			}
		}
	}
}
