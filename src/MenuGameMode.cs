/*
 * Shows the game-mode picker, which starts hidden from Start. OnGUI unlocks the Assassin and Blitz
 * buttons only when the in-app product is bought, so without it only Run is selectable. Each
 * choice stores gameMode and hides the picker. IsModeSelected reads the disabled component as
 * "chosen", and Exit returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGameMode : MonoBehaviour {

	public Canvas gameModeCanvas;
	public Button assassinButton;
	public Button blitzButton;
	

	public GameMode gameMode;
	
	public enum GameMode
	{
		RUN,
		ASSASSIN,
		BLITZ,
	}
	
	// Use this for initialization
	void Start () {
		Hide();
	}

	/// <summary>
	/// Runs only while enabled, re-checking the purchase every GUI pass, so buttons unlock as soon
	/// as IsBought turns true.
	/// </summary>
	void OnGUI()
	{
		if(GameManager.ins.iap.IsBought() == true)
		{
			assassinButton.interactable = true;
			blitzButton.interactable = true;
		}
		else
		{
			assassinButton.interactable = false;
			blitzButton.interactable = false;
		}
	}
	
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}
	
	public string GetString(GameMode mode)
	{
		if(mode == GameMode.RUN)
		{
			return "Run Through";
		}
		else if(mode == GameMode.ASSASSIN)
		{
			return "Assassin";
		}
		else if(mode == GameMode.BLITZ)
		{
			return "Blitz";
		}
		return string.Empty;
	}
	
	public void Show ()
	{
		this.enabled = true;
		gameModeCanvas.enabled = true;
	}
	
	public void Hide()
	{
		this.enabled = false;
		gameModeCanvas.enabled = false;
	}
	
	public void ExitButtonClicked()
	{
		Hide();
		GameManager.ins.menu.Show();
		GameManager.ins.currentPhase = GameManager.Phase.MENU;
	}

	public bool IsModeSelected()
	{
		// Also true before the first Show, because Start disables the component.
		return (this.enabled == false);
	}
	
	public void RunThroughButtonClicked()
	{
		GameManager.ins.am.PlayClick();
		
		gameMode = GameMode.RUN;
		
		Hide();
	}
	
	public void AssassinButtonClicked()
	{
		GameManager.ins.am.PlayClick();		
		gameMode = GameMode.ASSASSIN;
		
		Hide();
	}
	
	public void BlitzButtonClicked()
	{
		GameManager.ins.am.PlayClick();		
		gameMode = GameMode.BLITZ;
		
		Hide();
	}
}
