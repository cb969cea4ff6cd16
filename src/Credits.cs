using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour {

	public Canvas		creditsCanvas;
	public GameObject	logoObject;
	public bool			backToMenuButtonPressed;

	void Start()
	{
		this.enabled = false;
		this.creditsCanvas.enabled = false;
	}


	// Active!
	public void Show()
	{
		// done to ensure that the short credits music can be played
		// PlayCredits uses PlayOneShot on the underlying audio - which fires correctly EVERY TIME play credits is called.
		GameManager.ins.am.Stop ();
		GameManager.ins.am.PlayCredits ();

		this.enabled = true;
		this.creditsCanvas.enabled = true;
		this.logoObject.SetActive (true);
		this.backToMenuButtonPressed = false;
	}

	public void Hide()
	{
		// stop the audio when the user is not in credits page
		GameManager.ins.am.Stop ();
		GameManager.ins.am.PlayTheme ();

		this.enabled = false;
		this.creditsCanvas.enabled = false;
		this.logoObject.SetActive (false);
	}
		

	void OnGUI()
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.fontSize = 14;
		style.normal.textColor = Color.green;
		if (CurrentBundleVersion.version.Length > 0)
		{
			GUI.Label(new Rect(5, 5, 200, 40), "v" + CurrentBundleVersion.version, style);
		}
	}

	// Button events
	public void BackToMenuButtonClicked()
	{
		GameManager.ins.am.PlayClick ();
		this.creditsCanvas.enabled = false;
		GameManager.ins.menu.Show (); 
		this.backToMenuButtonPressed = true;
	}
}
