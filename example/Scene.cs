// The start's scene: what the Unity editor would hold for this game, built in code. Art is blank
// one-character placeholders and clips are named placeholders (README gives the legend).
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Objects are created in a fixed order, and since the engine wakes scripts in that order,
/// GameManager's Awake runs first and the prefabs' scripts are never woken.
/// </summary>
public static class Scene
{
    /// <summary>Starts the app afresh: clears the engine and the plugin, then builds the scene.</summary>
    public static void Load()
    {
        // GameManager.ins is a static that Engine.Reset does not touch, so it is cleared here by
        // hand. That lets a second Load start with no instance from the previous run.
        Engine.Reset();
        AndroidNativeState.Reset();
        GameManager.ins = null;
        // The resolution is set before any script wakes, so every script sees 1280x720 from its
        // first callback.
        Screen.SetResolution(1280, 720, false);
        // Between BeginLoad and EndLoad no Awake runs, so all the references assigned below are in
        // place before any script's Awake can read them.
        Engine.BeginLoad();

        GameManager gm = Add<GameManager>("GameManager");
        gm.bm = Add<BoardManager>("BoardManager");
        gm.em = Add<EnemyManager>("EnemyManager");
        gm.ai = Add<AI>("AI");
        gm.lm = Add<LevelManager>("LevelManager");
        // The AudioSource is added before AudioManager, so both sit on the same object from the
        // start.
        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        gm.am = audio.AddComponent<AudioManager>();
        gm.iap = Add<ChessHackIAP>("ChessHackIAP");
        gm.menu = Add<Menu>("Menu");
        gm.menuGameMode = Add<MenuGameMode>("MenuGameMode");
        gm.menuDifficulty = Add<MenuDifficulty>("MenuDifficulty");
        gm.infoFrame = Add<InfoFrame>("InfoFrame");
        gm.credits = Add<Credits>("Credits");

        GameObject player = new GameObject("Player");
        // Sorting orders decide which character Host.Show prints where objects overlap: player 5,
        // pieces 4, target pointer 3, hint 2, teleport and exit 1, floors 0 and background -1.
        player.AddComponent<SpriteRenderer>().sortingOrder = 5;
        gm.player = player.AddComponent<Player>();
        // Each player form gets its own one-character sprite, '0' to '4', so the world view shows
        // which form the player has.
        gm.player.normalPlayer = Art('0');
        gm.player.knightPlayer = Art('1');
        gm.player.bishopPlayer = Art('2');
        gm.player.rookPlayer = Art('3');
        gm.player.queenPlayer = Art('4');

        // The MainCamera tag is what lets Camera.main, used by Host's tap and world view, find
        // this camera.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -5);
        camera.AddComponent<Camera>();
        gm.cm = camera.AddComponent<CameraManager>();

        gm.menuBackgroundObject = new GameObject("Menu Background");
        SpriteRenderer background = gm.menuBackgroundObject.AddComponent<SpriteRenderer>();
        // Order -1 puts the background under every floor, so it shows only where no tile covers a
        // cell.
        background.sprite = Art('~');
        background.sortingOrder = -1;

        Canvas loading = NewCanvas("Loading Canvas");
        // GameManager gets this group, and its alpha decides whether Host.Show lists the loading
        // canvas at all.
        gm.loadingCanvasGroup = loading.gameObject.AddComponent<CanvasGroup>();
        Label("Loading", loading.transform, "Loading");

        BuildPrefabs(gm.bm, gm.em);
        BuildAudio(gm.am);
        BuildMenus(gm.menu, gm.menuGameMode, gm.menuDifficulty);
        BuildHud(gm.infoFrame);

        gm.credits.creditsCanvas = NewCanvas("Credits Canvas");
        Btn("Back", gm.credits.creditsCanvas.transform, gm.credits.BackToMenuButtonClicked);
        gm.credits.logoObject = Node("Logo", gm.credits.creditsCanvas.transform);
        gm.credits.logoObject.AddComponent<Image>();

        // Scripts on active objects are woken here in creation order; scripts under the inactive
        // Prefabs holder are skipped.
        Engine.EndLoad();
    }

    private static void BuildPrefabs(BoardManager bm, EnemyManager em)
    {
        GameObject holder = new GameObject("Prefabs");
        // With the holder inactive, the prefabs are not active in the hierarchy: the engine does
        // not update them, Host.Show does not draw them and Host.Click cannot reach them. The
        // prefabs themselves stay active, so copies placed elsewhere can be active.
        holder.SetActive(false);
        bm.stoneFloor01Prefab = Floor(holder, '#');
        bm.stoneFloor02Prefab = Floor(holder, '+');
        bm.stoneFloor03Prefab = Floor(holder, '=');
        bm.stoneFloor04Prefab = Floor(holder, 'E');
        // Teleport and exit carry their own tags and sit at order 1, just above the floor.
        bm.teleport01Prefab = Prefab(holder, "Teleport", 'T', 1, "Teleport");
        bm.exitPrefab = Prefab(holder, "Exit", 'X', 1, "LevelExit");
        bm.hintBoxPrefab = Prefab(holder, "Hint", '*', 2);
        bm.targetPointerPrefab = Prefab(holder, "Target Pointer", '^', 3);
        em.pawnPrefab = Piece<PawnManager>(holder, 'p');
        em.knightPrefab = Piece<KnightManager>(holder, 'n');
        em.bishopPrefab = Piece<BishopManager>(holder, 'b');
        em.rookPrefab = Piece<RookManager>(holder, 'r');
        em.queenPrefab = Piece<QueenManager>(holder, 'q');
        em.kingPrefab = Piece<KingManager>(holder, 'k');
        // The red pieces reuse the plain pieces' scripts and differ only in their capital letter
        // and the AssassinTarget tag.
        em.redKnightPrefab = Piece<KnightManager>(holder, 'N', "AssassinTarget");
        em.redBishopPrefab = Piece<BishopManager>(holder, 'B', "AssassinTarget");
        em.redRookPrefab = Piece<RookManager>(holder, 'R', "AssassinTarget");
        em.redQueenPrefab = Piece<QueenManager>(holder, 'Q', "AssassinTarget");
        em.redKingPrefab = Piece<KingManager>(holder, 'K', "AssassinTarget");
    }

    private static void BuildAudio(AudioManager am)
    {
        // Each public AudioClip field gets a one-sample clip named after the field, so adding a
        // clip field to AudioManager needs no change here.
        foreach (System.Reflection.FieldInfo field in typeof(AudioManager).GetFields())
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(am, AudioClip.Create(field.Name, 1, 1, 44100, false));
    }

    private static void BuildMenus(Menu menu, MenuGameMode mode, MenuDifficulty difficulty)
    {
        menu.menuCanvas = NewCanvas("Menu Canvas");
        Transform canvas = menu.menuCanvas.transform;
        menu.menuCanvasGroup = Group("Menu Group", canvas);
        Transform group = menu.menuCanvasGroup.transform;
        // Host.Click finds a button by its object name, here NewGame, while Host.Show prints it as
        // "[NewGame: New Game]".
        Btn("NewGame", group, menu.NewGameButtonClicked, "New Game");
        Btn("Credits", group, menu.CreditsButtonClicked);
        Btn("Options", group, menu.OptionsButtonClicked);
        menu.ahcievementsButton = Btn("Achievements", group, menu.AchievementsButtonClicked);
        menu.leaderboardButton = Btn("Leaderboard", group, menu.LeaderboardButtonClicked);
        menu.premiumButton = Btn("Premium", group, menu.PremiumButtonClicked);
        // LabelOf returns the button's Text child, so the menu can change the premium button's
        // caption later.
        menu.premiumButtonText = LabelOf(menu.premiumButton);
        Btn("Exit", group, menu.ExitButtonClicked);
        menu.facebookCanvasGroup = Group("Facebook Group", canvas);
        Btn("Facebook", menu.facebookCanvasGroup.transform, menu.FacebookButtonClicked);
        // All three popups share one layout, with buttons named BuyNow and Close, so
        // Click("BuyNow") presses whichever popup is reachable first in creation order.
        menu.buyAchievementsCanvasGroup = Popup("Achievements Popup", canvas,
            menu.BuyNowButtonFromAchievementsPopUpClicked, menu.ExitButtonFromAchievementsPopUpClicked);
        menu.buyLeaderboardCanvasGroup = Popup("Leaderboard Popup", canvas,
            menu.BuyNowButtonFromLeaderboardPopUpClicked, menu.ExitButtonFromLeaderboardPopUpClicked);
        menu.premimumCanvasGroup = Popup("Premium Popup", canvas,
            menu.BuyNowButtonFromPremiumPopUpClicked, menu.ExitButtonFromPremiumPopUpClicked);

        menu.optionsCanvas = NewCanvas("Options Canvas");
        menu.optionsCanvasGroup = Group("Options Group", menu.optionsCanvas.transform);
        group = menu.optionsCanvasGroup.transform;
        menu.audioToggleButtonText = LabelOf(Btn("Sounds", group, menu.AudioToggleButtonClicked));
        menu.loginToggleButtonText = LabelOf(Btn("GooglePlay", group, menu.LoginToggleButtonClicked));
        menu.hintToggleButtonText = LabelOf(Btn("Hint", group, menu.HintToggleButtonClicked));
        Btn("Back", group, menu.OptionsExitButtonClicked);

        mode.gameModeCanvas = NewCanvas("Game Mode Canvas");
        canvas = mode.gameModeCanvas.transform;
        Btn("RunThrough", canvas, mode.RunThroughButtonClicked, "Run Through");
        mode.assassinButton = Btn("Assassin", canvas, mode.AssassinButtonClicked);
        mode.blitzButton = Btn("Blitz", canvas, mode.BlitzButtonClicked);
        Btn("Back", canvas, mode.ExitButtonClicked);

        // MenuDifficulty's canvas field is also called gameModeCanvas.
        difficulty.gameModeCanvas = NewCanvas("Difficulty Canvas");
        canvas = difficulty.gameModeCanvas.transform;
        // Each button name maps to the handler one step easier: Easy calls VeryEasyButtonClicked,
        // Normal calls EasyButtonClicked, Hard calls NormalButtonClicked and VeryHard calls
        // HardButtonClicked.
        Btn("Easy", canvas, difficulty.VeryEasyButtonClicked);
        Btn("Normal", canvas, difficulty.EasyButtonClicked);
        Btn("Hard", canvas, difficulty.NormalButtonClicked);
        Btn("VeryHard", canvas, difficulty.HardButtonClicked, "Very Hard");
        Btn("Back", canvas, difficulty.ExitButtonClicked);
    }

    private static void BuildHud(InfoFrame hud)
    {
        hud.hudCanvas = NewCanvas("HUD Canvas");
        Transform canvas = hud.hudCanvas.transform;
        // The HUD labels start empty and are printed by Host.Show as blank lines until InfoFrame
        // fills them.
        hud.scoreText = Label("Score", canvas, "");
        hud.bonusText = Label("Bonus", canvas, "");
        hud.moveCountText = Label("Moves", canvas, "");
        hud.levelText = Label("Level", canvas, "");
        hud.gameModeText = Label("Mode", canvas, "");
        hud.timerPanel = Node("Timer Panel", canvas);
        hud.timerText = Label("Timer", hud.timerPanel.transform, "");
        hud.settingsPanel = Node("Settings Panel", canvas);
        // The Pause button sits under Settings Panel, so hiding that panel hides the button with
        // it.
        Btn("Pause", hud.settingsPanel.transform, hud.ShowPauseMenuButtons);
        hud.arrowObject = Node("Arrow", canvas);
        hud.arrowObject.AddComponent<Image>();

        hud.pauseButtonsCanvasGroup = Group("Pause Group", canvas);
        Transform group = hud.pauseButtonsCanvasGroup.transform;
        hud.audioToggleButtonText = LabelOf(Btn("Sounds", group, hud.AudioToggleButtonClicked));
        hud.hintToggleButtonText = LabelOf(Btn("Hint", group, hud.HintToggleButtonClicked));
        Btn("Center", group, hud.CenterButtonClicked);
        Btn("Resign", group, hud.ResignButtonClicked);
        Btn("Resume", group, hud.ExitButtonClicked);

        hud.gameOverCanvasGroup = Group("Game Over Group", canvas);
        Label("Title", hud.gameOverCanvasGroup.transform, "Game Over");
        // The Game Over and Game Won groups both hold buttons named PlayAgain and BackToMenu, so
        // which group is interactable decides which one Host.Click presses. Only Game Over's
        // BackToMenu is kept on the HUD.
        Btn("PlayAgain", hud.gameOverCanvasGroup.transform, hud.PlayAgainButtonClicked, "Play Again");
        hud.backToMenuButton = Btn("BackToMenu", hud.gameOverCanvasGroup.transform, hud.BackToMenuButtonClicked, "Back To Menu");
        hud.gameWonCanvasGroup = Group("Game Won Group", canvas);
        Label("Title", hud.gameWonCanvasGroup.transform, "You Won!");
        Btn("PlayAgain", hud.gameWonCanvasGroup.transform, hud.PlayAgainButtonClicked, "Play Again");
        Btn("BackToMenu", hud.gameWonCanvasGroup.transform, hud.BackToMenuButtonClicked, "Back To Menu");
        hud.likeUsCanvasGroup = Group("Like Us Group", canvas);
        Btn("LikeUs", hud.likeUsCanvasGroup.transform, hud.LikeUsButtonClicked, "Like Us");
    }

    /// <summary>
    /// The new object is a scene root, with only the named component added.
    /// </summary>
    private static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    private static Sprite Art(char character)
    {
        // A 1x1 texture at 1 pixel per unit with a centred pivot gives a sprite one world unit
        // wide, centred on its object, which Host's world view draws in exactly one cell.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1);
        // The sprite's name is the character Host.ShowWorld prints for it.
        sprite.name = character.ToString();
        return sprite;
    }

    private static GameObject Prefab(GameObject holder, string name, char art, int sortingOrder, string tag = "Untagged")
    {
        GameObject prefab = Node(name, holder.transform);
        prefab.tag = tag;
        SpriteRenderer renderer = prefab.AddComponent<SpriteRenderer>();
        renderer.sprite = Art(art);
        renderer.sortingOrder = sortingOrder;
        return prefab;
    }

    private static GameObject Floor(GameObject holder, char art)
    {
        // Floors sit at order 0, under everything else except the background.
        GameObject floor = Prefab(holder, "Floor " + art, art, 0);
        // Each floor also gets a BoxCollider2D and a Tile alongside its sprite.
        floor.AddComponent<BoxCollider2D>();
        floor.AddComponent<Tile>();
        return floor;
    }

    private static GameObject Piece<T>(GameObject holder, char art, string tag = "Untagged") where T : Enemy, new()
    {
        // Names come out as, for example, "KnightManager n", and every piece sorts at 4, just
        // under the player.
        GameObject piece = Prefab(holder, typeof(T).Name + " " + art, art, 4, tag);
        piece.AddComponent<T>();
        return piece;
    }

    private static GameObject Node(string name, Transform parent)
    {
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent);
        return node;
    }

    /// <summary>
    /// A canvas is created as a scene root, which Host.Show needs in order to list it.
    /// </summary>
    private static Canvas NewCanvas(string name) => new GameObject(name).AddComponent<Canvas>();

    private static CanvasGroup Group(string name, Transform parent) => Node(name, parent).AddComponent<CanvasGroup>();

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button Btn(string name, Transform parent, Action onClick, string label = null)
    {
        Button button = Node(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        // The caption defaults to the object's name, and the Text child is always named "Text".
        Label("Text", button.transform, label ?? name);
        return button;
    }

    private static Text LabelOf(Button button)
    {
        // Returns the Text of the first child. Btn adds the caption as the button's first child,
        // so this is that caption.
        foreach (Transform child in button.transform)
            return child.GetComponent<Text>();
        return null;
    }

    private static CanvasGroup Popup(string name, Transform parent, Action buyNow, Action close)
    {
        CanvasGroup popup = Group(name, parent);
        Label("Text", popup.transform, "Buy premium?");
        Btn("BuyNow", popup.transform, buyNow, "Buy Now");
        Btn("Close", popup.transform, close);
        return popup;
    }
}
