/*
 * Shows the difficulty picker, which starts hidden from Start. Each choice stops the current
 * audio, plays a click, stores the level, passes it to Menu.SetLevelDataByDifficultyLevel so the
 * level table and densities are set, and hides itself. The component's enabled flag doubles as the
 * selection state. Exit instead reopens the main menu and sets the MENU phase.
 */
using UnityEngine;

public class MenuDifficulty : MonoBehaviour {

	public Canvas gameModeCanvas;

	public DifficultyLevel difficultyLevel;

	public enum DifficultyLevel
	{
		EASY,
		NORMAL,
		HARD,
		VERY_HARD
	}

	// Use this for initialization
	void Start () {
		Hide();
	}

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}

	public string GetString(DifficultyLevel level)
	{
		if(level == DifficultyLevel.EASY)
		{
			return "Easy";
		}
		else if(level == DifficultyLevel.NORMAL)
		{
			return "Normal";
		}
		else if(level == DifficultyLevel.HARD)
		{
			return "Hard";
		}
		else if(level == DifficultyLevel.VERY_HARD)
		{
			return "Very Hard";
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

	public bool IsDifficultyLevelSelected()
	{
		// True whenever the picker is disabled. That includes before Show is ever called, since
		// Start hides it.
		return (this.enabled == false);
	}

	/// <summary>
	/// Sets EASY. Each of the four handlers sets the enum value one step after its own name (this
	/// one EASY, then NORMAL, HARD, VERY_HARD).
	/// </summary>
	public void VeryEasyButtonClicked()
	{
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();
		
		difficultyLevel = DifficultyLevel.EASY;
		GameManager.ins.menu.SetLevelDataByDifficultyLevel(difficultyLevel);
		
		
		Hide();
	}

	public void EasyButtonClicked()
	{
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();

		difficultyLevel = DifficultyLevel.NORMAL;
		GameManager.ins.menu.SetLevelDataByDifficultyLevel(difficultyLevel);


		Hide();
	}

	public void NormalButtonClicked()
	{
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();

		difficultyLevel = DifficultyLevel.HARD;
		GameManager.ins.menu.SetLevelDataByDifficultyLevel(difficultyLevel);


		Hide();
	}

	public void HardButtonClicked()
	{
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();

		difficultyLevel = DifficultyLevel.VERY_HARD;
		GameManager.ins.menu.SetLevelDataByDifficultyLevel(difficultyLevel);


		Hide();
	}
}
