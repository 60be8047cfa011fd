using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Small helpers for the runner's GUI and animators.
	/// </summary>
	public static class DerbyTools
	{
		/// <summary>
		/// Takes the image's colour to the given one over the duration.
		/// </summary>
		public static IEnumerator FadeImage(Image target, float duration, Color color)
		{
			Color startColor = target.color;
			for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
			{
				target.color = Color.Lerp(startColor, color, t);
				yield return null;
			}
			target.color = color;
		}

		/// <summary>
		/// Sets a bool parameter on the animator, when there is one.
		/// </summary>
		public static void UpdateAnimatorBool(Animator animator, string parameterName, bool value)
		{
			if (animator != null)
			{
				animator.SetBool(parameterName, value);
			}
		}

		/// <summary>
		/// Sets a float parameter on the animator, when there is one.
		/// </summary>
		public static void UpdateAnimatorFloat(Animator animator, string parameterName, float value)
		{
			if (animator != null)
			{
				animator.SetFloat(parameterName, value);
			}
		}
	}
}
