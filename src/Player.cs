/*
 * Controls the player piece on the grid: turn completion, the blitz countdown, extra movement from
 * the strongest piece eaten, score, achievements and leaderboard submission. PlayerMoved is polled
 * while a move plays out and returns true once per finished turn, after exit and teleport tiles on
 * the landing square are handled. HasPlayerWonByEatingEnemyUnderPlayer resolves any enemy on the
 * player's tile, adding score and bonus, updating achievement state and reporting a king capture
 * as a win. Legal targets combine king-step tiles with the current bonus piece's tiles, both read
 * from GameManager.ins.ai. ResetPlayer clears the per-game counters, flags and sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : MoveableUnit
{
    public Sprite normalPlayer;
    public Sprite knightPlayer;
    public Sprite bishopPlayer;
    public Sprite rookPlayer;
    public Sprite queenPlayer;
    /// <summary>
    /// Set by Tile on press; on release a move is issued only if the released tile equals this one.
    /// </summary>
    public MapCoordinates mouseButtonPressedDownAtTile;
    /// <summary>
    /// Strongest piece type eaten since ResetPlayer; picks the extra move set in CanMoveByBonus and
    /// the sprite. NONE means no knight, bishop, rook or queen has been eaten yet.
    /// </summary>
    public EnemyManager.EnemyType currentBonus;
    /// <summary>
    /// Incremented by Tile for each issued move; read by the Fools Mate check and the moves
    /// leaderboard.
    /// </summary>
    public int moveCount;
    public int score;
    /// <summary>
    /// Passed to AddExitToRandomPosition when an assassin target is eaten.
    /// </summary>
    private const int EXIT_MAX_DISTANCE_TO_PLAYER = 7;
    /// <summary>
    /// Seconds left for the current blitz turn; Update counts it down and clamps it at 0.
    /// </summary>
    public float blitzTimer = 10.0f;
    /// <summary>
    /// Set when a move animation ends; PlayerMoved clears it when it reports the turn or when a
    /// teleport starts another move.
    /// </summary>
    public bool moveDone;
    /// <summary>
    /// Latched when a blitz turn times out; blocks the Berserker achievement until ResetPlayer.
    /// </summary>
    private bool missedMoveInBlitzMode;
    /// <summary>
    /// -1 until the first teleport, 0 right after one, then plus one per later finished move;
    /// Telefrag needs exactly 1.
    /// </summary>
    private long movesSinceTeleport = -1;
    /// <summary>
    /// Last link reached in the pawn, knight, bishop, rook, queen chain for the Order achievement.
    /// </summary>
    private EnemyManager.EnemyType previousEatedEnemy;
    /// <summary>
    /// Set when any enemy other than an assassin target is eaten; blocks Who Goes There.
    /// </summary>
    private bool hasEatenOtherThanAssassinTarget;
    /// <summary>
    /// Latched once a move finishes while hints are on; blocks Tactics.
    /// </summary>
    private bool hasMovedWithMovementHint;

    // Update is called once per frame
    public void Update()
    {
        // Frame-time countdown; clamping to exactly 0 is what lets PlayerMoved test blitzTimer ==
        // 0.
        blitzTimer -= Time.deltaTime;
        if (blitzTimer < 0) {
            blitzTimer = 0;
        }
    }

    /// <summary>
    /// Restores per-game state; the blitz timer only changes in blitz mode, and the missed-move,
    /// teleport, Order and hint trackers are cleared so achievements start fresh.
    /// </summary>
    public void ResetPlayer() {
        currentBonus = EnemyManager.EnemyType.NONE;
        this.gameObject.GetComponent<SpriteRenderer> ().sprite = normalPlayer;
        ResetBlitzTimer();
        missedMoveInBlitzMode = false;
        movesSinceTeleport = -1;
        previousEatedEnemy = EnemyManager.EnemyType.NONE;
        hasEatenOtherThanAssassinTarget = false;
        hasMovedWithMovementHint = false;
        moveCount = 0;
        score = 0;
    }

    /// <summary>
    /// Returns true once per finished turn, which is either a completed move animation or a blitz
    /// timeout with no move started.
    /// </summary>
    public bool PlayerMoved() {

        if (currentlyMoving) {
            if (MoveAndCheckEndOfMoveAnimation ()) {
                moveDone = true;
            }
        } else if (!currentlyMoving && !moveDone && GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ && blitzTimer == 0) {
            missedMoveInBlitzMode = true;
            return true;
        }
        
        if (moveDone) {
            if (!hasMovedWithMovementHint && GameManager.ins.isHintOn) {
                hasMovedWithMovementHint = true;
            }

            // Exit is checked before teleport; an exit tile starts the next level.
            CheckExitMove ();
            // A teleport starts another move, so moveDone is cleared and this call returns false;
            // the turn is reported when a later call sees that move finish.
            if (TeleportMove ()) {
                movesSinceTeleport = 0;
                moveDone = false;
            } else if (movesSinceTeleport >= 0) {
                movesSinceTeleport += 1;
            }
        }
        
        if (moveDone) {
            moveDone = false;
            return true;
        }

        return false;
    }

    public void CheckExitMove() {
         // The level-up sound and the Almost There check read the current level number before
         // LoadAndStartNextLevel; levels above 4 play no sound.
         if (GameManager.ins.bm.HasItemWithTag (currentMapCoordinates, "LevelExit")) {
            if (GameManager.ins.lm.GetCurrentLevelNumber() == 1) {
                GameManager.ins.am.PlayUp1to2();
            } else if (GameManager.ins.lm.GetCurrentLevelNumber() == 2) {
                GameManager.ins.am.PlayUp2to3();
            } else if (GameManager.ins.lm.GetCurrentLevelNumber() == 3) {
                GameManager.ins.am.PlayUp3to4();
            } else if (GameManager.ins.lm.GetCurrentLevelNumber() == 4) {
                GameManager.ins.am.PlayUp4to5();
            }
            
            CheckForAlmostThereAchievement();

             GameManager.ins.LoadAndStartNextLevel ();
         }
    }

    /// <summary>
    /// Draws random x and y within the recorded map limits until IsEmptyFloorTile accepts one, then
    /// moves there and refreshes the movement hint; returns false when the tile holds no teleport.
    /// </summary>
    public bool TeleportMove()
    {
        if (GameManager.ins.bm.HasItemWithTag(currentMapCoordinates, "Teleport"))
        {
            while (true)
            {
                int x = UnityEngine.Random.Range(GameManager.ins.bm.mapLimits.xMapMin, GameManager.ins.bm.mapLimits.xMapMax);
                int y = UnityEngine.Random.Range(GameManager.ins.bm.mapLimits.yMapMin, GameManager.ins.bm.mapLimits.yMapMax);
                if( GameManager.ins.bm.IsEmptyFloorTile(x, y) )
                {
                    GameManager.ins.am.PlayTeleport();
                    FastMove(new MapCoordinates(x, y), true);
                    GameManager.ins.bm.UpdateMovementHint();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the enemy on the player's tile has a KingManager; an empty tile
    /// changes nothing and returns false.
    /// </summary>
    public bool HasPlayerWonByEatingEnemyUnderPlayer() {
        GameObject enemyObject = GameManager.ins.bm.GetEnemyAt (currentMapCoordinates);
        if (enemyObject != null) {
            // Score, bonus and the progress-type achievements are applied to every eaten enemy
            // before the win test, so the king itself adds 10000 and can complete the Order chain.
            UpdateBonusAndScore(enemyObject);
            CheckForTelefragAchievement();
            GameManager.ins.achievements.AddProdigyAchievement();
            CheckForDiligentAchievement();
            CheckForRegicideAchievement(enemyObject);
            CheckForOrderAchievement(enemyObject);
            bool hasWon = CheckForWin (enemyObject);
            if (hasWon) {
                // On a win the remaining checks read the final state: moveCount, currentBonus and
                // the latched flags.
                GameManager.ins.am.PlayWinning();
                GameManager.ins.bm.DestroyEnemyAt (currentMapCoordinates);
                CheckTacticsAchievement();
                CheckForDiligentAchievement();
                CheckForWinnerAchievement();
                CheckForVetinariAchievement();
                CheckForBulletAchievement();
                CheckForTrickyHorseyAchievement();
                CheckForEnPassantAchievement();
                CheckForFoolsMateAchievement();
                CheckForBerserkerAchievement();
                CheckForWhoGoesThereAchievement();
                return true;
            } else {
                // An assassin target is removed and an exit is placed within
                // EXIT_MAX_DISTANCE_TO_PLAYER; any other eaten piece sets
                // hasEatenOtherThanAssassinTarget.
                if (CheckForAssassinTarget(enemyObject)) {
                    GameManager.ins.bm.DestroyEnemyAt (currentMapCoordinates);
                    GameManager.ins.bm.AddExitToRandomPosition(EXIT_MAX_DISTANCE_TO_PLAYER);
                } else {
                    hasEatenOtherThanAssassinTarget = true;
                }
                GameManager.ins.bm.DestroyEnemyAt (currentMapCoordinates);
            }
        }
        return false;
    }

    /// <summary>
    /// A win is decided only by the eaten object carrying a KingManager.
    /// </summary>
    private bool CheckForWin(GameObject enemyObject) {
        KingManager king = enemyObject.GetComponent<KingManager> ();
        if (king != null) {
            return true;
        }
        return false;
    }

    private bool CheckForAssassinTarget(GameObject enemyObject) {
        if (enemyObject.CompareTag ("AssassinTarget")) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Outside blitz mode the timer is left unchanged. In blitz mode it is EASY 14.9, NORMAL 9.9,
    /// HARD 6.9 and VERY_HARD 3.9 seconds.
    /// </summary>
    public void ResetBlitzTimer() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ) {
            if (GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.EASY) {
                blitzTimer = 14.9f;
            }
            if (GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.NORMAL) {
                blitzTimer = 9.9f;
            }
            if (GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.HARD) {
                blitzTimer = 6.9f;
            }
            if (GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.VERY_HARD) {
                blitzTimer = 3.9f;
            }
        }
    }

    /// <summary>
    /// Each piece component is checked separately, adding its score and sound. The bonus only moves
    /// up: it changes when the eaten type compares greater than currentBonus in EnemyType's order,
    /// so a lower piece never replaces a higher bonus. Example: a pawn then a queen gives 50 + 1000
    /// = 1050 and the queen sprite.
    /// </summary>
    private void UpdateBonusAndScore(GameObject enemyObject) {
        PawnManager pm = enemyObject.GetComponent<PawnManager> ();
        if (pm != null) {
            GameManager.ins.am.PlayPawn();
            score += 50;
        }

        KnightManager km = enemyObject.GetComponent<KnightManager> ();
        if (km != null) {
            GameManager.ins.am.PlayKnight();
            score += 150;
            if (currentBonus < EnemyManager.EnemyType.KNIGHT) {
                currentBonus = EnemyManager.EnemyType.KNIGHT;
                this.gameObject.GetComponent<SpriteRenderer> ().sprite = knightPlayer;
            }
        }

        BishopManager bm = enemyObject.GetComponent<BishopManager> ();
        if (bm != null) {
            GameManager.ins.am.PlayBishop();
            score += 250;
            if (currentBonus < EnemyManager.EnemyType.BISHOP) {
                currentBonus = EnemyManager.EnemyType.BISHOP;
                this.gameObject.GetComponent<SpriteRenderer> ().sprite = bishopPlayer;
            }
        }

        RookManager rm = enemyObject.GetComponent<RookManager> ();
        if (rm != null) {
            GameManager.ins.am.PlayRook();
            score += 500;
            if (currentBonus < EnemyManager.EnemyType.ROOK) {
                currentBonus = EnemyManager.EnemyType.ROOK;
                this.gameObject.GetComponent<SpriteRenderer> ().sprite = rookPlayer;
            }
        }

        QueenManager qm = enemyObject.GetComponent<QueenManager> ();
        if (qm != null) {
            GameManager.ins.am.PlayQueen();
            score += 1000;
            if (currentBonus < EnemyManager.EnemyType.QUEEN) {
                currentBonus = EnemyManager.EnemyType.QUEEN;
                this.gameObject.GetComponent<SpriteRenderer> ().sprite = queenPlayer;
            }
        }

        // The king adds 10000 but plays no sound here; the caller plays the win sound.
        KingManager king = enemyObject.GetComponent<KingManager> ();
        if (king != null) {
            score += 10000;
        }
    }

    /// <summary>
    /// King-step tiles are always allowed, and bonus tiles are added through CanMoveByBonus;
    /// matching uses MapCoordinates value equality.
    /// </summary>
    public bool IsTileMovableForPlayer(MapCoordinates target) {
        List<MapCoordinates> kingCoordinates = GameManager.ins.ai.GetKingMovableTiles (currentMapCoordinates, true);
        if (target.SearchCoordinateFromList (kingCoordinates) != null || CanMoveByBonus(target)) {
            return true;
        }

        return false;
    }

    private bool CanMoveByBonus(MapCoordinates target) {
        // Stays null for NONE or any type without a branch, so the method returns false.
        List<MapCoordinates> availableCoordinates = null;
        if (currentBonus == EnemyManager.EnemyType.KNIGHT) {
            availableCoordinates = GameManager.ins.ai.GetKnightMovableTiles (currentMapCoordinates, true);
        } else if (currentBonus == EnemyManager.EnemyType.BISHOP) {
            availableCoordinates = GameManager.ins.ai.GetBishopMovableTiles (currentMapCoordinates, true);
        } else if (currentBonus == EnemyManager.EnemyType.ROOK) {
            availableCoordinates = GameManager.ins.ai.GetRookMovableTiles (currentMapCoordinates, true);
        } else if (currentBonus == EnemyManager.EnemyType.QUEEN) {
            availableCoordinates = GameManager.ins.ai.GetQueenMovableTiles (currentMapCoordinates, true);
        }

        if (availableCoordinates != null) {
            MapCoordinates targetCoordinate = target.SearchCoordinateFromList (availableCoordinates);
            if (targetCoordinate != null) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Union of king-step tiles and the current bonus tiles. Distinct drops duplicates by x and y,
    /// so a tile reachable both as a king step and by the bonus piece appears once.
    /// </summary>
    public List<MapCoordinates> GetAllMovableTilesForPlayer() {
        List<MapCoordinates> result = new List<MapCoordinates> ();

        List<MapCoordinates> kingCoordinates = GameManager.ins.ai.GetKingMovableTiles (currentMapCoordinates, true);
        result.AddRange (kingCoordinates);

        if (currentBonus == EnemyManager.EnemyType.KNIGHT) {
            List<MapCoordinates> availableCoordinates = GameManager.ins.ai.GetKnightMovableTiles (currentMapCoordinates, true);
            result.AddRange (availableCoordinates);
        }
        if (currentBonus == EnemyManager.EnemyType.BISHOP) {
            List<MapCoordinates> availableCoordinates = GameManager.ins.ai.GetBishopMovableTiles (currentMapCoordinates, true);
            result.AddRange (availableCoordinates);
        }
        if (currentBonus == EnemyManager.EnemyType.ROOK) {
            List<MapCoordinates> availableCoordinates = GameManager.ins.ai.GetRookMovableTiles (currentMapCoordinates, true);
            result.AddRange (availableCoordinates);
        }
        if (currentBonus == EnemyManager.EnemyType.QUEEN) {
            List<MapCoordinates> availableCoordinates = GameManager.ins.ai.GetQueenMovableTiles (currentMapCoordinates, true);
            result.AddRange (availableCoordinates);
        }

        result = result.Distinct ().ToList ();
        return result;
    }

    public void MovePlayerToStartingPosition() {
        FastMove(GameManager.ins.bm.generatedDungeon.playerStartingPosition, true);
    }

    /// <summary>
    /// Null returns false; otherwise compares fields with the player's current tile.
    /// </summary>
    public bool IsTargetOverThePlayer(MapCoordinates coordinates) {
        if (coordinates != null && currentMapCoordinates.x == coordinates.x && currentMapCoordinates.y == coordinates.y) {
            return true;
        }
        return false;
    }

    #region Achievements

    /// <summary>
    /// Only an exit taken on level 4 counts.
    /// </summary>
    private void CheckForAlmostThereAchievement() {
        if (GameManager.ins.lm.GetCurrentLevelNumber() == 4) {
            GameManager.ins.achievements.AddAlmostThrereAchievement();
        }
    }

    /// <summary>
    /// Awarded on a win only if no move finished with hints on since ResetPlayer.
    /// </summary>
    private void CheckTacticsAchievement() {
        if (!hasMovedWithMovementHint) {
            GameManager.ins.achievements.AddTacticsAchievement();
        }
    }

    /// <summary>
    /// Needs the board's enemy list to be empty. It is called once before the eaten enemy is
    /// destroyed and, on a win, again after the king is destroyed.
    /// </summary>
    private void CheckForDiligentAchievement() {
        if (GameManager.ins.bm.GetEnemies().Count < 1) {
            GameManager.ins.achievements.AddDiligentAchievement();
        }
    }

    /// <summary>
    /// Winner, Vetinari and Bullet each need their own game mode combined with VERY_HARD.
    /// </summary>
    private void CheckForWinnerAchievement() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.RUN && GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.VERY_HARD) {
            GameManager.ins.achievements.AddWinnerAchievement();
        }
    }

    private void CheckForVetinariAchievement() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.ASSASSIN && GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.VERY_HARD) {
            GameManager.ins.achievements.AddVetinariAchievement();
        }
    }

    private void CheckForBulletAchievement() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ && GameManager.ins.menuDifficulty.difficultyLevel == MenuDifficulty.DifficultyLevel.VERY_HARD) {
            GameManager.ins.achievements.AddBulletAchievement();
        }
    }

    private void CheckForTrickyHorseyAchievement() {
        if (currentBonus == EnemyManager.EnemyType.KNIGHT) {
            GameManager.ins.achievements.AddTrickyHorseyAchievement();
        }
    }

    /// <summary>
    /// Awarded for a win without ever gaining a bonus, since only knight, bishop, rook and queen
    /// eats move currentBonus off NONE.
    /// </summary>
    private void CheckForEnPassantAchievement() {
        if (currentBonus == EnemyManager.EnemyType.NONE) {
            GameManager.ins.achievements.AddEnPassantAchievement();
        }
    }

    private void CheckForFoolsMateAchievement() {
        // Strictly below 60: a win on move 59 counts, but a win on move 60 does not.
        if (moveCount < 60) {
            GameManager.ins.achievements.AddFoolsMateAchievement();
        }
    }

    private void CheckForBerserkerAchievement() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.BLITZ && !missedMoveInBlitzMode) {
            GameManager.ins.achievements.AddBerserkerAchievement();
        }
    }

    /// <summary>
    /// Needs exactly one finished move since a teleport; it is checked whenever an enemy is eaten.
    /// </summary>
    private void CheckForTelefragAchievement() {
        if (movesSinceTeleport == 1) {
            GameManager.ins.achievements.AddTelefragAchievement();
        }
    }

    /// <summary>
    /// Counts every queen eaten, win or not.
    /// </summary>
    private void CheckForRegicideAchievement(GameObject enemyObject) {
        QueenManager queen = enemyObject.GetComponent<QueenManager> ();
        if (queen != null) {
            GameManager.ins.achievements.IncreaseRegicideAchievement();
        }
    }

    private void CheckForWhoGoesThereAchievement() {
        if (GameManager.ins.menuGameMode.gameMode == MenuGameMode.GameMode.ASSASSIN && !hasEatenOtherThanAssassinTarget) {
            GameManager.ins.achievements.AddWhoGoesThereAchievement();
        }
    }

    /// <summary>
    /// Tracks eats in the strict order pawn, knight, bishop, rook, queen, king. A pawn always
    /// restarts the chain, and any other piece out of order resets it to NONE. Example: pawn,
    /// knight, bishop, rook, queen, king awards Order, while pawn then bishop resets at the bishop.
    /// </summary>
    private void CheckForOrderAchievement(GameObject enemyObject) {
        PawnManager pm = enemyObject.GetComponent<PawnManager> ();
        if (pm != null) {
            previousEatedEnemy = EnemyManager.EnemyType.PAWN;
        }

        KnightManager km = enemyObject.GetComponent<KnightManager> ();
        if (km != null) {
            if (previousEatedEnemy == EnemyManager.EnemyType.PAWN) {
                previousEatedEnemy = EnemyManager.EnemyType.KNIGHT;
            } else {
                previousEatedEnemy = EnemyManager.EnemyType.NONE;
            }
        }

        BishopManager bm = enemyObject.GetComponent<BishopManager> ();
        if (bm != null) {
            if (previousEatedEnemy == EnemyManager.EnemyType.KNIGHT) {
                previousEatedEnemy = EnemyManager.EnemyType.BISHOP;
            } else {
                previousEatedEnemy = EnemyManager.EnemyType.NONE;
            }
        }

        RookManager rm = enemyObject.GetComponent<RookManager> ();
        if (rm != null) {
            if (previousEatedEnemy == EnemyManager.EnemyType.BISHOP) {
                previousEatedEnemy = EnemyManager.EnemyType.ROOK;
            } else {
                previousEatedEnemy = EnemyManager.EnemyType.NONE;
            }
        }

        QueenManager qm = enemyObject.GetComponent<QueenManager> ();
        if (qm != null) {
            if (previousEatedEnemy == EnemyManager.EnemyType.ROOK) {
                previousEatedEnemy = EnemyManager.EnemyType.QUEEN;
            } else {
                previousEatedEnemy = EnemyManager.EnemyType.NONE;
            }
        }

        KingManager king = enemyObject.GetComponent<KingManager> ();
        if (king != null) {
            if (previousEatedEnemy == EnemyManager.EnemyType.QUEEN) {
                GameManager.ins.achievements.AddOrderAchievement();
            } else {
                previousEatedEnemy = EnemyManager.EnemyType.NONE;
            }
        }
    }

    /// <summary>
    /// Leaderboards are submitted only when iap.IsBought is true; a win sends score and moveCount,
    /// and game over sends score only.
    /// </summary>
    public void SubmitLeaderboardsForWin() {
        if (GameManager.ins.iap.IsBought ()) {
            GooglePlayManager.Instance.SubmitScoreById("YOUR_HISCORE_LEADERBOARD_ID", score);
            GooglePlayManager.Instance.SubmitScoreById("YOUR_MOVES_LEADERBOARD_ID", moveCount);
        }
    }

    public void SubmitLeaderboardsForGameOver() {
        if (GameManager.ins.iap.IsBought ()) {
            GooglePlayManager.Instance.SubmitScoreById("YOUR_HISCORE_LEADERBOARD_ID", score);
        }
    }

    #endregion
}
