/*
 * Plays game sounds through a single AudioSource on the same GameObject, with one public method
 * per clip assigned in the inspector. Each Play method passes its clip to PlayOneShot, so several
 * sounds can overlap on that one source. Awake must run before any Play or Stop call, because the
 * source is looked up there.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	private AudioSource audioPlayer;

	public AudioClip themeClip;

	// applies to Credits, BackToMenu buttons, and new game buttons
	public AudioClip clickClip;

	public AudioClip pawnClip;

	public AudioClip knightClip;

	public AudioClip bishopClip;

	public AudioClip rookClip;

	public AudioClip queenClip;

	public AudioClip teleportClip;

	public AudioClip deathClip;

	public AudioClip creditsClip;

	public AudioClip winningClip;

	public AudioClip up1to2Clip;

	public AudioClip up2to3Clip;

	public AudioClip up3to4Clip;

	public AudioClip up4to5Clip;


	void Awake()
	{
		// The AudioSource must sit on this GameObject; otherwise the field stays null and every
		// later call throws.
		audioPlayer = GetComponent<AudioSource> ();
	}

	public void Stop()
	{
		audioPlayer.Stop ();
	}

	public void PlayTheme()
	{
		// PlayOneShot ignores the source's loop setting, so the theme plays once per call.
		audioPlayer.PlayOneShot (themeClip);
	}

	public void PlayClick()
	{
		audioPlayer.PlayOneShot (clickClip);
	}

	// Player movement sound(s)
	public void PlayPawn()
	{
		audioPlayer.PlayOneShot (pawnClip);
	}

	public void PlayKnight()
	{
		audioPlayer.PlayOneShot (knightClip);
	}

	public void PlayBishop()
	{
		audioPlayer.PlayOneShot (bishopClip);
	}

	public void PlayRook()
	{
		audioPlayer.PlayOneShot (rookClip);
	}

	public void PlayQueen()
	{
		audioPlayer.PlayOneShot (queenClip);
	}

	// Others
	public void PlayTeleport()
	{
		audioPlayer.PlayOneShot (teleportClip);
	}

	public void PlayDeath()
	{
		audioPlayer.PlayOneShot (deathClip);
	}

	public void PlayCredits()
	{
		audioPlayer.PlayOneShot (creditsClip);
	}

	// for defeating a level
	public void PlayWinning()
	{
		audioPlayer.PlayOneShot (winningClip);
	}

	// Playing different sounds when the next level is entered.
	public void PlayUp1to2()
	{
		// There is one clip per level step, and the caller picks the method that matches the level
		// being entered.
		audioPlayer.PlayOneShot (up1to2Clip);
	}

	public void PlayUp2to3()
	{
		audioPlayer.PlayOneShot (up2to3Clip);
	}

	public void PlayUp3to4()
	{
		audioPlayer.PlayOneShot (up3to4Clip);
	}

	public void PlayUp4to5()
	{
		audioPlayer.PlayOneShot (up4to5Clip);
	}
}
