/*
 * Keeps the central references to the other managers and drives the game through a phase state
 * machine that Update runs every frame. The menus lead through game mode and difficulty selection
 * to StartGame. Each turn then goes from player movement, to a one-frame win check, to enemy
 * movement and back, until game over or game won. Start shows a loading screen. A coroutine sets a
 * flag after five seconds, and Update then runs the one-time setup. Every 100 frames the average
 * Update time is logged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public enum Phase
    {
        MENU,
        CREDITS,
        MENU_GAME_MODE_SELECTION,
        MENU_DIFFICULTY_SELECTION,
        PLAYER_MOVEMENT_PHASE,
        PLAYER_AUTO_PHASE,
        ENEMY_MOVEMENT_PHASE,
        GAME_OVER_PHASE,
        GAME_WON_PHASE
    }

    /// <summary>
    /// The first Awake claims the static reference; later instances leave it unchanged.
    /// </summary>
    public static GameManager ins = null;
    public bool debugBuild;
    public bool activateAds;
    public bool googlePlayServiceWanted;
    public CanvasGroup loadingCanvasGroup;
    public Player player;
    public BoardManager bm;
    public EnemyManager em;
    public CameraManager cm;
    public AI ai;
    public LevelManager lm;
    public AudioManager am;
    public Menu menu;
    public MenuGameMode menuGameMode;
    public MenuDifficulty menuDifficulty;
    public InfoFrame infoFrame;
    public Credits credits;
    public GameObject menuBackgroundObject;
    public GameAchievements achievements;
    public ChessHackIAP iap;
    public bool isHintOn;
    public float lastScreenWidth;
    public float lastScreenHeigth;
    private bool isTimeToInitializedAfterLoadingScreen;
    public Phase currentPhase;
    /// <summary>
    /// The stopwatch adds up only the time spent inside Update across frames. After 100 frames the
    /// total is divided by 100 and logged, so 250 ms gives 2.5 ms/round, and then both are reset.
    /// </summary>
    private static int performanceCounter = 0;
    private Stopwatch sw = new Stopwatch();

    void Awake()
    {
        if(ins == null)
        {
            ins = this;
        }
    }

    void Start()
    {
        isHintOn = true;
        // These flags are set here every time, overriding any inspector values.
        debugBuild = false;
        activateAds = true;
        credits.logoObject.SetActive(false);
        player.gameObject.SetActive(false);
        currentPhase = Phase.MENU;
        // The achievements object is created here but initialized only after the loading screen.
        achievements = new GameAchievements();
        googlePlayServiceWanted = true;

        // set camera to be as good as possible for loaded screen size
        ins.cm.SetCameraToMenuMode();
        ins.menuBackgroundObject.SetActive(true);

        // keep main menu hidden behind the loading screen until initialization has been done
        menu.Hide();
        LoadingCanvasGroupVisible(true);

        // after small wait we hide loading screen
        StartCoroutine(WaitRoutine());
    }

    private IEnumerator WaitRoutine()
    {
        // Fixed delay; the actual setup happens on the next Update that sees the flag.
        yield return new WaitForSeconds(5f);
        isTimeToInitializedAfterLoadingScreen = true;
    }

    void Update()
    {
        if (performanceCounter >= 100)
        {
            UnityEngine.Debug.Log("GameManager.Update(): elapsed = " + (float)sw.ElapsedMilliseconds / performanceCounter + " ms/round");
            performanceCounter = 0;
            sw.Reset();
        }
        performanceCounter++;
        sw.Start();
        DoAfterLoadingInitialization();
        CheckWindowResize();

        switch(currentPhase)
        {
            case Phase.MENU:
                MenuPhase();
                break;
            case Phase.CREDITS:
                CreditsPhase();
                break;
            case Phase.MENU_GAME_MODE_SELECTION:
                MenuGameModeSelectionPhase();
                break;
            case Phase.MENU_DIFFICULTY_SELECTION:
                MenuDifficultySelectionPhase();
                break;
            case Phase.PLAYER_MOVEMENT_PHASE:
                PlayerMovementPhase();
                break;
            case Phase.PLAYER_AUTO_PHASE:
                PlayerAutoPhase();
                break;
            case Phase.ENEMY_MOVEMENT_PHASE:
                EnemyMovementPhase();
                break;
            case Phase.GAME_OVER_PHASE:
                GameOverPhase();
                break;
            case Phase.GAME_WON_PHASE:
                PlayerWonPhase();
                break;
            default:
                break;
        }
        sw.Stop();
    }

    private void DoAfterLoadingInitialization()
    {
        if(isTimeToInitializedAfterLoadingScreen)
        {
            // The flag is cleared first, so the event subscription and store loading happen only
            // once.
            isTimeToInitializedAfterLoadingScreen = false;
            LoadingCanvasGroupVisible(false);
            achievements.InitAchievements();
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
            ConnectGPC();
            iap.LoadGameStore();
            ins.am.PlayTheme();
            menu.Show();
        }
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            // Connection successful
        }
    }

    public void ConnectGPC()
    {
        if (googlePlayServiceWanted)
        {
            GooglePlayConnection.Instance.connect();
        }
    }

    public void DisconnectGPC()
    {
        GooglePlayConnection.Instance.disconnect();
    }

    // this is called when users coming back from other Apps / OS
    private void OnApplicationPause(bool goingToPause)
    {
        // Reconnects only when the app resumes, not when it pauses.
        if (!goingToPause && googlePlayServiceWanted)
        {
            ConnectGPC();
        }
    }

    private void CheckWindowResize()
    {
        // The stored sizes start at 0, so the first Update always scales the background.
        if(lastScreenWidth != Screen.width || lastScreenHeigth != Screen.height)
        {
            lastScreenWidth = Screen.width;
            lastScreenHeigth = Screen.height;
            SpriteResizer.ScaleImageToScreen(menuBackgroundObject, cm.GetComponent<Camera>());
        }
    }

    private void MenuPhase() 
    {
        if(menu.newGameButtonPressed)
        {
            currentPhase = Phase.MENU_GAME_MODE_SELECTION;
            menu.Hide();
            menuGameMode.Show();
        }
        // Both buttons are checked on the same frame; if both are pressed, the credits branch runs
        // last and its phase wins.
        if(menu.creditsButtonPressed)
        {
            menu.Hide();
            currentPhase = Phase.CREDITS;
            menuBackgroundObject.SetActive(false);
            credits.Show();
        }
    }

    private void CreditsPhase()
    {
        if(credits.backToMenuButtonPressed)
        {
            credits.Hide();
            currentPhase = Phase.MENU;
            menuBackgroundObject.SetActive(true);
            menu.Show();
        }
    }

    private void MenuGameModeSelectionPhase() 
    {
        if(menuGameMode.IsModeSelected())
        {
            currentPhase = Phase.MENU_DIFFICULTY_SELECTION;
            menuDifficulty.Show();
        }
    }

    private void MenuDifficultySelectionPhase()
    {
        if(menuDifficulty.IsDifficultyLevelSelected())
        {
            menuBackgroundObject.SetActive(false);
            StartGame();
        }
    }

    public void StartGame()
    {
        // Player and levels are reset before loading, so the next level loaded is the first one.
        player.ResetPlayer();
        lm.ResetLevels();
        LoadAndStartNextLevel();
        infoFrame.Show();
        currentPhase = Phase.PLAYER_MOVEMENT_PHASE;
        player.gameObject.SetActive(true);
        cm.StartPlayMode();
    }

    public void LoadAndStartNextLevel()
    {
        // Order matters: the old map and enemies are destroyed before the new level is generated.
        // The player is placed before the enemies are spawned, and the movement hint is updated
        // last, once all pieces exist. PlayerMoveAgain also sets the phase back to player
        // movement.
        infoFrame.LoadMyAd();
        PlayerMoveAgain();
        DestroyMapAndEnemies();
        lm.LoadNextLevel();
        bm.GenerateLevel(lm.GetCurrentLevel());
        lm.CalculateLevelProperties();
        player.MovePlayerToStartingPosition();
        em.GenerateEnemiesAtStartingPositions(lm.GetCurrentLevel());
        ins.bm.UpdateMovementHint();
    }

    private void PlayerMovementPhase()
    {
        if(player.PlayerMoved())
        {
            currentPhase = Phase.PLAYER_AUTO_PHASE;
        }
    }

    private void PlayerAutoPhase()
    {
        // after player has moved on the board, check:
        // 1. if player has won by eating enemy which is under the player
        if (player.HasPlayerWonByEatingEnemyUnderPlayer())
        {
            player.SubmitLeaderboardsForWin();
            currentPhase = Phase.GAME_WON_PHASE;
        }
        else
        {
            currentPhase = Phase.ENEMY_MOVEMENT_PHASE;
        }
    }

    private void EnemyMovementPhase()
    {
        // HasEnemiesMoved runs first and can switch the phase to GAME_OVER during the call, so the
        // second test sees that change and the game doesn't return to player movement.
        if(em.HasEnemiesMoved() && currentPhase != Phase.GAME_OVER_PHASE) // if no more moves to do, goto player movement phase
        {
            if (ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ)
            {
                // In BLITZ mode the timer restarts only after all enemies have finished moving.
                ins.player.ResetBlitzTimer();
            }

            ins.bm.UpdateMovementHint();
            currentPhase = Phase.PLAYER_MOVEMENT_PHASE;
        }
    }

    public void DestroyMapAndEnemies()
    {
        bm.DestroyMap();
        em.DestroyEnemies();
    }

    private void PlayerMoveAgain()
    {
        player.moveDone = false;
        currentPhase = Phase.PLAYER_MOVEMENT_PHASE;
    }

    private void GameOverPhase()
    {
        // Runs every frame while the game is over; the calls only set state, so repeating them
        // does no harm.
        infoFrame.settingsPanel.SetActive(false);
        player.gameObject.SetActive(false);
        infoFrame.GameOverCanvasGroupVisible(true);
    }

    public void PlayerWonPhase() 
    {
        infoFrame.settingsPanel.SetActive(false);
        player.gameObject.SetActive(false);
        infoFrame.arrowObject.SetActive(false);
        infoFrame.GameWonCanvasGroupVisible(true);
    }

    private void LoadingCanvasGroupVisible(bool visible) 
    {
        // Alpha, interactable and raycast blocking change together, so the hidden loading screen
        // doesn't block input to the menu behind it.
        loadingCanvasGroup.alpha = visible ? 1 : 0;
        loadingCanvasGroup.interactable = visible;
        loadingCanvasGroup.blocksRaycasts = visible;
    }
}
