/*
 * Runs the main menu screen and the popups layered over it. It switches whole canvases and fades
 * canvas groups in and out. On every OnGUI pass it re-derives the button labels and which buttons
 * are clickable from GameManager's audio, Google Play, hint and purchase state. Choosing a
 * difficulty copies one level table into levelsBasicData and writes the static enemy-density
 * strings. The new-game and credits clicks only raise public flags that other code can read, and
 * Show clears them again.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	public Canvas menuCanvas;
	public Canvas optionsCanvas;

	public CanvasGroup menuCanvasGroup;
	public CanvasGroup optionsCanvasGroup;
	public CanvasGroup buyAchievementsCanvasGroup;
	public CanvasGroup buyLeaderboardCanvasGroup;
	public CanvasGroup premimumCanvasGroup;
	public CanvasGroup facebookCanvasGroup;

	public Text audioToggleButtonText;
	public Text loginToggleButtonText;
	public Text premiumButtonText;
	public Text hintToggleButtonText;

    public Button ahcievementsButton;
    public Button leaderboardButton;
    public Button premiumButton;

	/// <summary>
	/// Raised by NewGameButtonClicked and CreditsButtonClicked, and reset to false on each Show.
	/// </summary>
	public bool newGameButtonPressed = false;
	public bool creditsButtonPressed = false;

	/// <summary>
	/// Static, so one set of density values is shared by every Menu instance and can be read
	/// without a Menu reference. Each is null until a difficulty is chosen, and it stays as a
	/// string that readers must parse.
	/// </summary>
	public static string pawnPerTiles;
	public static string knightPerTiles;
	public static string bishopPerTiles;
	public static string rookPerTiles;
	public static string queenPerTiles;

    /// <summary>
    /// Points at one of the four tables below after a difficulty is chosen. Row 0 holds the column
    /// headers and column 0 the row labels, so level data starts at [1,1]. For example, after
    /// NORMAL, [1,1] holds "12" (rooms for the first row).
    /// </summary>
    public string[,] levelsBasicData;
	private string[,] easyLevelsBasicData = {
        { string.Empty, "Rooms", "Min Side", "Max Side", "Min Margin", "Max Margin", "Min Crdr", "Max Crdr", "Teleport %"},
        { "Level 1", "10", "1", "5", "0", "2", "1", "1", "75"},
        { "Level 2", "25", "1", "5", "0", "1", "1", "2", "100"},
        { "Level 5", "5", "3", "6", "1", "5", "3", "6", "65"},
        { "Level 4", "9", "3", "8", "1", "6", "1", "6", "40"},
        { "Level 5", "14", "4", "8", "0", "4", "1", "3", "20"}
    };
    private string[,] normalLevelsBasicData = {
        { string.Empty, "Rooms", "Min Side", "Max Side", "Min Margin", "Max Margin", "Min Crdr", "Max Crdr", "Teleport %"},
        { "Level 1", "12", "1", "5", "0", "2", "1", "1", "75"},
        { "Level 2", "28", "1", "5", "0", "1", "1", "2", "100"},
        { "Level 5", "6", "3", "6", "1", "5", "3", "6", "65"},
        { "Level 4", "10", "3", "8", "1", "6", "1", "6", "40"},
        { "Level 5", "15", "4", "8", "0", "4", "1", "3", "20"}
    };
    private string[,] hardLevelsBasicData = {
        { string.Empty, "Rooms", "Min Side", "Max Side", "Min Margin", "Max Margin", "Min Crdr", "Max Crdr", "Teleport %"},
        { "Level 1", "14", "1", "5", "0", "2", "1", "1", "75"},
        { "Level 2", "32", "1", "5", "0", "1", "1", "2", "100"},
        { "Level 5", "8", "3", "6", "1", "5", "3", "6", "65"},
        { "Level 4", "12", "3", "8", "1", "6", "1", "6", "40"},
        { "Level 5", "16", "4", "8", "0", "4", "1", "3", "20"}
    };
    /// <summary>
    /// Its room counts match the hard table. It differs in side, margin and corridor limits, for
    /// example a Max Side of "10" instead of "8" in the fourth level row.
    /// </summary>
    private string[,] veryHardLevelsBasicData = {
        { string.Empty, "Rooms", "Min Side", "Max Side", "Min Margin", "Max Margin", "Min Crdr", "Max Crdr", "Teleport %"},
        { "Level 1", "14", "1", "5", "0", "2", "1", "1", "75"},
        { "Level 2", "32", "1", "6", "0", "1", "1", "2", "100"},
        { "Level 5", "8", "3", "8", "1", "6", "3", "6", "65"},
        { "Level 4", "12", "3", "10", "1", "6", "1", "8", "40"},
        { "Level 5", "16", "5", "10", "0", "4", "1", "3", "20"}
    };
    public Menu()
    {

    }

	private string testMessage = "BETA";

	/// <summary>
	/// Resets the menu to its base state. It turns off every popup group before making the main
	/// group visible, so no leftover popup covers the menu.
	/// </summary>
	public void Show ()
	{
		GameManager.ins.cm.SetCameraToMenuMode();

		this.enabled = true;
		this.menuCanvas.enabled = true;
		this.optionsCanvas.enabled = false;

		newGameButtonPressed = false;
		creditsButtonPressed = false;
        // These stay off only until the next OnGUI pass, which sets them again from the connection
        // and purchase state.
        ahcievementsButton.interactable = false;
        leaderboardButton.interactable = false;
        premiumButton.interactable = false;

		OptionsCanvasGroupVisible (false);
		BuyFromAchievementsCanvasGroupVisible(false);
		BuyFromLeaderboardCanvasGroupVisible(false);
		PremiumCanvasGroupVisible (false);
		ShowFacebookButton (true);
		MenuCanvasGroupVisible (true);

        GameManager.ins.menuBackgroundObject.SetActive(true);
	}

	public void Hide()
	{
		this.enabled = false;
		this.menuCanvas.enabled = false;
		this.optionsCanvas.enabled = false;

		OptionsCanvasGroupVisible (false);
		ShowFacebookButton (false);
		MenuCanvasGroupVisible (false);
	}

	/// <summary>
	/// Unity calls this only while the component is enabled, and possibly several times per frame.
	/// Hide therefore stops these refreshes, and the states set here overwrite anything set
	/// elsewhere.
	/// </summary>
	private void OnGUI()
	{
		// Set button texts
		if(GameManager.ins.am.GetComponent<AudioSource>().mute == true)
		{
			audioToggleButtonText.text = "Sounds: Off";
		}
		else
		{
			audioToggleButtonText.text = "Sounds: On";
		}

		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			loginToggleButtonText.text = "Google Play Services: On";
		}
		else
		{
			loginToggleButtonText.text = "Google Play Services: Off";
		}

		if(GameManager.ins.isHintOn == true)
		{
			hintToggleButtonText.text = "Hint: On";
		}
		else
		{
			hintToggleButtonText.text = "Hint: Off";
		}

		if(GameManager.ins.iap.IsBought() == true)
		{
			premiumButtonText.text = "Premium: Yes!";
            this.premiumButton.interactable = false;
        }
		else
		{
			premiumButtonText.text = "Premium: No";
            this.premiumButton.interactable = true;
        }

		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.fontSize = 30;
		style.normal.textColor = Color.green;

		// Achievements and leaderboard need both a live connection and the player's opt-in.
		// Connected with googlePlayServiceWanted false still disables them.
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED || GameManager.ins.googlePlayServiceWanted == false)
		{
			ahcievementsButton.interactable = false;
			leaderboardButton.interactable = false;
		}
		else
		{
			ahcievementsButton.interactable = true;
			leaderboardButton.interactable = true;
		}

		if(GameManager.ins.debugBuild == true)
		{
			GUI.Label( new Rect(100f, 10f, 200f, 40f), testMessage, style);
			GUI.Label( new Rect(300f, 10f, 400f, 40f), "Connected: " + (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED), style);
		}
	}

	/// <summary>
	/// Escape (the Android back key) quits the app, but only while the menu is enabled.
	/// </summary>
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}

	public void SetLevelDataByDifficultyLevel(MenuDifficulty.DifficultyLevel difficultyLevel)
	{
		SetLevelsBasicData (difficultyLevel);
	}

    /// <summary>
    /// The first assignment is a fallback for any enum value that no case matches. In that case the
    /// density statics keep their previous values.
    /// </summary>
    private void SetLevelsBasicData(MenuDifficulty.DifficultyLevel difficultyLevel)
	{
        this.levelsBasicData = normalLevelsBasicData;

		switch(difficultyLevel)
		{
		case MenuDifficulty.DifficultyLevel.EASY:
			// Smaller first values go with harder levels, for example pawns "15" on EASY down to
			// "9" on VERY_HARD. The queen value "150" is the same on every level.
			SetEnemyDensities ("15", "20", "60", "90", "150");
                this.levelsBasicData = easyLevelsBasicData;
			break;
		case MenuDifficulty.DifficultyLevel.NORMAL:
			SetEnemyDensities ("13", "20", "60", "90", "150");
                this.levelsBasicData = normalLevelsBasicData;
			break;
		case MenuDifficulty.DifficultyLevel.HARD:
			SetEnemyDensities ("11", "20", "55", "80", "150");
                this.levelsBasicData = hardLevelsBasicData;
			break;
		case MenuDifficulty.DifficultyLevel.VERY_HARD:
			SetEnemyDensities ("9", "20", "40", "70", "150");
                this.levelsBasicData = veryHardLevelsBasicData;
			break;
		}
	}

	/// <summary>
	/// The parameters shadow the static fields, which is why each assignment has to be qualified
	/// with Menu.
	/// </summary>
	private void SetEnemyDensities(string pawnPerTiles, string knightPerTiles, string bishopPerTiles, string rookPerTiles, string queenPerTiles)
	{
		Menu.pawnPerTiles	 	= pawnPerTiles;
		Menu.knightPerTiles	 	= knightPerTiles;
		Menu.bishopPerTiles	 	= bishopPerTiles;
		Menu.rookPerTiles	 	= rookPerTiles;
		Menu.queenPerTiles		= queenPerTiles;
	}

	private void ShowFacebookButton(bool visible)
	{
		FacebookCanvasGroupVisible (visible);
	}
	
	public void NewGameButtonClicked()
	{
		newGameButtonPressed = true;
		GameManager.ins.am.PlayClick();
		GameManager.ins.menuGameMode.gameModeCanvas.enabled = false; // Dismiss Game mode right away
	}
	
	public void AudioToggleButtonClicked()
	{
		// Only flips the mute flag. The label follows on the next OnGUI pass.
		GameManager.ins.am.GetComponent<AudioSource>().mute = !GameManager.ins.am.GetComponent<AudioSource>().mute;
	}
	
	public void LoginToggleButtonClicked()
	{
		// Setting googlePlayServiceWanted before the call keeps the opt-in in step with the
		// request, so OnGUI gates the achievements and leaderboard buttons by it even while
		// connecting.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			GameManager.ins.googlePlayServiceWanted = false;
			GameManager.ins.DisconnectGPC();
		}
		else
		{
			GameManager.ins.googlePlayServiceWanted = true;
			GameManager.ins.ConnectGPC();
		}
	}
	
	public void FacebookButtonClicked()
	{
		GameManager.ins.am.PlayClick();
		// Also starts a Google Play connection attempt before opening the external page.
		GameManager.ins.ConnectGPC ();
		Application.OpenURL ("http://www.facebook.com/examplepage");
	}
	
	public void CreditsButtonClicked()
	{
		GameManager.ins.am.PlayClick();
		creditsButtonPressed = true;
	}
	public void AchievementsButtonClicked()
	{
		// If the product is not bought, the achievements UI is replaced by the buy popup, and the
		// main group is hidden so it can't take clicks underneath.
		if(GameManager.ins.iap.IsBought() == true)
		{
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}
		else
		{
			MenuCanvasGroupVisible(false);
			BuyFromAchievementsCanvasGroupVisible(true);
		}
	}

	public void BuyNowButtonFromAchievementsPopUpClicked()
	{
		// The popup closes right after the purchase request starts, without waiting for the
		// result. Labels change only once IsBought reports true on a later OnGUI pass.
		ActualBuying();
		BuyFromAchievementsCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}

	public void ExitButtonFromAchievementsPopUpClicked()
	{
		BuyFromAchievementsCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}

	public void LeaderboardButtonClicked()
	{
		if(GameManager.ins.iap.IsBought() == true)
		{
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();	
		}
		else
		{
			MenuCanvasGroupVisible(false);
			BuyFromLeaderboardCanvasGroupVisible(true);
		}
	}

	public void BuyNowButtonFromLeaderboardPopUpClicked()
	{
		ActualBuying();
		BuyFromLeaderboardCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}

	public void ExitButtonFromLeaderboardPopUpClicked()
	{
		BuyFromLeaderboardCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}
	public void PremiumButtonClicked()
	{
		// Does nothing once bought. OnGUI also makes the button non-interactable in that case.
		if(GameManager.ins.iap.IsBought() == false)
		{
			MenuCanvasGroupVisible(false);
			PremiumCanvasGroupVisible(true);
		}
	}
	
	public void BuyNowButtonFromPremiumPopUpClicked()
	{
		ActualBuying();
		PremiumCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}
	
	public void ExitButtonFromPremiumPopUpClicked()
	{
		PremiumCanvasGroupVisible(false);
		MenuCanvasGroupVisible(true);
	}
	
	public void OptionsButtonClicked()
	{
		// Options uses a separate canvas, so both the canvas switch and the group visibility are
		// needed.
		this.menuCanvas.enabled = false;
		this.optionsCanvas.enabled = true;
		OptionsCanvasGroupVisible (true);
	}
	
	public void OptionsExitButtonClicked()
	{
		this.optionsCanvas.enabled = false;
		this.menuCanvas.enabled = true;
		OptionsCanvasGroupVisible (false);
	}
	
	public void HintToggleButtonClicked()
	{
		GameManager.ins.am.PlayClick();
		GameManager.ins.isHintOn = !GameManager.ins.isHintOn;
	}
	
	public void ExitButtonClicked()
	{
		Application.Quit();
	}

	private void ActualBuying()
	{
		// The purchase is requested only if the product is not owned yet, so all three buy buttons
		// can call this safely after buying.
		if(GameManager.ins.iap.IsBought() == false)
		{
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.purchase(GameManager.ins.iap.PRODUCT_ONE_ID);
		}
	}

	/// <summary>
	/// All six helpers below work the same way. Alpha 0, interactable false and blocksRaycasts
	/// false together make a group invisible and stop it from catching clicks meant for what lies
	/// beneath.
	/// </summary>
	private void MenuCanvasGroupVisible(bool visible)
	{
		menuCanvasGroup.alpha 			= visible == true ? 1f : 0f;
		menuCanvasGroup.interactable 	= visible;
		menuCanvasGroup.blocksRaycasts 	= visible;
	}

	private void OptionsCanvasGroupVisible(bool visible)
	{
		optionsCanvasGroup.alpha 			= visible == true ? 1f : 0f;
		optionsCanvasGroup.interactable 	= visible;
		optionsCanvasGroup.blocksRaycasts 	= visible;
	}

	private void BuyFromAchievementsCanvasGroupVisible(bool visible)
	{
		buyAchievementsCanvasGroup.alpha 			= visible == true ? 1f : 0f;
		buyAchievementsCanvasGroup.interactable 	= visible;
		buyAchievementsCanvasGroup.blocksRaycasts 	= visible;
	}

	private void BuyFromLeaderboardCanvasGroupVisible(bool visible)
	{
		buyLeaderboardCanvasGroup.alpha 		= visible == true ? 1f : 0f;
		buyLeaderboardCanvasGroup.interactable 	= visible;
		buyLeaderboardCanvasGroup.blocksRaycasts= visible;
	}
	
	private void PremiumCanvasGroupVisible(bool visible)
	{
		premimumCanvasGroup.alpha 			= visible == true ? 1f : 0f;
		premimumCanvasGroup.interactable 	= visible;
		premimumCanvasGroup.blocksRaycasts 	= visible;
	}

	private void FacebookCanvasGroupVisible(bool visible)
	{
		facebookCanvasGroup.alpha 			= visible == true ? 1f : 0f;
		facebookCanvasGroup.interactable 	= visible;
		facebookCanvasGroup.blocksRaycasts 	= visible;
	}
}
