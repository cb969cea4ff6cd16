/*
 * Drives the in-game HUD and the pause, game-over, game-won and like-us overlays, reading all game
 * state through GameManager.ins. Show and Hide switch the HUD canvas and reset the overlays, OnGUI
 * rewrites the labels on each GUI call, and Update turns the guide arrow toward the board
 * manager's target. Pausing works by setting Time.timeScale. When ads are on and the product is
 * not bought, an interstitial is loaded ahead of time and shown on the first press of Play Again
 * or Back to Menu, and the next press carries out the action.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoFrame : MonoBehaviour { // Controlling the Head-Up Display (HUD) and Pause Menu.

	const float arrowSpeed = 10f;

	public Canvas hudCanvas;

	public Text audioToggleButtonText;
	public Text hintToggleButtonText;

	public Text scoreText;
	public Text bonusText;
	public Text moveCountText;
	public Text levelText;
	public Text gameModeText;
	public Text timerText;
	
	public GameObject timerPanel;
	public GameObject settingsPanel;

	public GameObject arrowObject;

	public CanvasGroup pauseButtonsCanvasGroup;
	public CanvasGroup gameOverCanvasGroup;
	public CanvasGroup gameWonCanvasGroup;
	public CanvasGroup likeUsCanvasGroup;

	public Button backToMenuButton;

	public string debugText;

	/// <summary>
	/// Set by the ad controller's loaded callback and cleared when the ad closes; it decides
	/// whether a button press shows an ad.
	/// </summary>
	bool interstitialLoaded;
	/// <summary>
	/// Makes each ad show once per action: the first press shows it and sets this, and the next
	/// press clears it and proceeds.
	/// </summary>
	bool advertisementWatched;

	private string adUnitId = "YOUR_ADMOB_AD_UNIT_ID";

	/// <summary>
	/// Ad callbacks are registered only if ads are on and the product already reads PURCHASED-free;
	/// a product still UNKNOWN here counts as not bought.
	/// </summary>
	void Start()
	{
		Hide();
		if(GameManager.ins.activateAds && !GameManager.ins.iap.IsBought()) {
			SA_Singleton<AndroidAdMobController>.Instance.Init(adUnitId);

			SA_Singleton<AndroidAdMobController>.Instance.AddKeyword ("game");
			SA_Singleton<AndroidAdMobController>.Instance.AddKeyword("chess");
			SA_Singleton<AndroidAdMobController>.Instance.AddKeyword("dungeon");
			SA_Singleton<AndroidAdMobController>.Instance.AddKeyword("hack");
			SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
			SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstisialsClosed;
		}
	}

	public void LoadMyAd()
	{
		// Skips the request while an interstitial is already loaded, so repeated calls don't stack
		// loads.
		if(GameManager.ins.activateAds && !interstitialLoaded && !GameManager.ins.iap.IsBought())
			SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}

	void OnInterstisialsLoaded()
	{
		if(GameManager.ins.activateAds)
		interstitialLoaded = true;
	}

	void OnInterstisialsClosed()
	{
		if(GameManager.ins.activateAds)
		interstitialLoaded = false;
	}

	void OnGUI()
	{
		if (hudCanvas.enabled) {
			// Labels are rebuilt on every OnGUI call; the level text uses currentLevel plus one,
			// so index 0 of 10 levels shows "Level 1 / 10".
			scoreText.text		= "Score " + GameManager.ins.player.score;
			bonusText.text 		= "Bonus " + GameManager.ins.player.currentBonus;
			moveCountText.text 	= "Moves " + GameManager.ins.player.moveCount;
			levelText.text 		= "Level " + GameManager.ins.lm.GetCurrentLevelNumber() + " / " + GameManager.ins.lm.GetNumberOfLevels();
			string gameMode = GameManager.ins.menuGameMode.GetString(GameManager.ins.menuGameMode.gameMode);
			string gameDifficutly = GameManager.ins.menuDifficulty.GetString(GameManager.ins.menuDifficulty.difficultyLevel);
			gameModeText.text   = gameMode + " - " + gameDifficutly;
			if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ)
				timerText.text = "Time left " + GameManager.ins.player.blitzTimer.ToString("0.0");
		}

		// The sound label is refreshed only while the pause buttons are interactable, which is how
		// this class marks the pause menu as shown.
		if (pauseButtonsCanvasGroup.interactable) {
			if (GameManager.ins.am.GetComponent<AudioSource>().mute)
				audioToggleButtonText.text = "Sounds: Off";
			else
				audioToggleButtonText.text = "Sounds: On";
		}
		if (GameManager.ins.isHintOn)
			hintToggleButtonText.text = "Hint: On";
		else 
			hintToggleButtonText.text = "Hint: Off";

		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.fontSize = 30;
		style.normal.textColor = Color.green;
		// Debug labels use immediate-mode GUI and are drawn only in debug builds, though the style
		// is built on every call.
		if (GameManager.ins.debugBuild) {
			GUI.Label(new Rect(100, 10, 400, 40), "BETA", style);
			GUI.Label(new Rect(300, 10, 400, 40), "Connected: " + (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) , style);
			debugText = "Ad loaded: " + interstitialLoaded;
			if (debugText.Length > 0)
			{   
				GUI.Label( new Rect( 300, 50, 400, 40 ), debugText, style);
			}
		}
	}


//----------------------- BUTTON AND MENU CONTROLLING FUNCTIONS -----------------------

	public void Show() {
		hudCanvas.enabled = true; 						// INFO FRAME - hud always visible except during menus

		settingsPanel.SetActive(true);

		arrowObject.SetActive(true);
		
		// All overlays start hidden except the like-us group.
		PauseButtonsCanvasGroupVisible(false);
		GameOverCanvasGroupVisible(false);
		GameWonCanvasGroupVisible(false);
		ShowLikeUsButton(true);

		if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ)
			timerPanel.SetActive(true);
		else
			timerPanel.SetActive(false);
	}

	public void Hide() {
		PauseButtonsCanvasGroupVisible(false);
		GameOverCanvasGroupVisible(false);
		GameWonCanvasGroupVisible(false);
		ShowLikeUsButton(false);
		
		hudCanvas.enabled = false;
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape))  { 		// Quit on Escape for the PC version
			Application.Quit();
		}

		// The arrow turns only while the HUD canvas is enabled.
		if (hudCanvas.enabled)
			RotateArrow();
	}


	void ShowLikeUsButton(bool visible)
	{
		LikeUsCanvasGroupVisible(visible);
	}

	/// <summary>
	/// Turns the arrow by a share of the remaining gap each frame, easing in: with arrowSpeed 10 at
	/// 60 fps, a gap of 90 turns by 10 * (1/60) * 90 = 15 this frame. Gaps of 1 or less are left
	/// alone so the arrow doesn't jitter. Time.deltaTime is 0 while paused, so the arrow freezes
	/// then.
	/// </summary>
	void RotateArrow()
	{
		if (GameManager.ins.bm.arrowTarget != null) {
			Vector2 v1 = GameManager.ins.player.transform.position;
			Vector2 v2 = GameManager.ins.bm.arrowTarget.transform.position;
			float a1 = arrowObject.GetComponent<Image>().transform.eulerAngles.z;
			
			float angleDifference = MathUtils.AngleBetweenPointsInUnityScale (v2, v1, a1);
			
			if (Mathf.Abs(angleDifference) > 1.0f)
				arrowObject.GetComponent<Image> ().transform.Rotate (Vector3.forward, arrowSpeed * Time.deltaTime * angleDifference);
		}
	}

	public void ShowPauseMenuButtons() {
		GameManager.ins.am.PlayClick();
		TogglePauseMenu();
	}

	public void AudioToggleButtonClicked() {
		// Flips mute directly on the audio manager's AudioSource without a click sound; OnGUI
		// updates the label.
		GameManager.ins.am.GetComponent<AudioSource> ().mute = !GameManager.ins.am.GetComponent<AudioSource> ().mute;
	}

	public void CenterButtonClicked() {
		GameManager.ins.am.PlayClick();
		GameManager.ins.cm.CenterCameraTo (GameManager.ins.player.transform.position);
		GameManager.ins.cm.SetCameraViewportSizeToStartingValue();
	}

	public void HintToggleButtonClicked() {
		GameManager.ins.am.PlayClick();
		GameManager.ins.isHintOn = !GameManager.ins.isHintOn;
		// The movement hint is recomputed only while the pause buttons are interactable.
		if (pauseButtonsCanvasGroup.interactable)
			GameManager.ins.bm.UpdateMovementHint();
	}

	public void ExitButtonClicked() {
		GameManager.ins.am.PlayClick();
		TogglePauseMenu();
	}

	void TogglePauseMenu() {
		// Pause state is read from Time.timeScale itself: exactly 1 counts as running, and any
		// other value counts as paused and is reset to 1.
		if(Time.timeScale == 1.0f) {
			Time.timeScale = 0f;
			PauseButtonsCanvasGroupVisible(true);
		}
		else {
			Time.timeScale = 1.0f;
			PauseButtonsCanvasGroupVisible(false);
		}
	}

	public void ResignButtonClicked() {
		GameManager.ins.am.PlayClick();
		// Restores normal time so the menu and the next game don't start frozen when resigning
		// from the paused state.
		Time.timeScale = 1.0f;
		BackToMenuActivities();
	}

	public void LikeUsButtonClicked()
	{
		GameManager.ins.am.PlayClick();
		Application.OpenURL("http://www.facebook.com/example.page");
	}

	public void PlayAgainButtonClicked() {

		// With a loaded ad still unwatched, this press only shows the ad and returns; the restart
		// below happens on the next press. With no ad loaded, the restart runs at once.
		if(GameManager.ins.activateAds && !GameManager.ins.iap.IsBought() && interstitialLoaded && !advertisementWatched) {
			Debug.Log("About to show the ad.");
			SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
			advertisementWatched = true;
			return;
		}

		// Clears the flag so the next game over can show an ad again.
		advertisementWatched = false;
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();
		GameOverCanvasGroupVisible(false);
		// Teardown order before StartGame: hide the HUD, destroy map and enemies, then deactivate
		// the player.
		Hide();
		GameManager.ins.DestroyMapAndEnemies();
		GameManager.ins.player.gameObject.SetActive(false);
		GameManager.ins.StartGame();
	}

	public void BackToMenuButtonClicked() {

		// Same one-ad-per-action rule as PlayAgainButtonClicked.
		if(GameManager.ins.activateAds && !GameManager.ins.iap.IsBought() && interstitialLoaded && !advertisementWatched) {
			SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
			advertisementWatched = true;
			return;
		}

		advertisementWatched = false;
		GameManager.ins.am.Stop();
		GameManager.ins.am.PlayClick();
		GameOverCanvasGroupVisible(false);
		BackToMenuActivities();
	}

	void BackToMenuActivities()
	{
		Hide();
		GameManager.ins.DestroyMapAndEnemies();
		GameManager.ins.player.gameObject.SetActive(false);
		GameManager.ins.menu.Show();
		GameManager.ins.am.PlayTheme();
		GameManager.ins.lm.ResetLevels();
		GameManager.ins.currentPhase = GameManager.Phase.MENU;
	}

	public void PauseButtonsCanvasGroupVisible(bool visible) {
		// Alpha, interactable and blocksRaycasts change together so a hidden group neither draws
		// nor takes clicks; OnGUI and HintToggleButtonClicked treat interactable as the
		// pause-shown flag.
		pauseButtonsCanvasGroup.alpha = visible ? 1f : 0f;
		pauseButtonsCanvasGroup.interactable = visible;
		pauseButtonsCanvasGroup.blocksRaycasts = visible;
	}

	public void GameOverCanvasGroupVisible(bool visible) {
		gameOverCanvasGroup.alpha = visible ? 1f : 0f;
		gameOverCanvasGroup.interactable = visible;
		gameOverCanvasGroup.blocksRaycasts = visible;
	}

	public void GameWonCanvasGroupVisible(bool visible) {
		gameWonCanvasGroup.alpha = visible ? 1f : 0f;
		gameWonCanvasGroup.interactable = visible;
		gameWonCanvasGroup.blocksRaycasts = visible;
	}

	public void LikeUsCanvasGroupVisible(bool visible) {
		likeUsCanvasGroup.alpha = visible ? 1f : 0f;
		likeUsCanvasGroup.interactable = visible;
		likeUsCanvasGroup.blocksRaycasts = visible;
	}
}
