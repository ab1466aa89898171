/*
 * Switches a story character's expression by jumping its Animator straight to a named state and,
 * for most states, starting the talking sound through AudioManager. Most methods that play a
 * "prica" state also call CharacterTalking, while the "1" variants and SetSleepyIddle change only
 * the animation. StartTalking and StopTalking drive the isTalking bool instead, and StopTalking
 * also stops talkingSrc. Every animator call is guarded, so a character with no Animator still
 * gets its audio calls.
 */
using UnityEngine;

public class CharacterScript : MonoBehaviour {

	/// <summary>
	/// May be left unassigned; each method then skips only the animation step.
	/// </summary>
	public Animator charAnimator;

	/// <summary>
	/// Only sets the animator bool; no sound is started here.
	/// </summary>
	public void StartTalking()
	{
		if (charAnimator != null)
		{
			charAnimator.SetBool ("isTalking", true);
		}
	}

	/// <summary>
	/// Clears the bool when an animator exists, then always stops the talking source.
	/// </summary>
	public void StopTalking()
	{
		if (charAnimator != null)
		{
			charAnimator.SetBool ("isTalking", false);

		}

		AudioManager.Instance.talkingSrc.Stop ();
	}

	public void SetDefaultIddle()
	{
		if (charAnimator != null)
		{
			// Animator.Play jumps to the named state at once instead of waiting for a transition.
			charAnimator.Play ("prica pocetna");
		}
		// The talking sound is started after the state switch, even when there is no animator.
		AudioManager.Instance.CharacterTalking ();
	}

	public void SetHappyIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica srecno pocetna");
		}
		AudioManager.Instance.CharacterTalking ();
	}

	/// <summary>
	/// Expression-only variant: plays the state without starting any talking sound.
	/// </summary>
	public void SetHappy1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("srecno");
		}
	}

	public void SetConfusedIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica zbunjen pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetConfused1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("zbunjen");
		}

	}

	public void SetScaredIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica uplasen pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetScared1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("uplasen");
		}

	}

	public void SetSurprisedIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica iznenadjeno pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetAngryIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica ljut pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetAngry1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("ljut");
		}
	}

	public void SetSadIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica tuzan pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetSad1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("tuzan");
		}

	}

	/// <summary>
	/// Unlike the other "prica" states, no talking sound is started here.
	/// </summary>
	public void SetSleepyIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica pospano pocetna");
		}

	}

	public void SetAbsentMindedIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica zamisljen pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetAbsentMinded1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("zamisljen");
		}
	}

	public void SetAngry2Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica besan pocetna");
		}
		AudioManager.Instance.CharacterTalking ();

	}

	public void SetShyIddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("prica stidljivo pocetna");
		}
		AudioManager.Instance.CharacterTalking ();
	}

	/// <summary>
	/// Same pattern as the other "1" variants: animation only.
	/// </summary>
	public void SetShy1Iddle()
	{
		if (charAnimator != null)
		{
			charAnimator.Play ("stidljivo");
		}

	}

}
