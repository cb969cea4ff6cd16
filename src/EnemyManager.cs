/*
 * Runs the enemy side of a turn. Each level spawns pieces by type, with minimum counts unlocked
 * per level and red variants in ASSASSIN mode. Each enemy phase is split into two stages across
 * frames. In the first, HasEnemiesMoved asks every enemy for its target. On later calls it
 * advances the move animations until none is moving, then checks whether any enemy captured the
 * player. All spawned enemies are parented to one holder object so they can be destroyed together.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public enum EnemyType
    {
        NONE,
        PAWN,
        KNIGHT,
        BISHOP,
        ROOK,
        QUEEN,
    }

    void Awake()
    {
        enemyHolder = new GameObject("Enemy Holder").transform;
    }

    /// <summary>
    /// Must be called every frame of the enemy phase. The first call only calculates targets and
    /// returns false; later calls return true once no enemy is still moving, and that also resets
    /// the state for the next turn.
    /// </summary>
    public bool HasEnemiesMoved()
    {
        if(!newTargetsCalculated)
        {
            CalculateNewTargets();
        }
        else 
        {
            MoveEnemies();
        }
        return allMoved;
    }

    /// <summary>
    /// All targets are chosen in one frame before any animation runs; each enemy updates the board
    /// right away, so later enemies in the list see the board after the earlier ones moved.
    /// </summary>
    private void CalculateNewTargets()
    {
        allMoved = false;
        List<GameObject> enemies = GameManager.ins.bm.GetEnemies();
        foreach(GameObject enemy in enemies)
        {
            Enemy enemyManager = enemy.GetComponent<Enemy>();
            enemyManager.CalculateNewTarget();
        }
        newTargetsCalculated = true;
    }

    private void MoveEnemies()
    {
        // If no enemy is moving, this call already reports that all have moved.
        allMoved = true;
        List<GameObject> enemies = GameManager.ins.bm.GetEnemies();
        foreach(GameObject enemy in enemies)
        {
            Enemy enemyManager = enemy.GetComponent<Enemy>();
            if(enemyManager.currentlyMoving)
            {
                allMoved = false;
                enemyManager.MoveAndCheckEndOfMoveAnimation();
            }
        }

        // The capture check waits until every animation has finished, so the capturing move is
        // seen before the game ends. GameManager reads the GAME_OVER phase set here on the same
        // frame.
        if(allMoved)
        {
            newTargetsCalculated = false;
            // check if player needs to be killed
            foreach(GameObject enemy in enemies)
            {
                Enemy enemyManager = enemy.GetComponent<Enemy>();
                if(enemyManager.playerEaten)
                {
                    CheckForPatzerAchievement();
                    GameManager.ins.player.SubmitLeaderboardsForGameOver();
                    GameManager.ins.currentPhase = GameManager.Phase.GAME_OVER_PHASE;
                    // One capture is enough, so the loop stops early and the achievement and
                    // leaderboard calls run only once.
                    break;
                }
            }
        }
    }

    private void CheckForPatzerAchievement()
    {
        // The achievement is granted only when the player is lost while holding the QUEEN bonus.
        if (GameManager.ins.player.currentBonus == EnemyType.QUEEN)
        {
            GameManager.ins.achievements.AddPatzerAchievement();
        }
    }

    public void GenerateEnemiesAtStartingPositions(LevelData levelData)
    {
        GeneratePawns(levelData);
        GenerateKnights(levelData);
        GenerateBishops(levelData);
        GenerateRooks(levelData);
        GenerateQueens(levelData);
        GenerateKing(levelData);
    }

    /// <summary>
    /// At least one pawn is always spawned, even when the level data asks for none.
    /// </summary>
    private void GeneratePawns(LevelData levelData)
    {
        int numberOfPawns = levelData.pawnsCount;
        if (levelData.pawnsCount < 1)
        {
            numberOfPawns = 1;
        }

        for(int i = 0; i < numberOfPawns; i++)
        {
            GameManager.ins.bm.GenerateEnemyAtRandomPosition(pawnPrefab, enemyHolder, false);
        }
    }

    private void GenerateKnights(LevelData levelData)
    {
        int numberOfKnights = levelData.knightCount;
        // Below level 1 the level data count is used as is, so it may be zero; from level 1 on
        // there is at least one knight.
        if (GameManager.ins.lm.GetCurrentLevelNumber() >= 1)
        {
            if (levelData.knightCount < 1)
            {
                numberOfKnights = 1;
            }
        }

        for(int i = 0; i < numberOfKnights; i++)
        {
            // In ASSASSIN mode, on level 1, the first knight uses the red prefab and passes true
            // as the last argument.
            if (levelData.gameMode == MenuGameMode.GameMode.ASSASSIN && GameManager.ins.lm.GetCurrentLevelNumber()==1 && i == 0)
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(redKnightPrefab, enemyHolder, true);
            }
            else
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(knightPrefab, enemyHolder, false);
            }
        }
    }

    private void GenerateBishops(LevelData levelData)
    {
        int numberOfBishops = levelData.bishopCount;
        // Bishops appear from level 2 on, with at least one; the same pattern gives rooks from
        // level 3 and queens from level 4, with each red variant on that piece's first level.
        if (GameManager.ins.lm.GetCurrentLevelNumber() >= 2)
        {
            if (levelData.bishopCount < 1)
            {
                numberOfBishops = 1;
            }
        }
        if (GameManager.ins.lm.GetCurrentLevelNumber() < 2)
        {
            numberOfBishops = 0;
        }

        for (int i = 0; i < numberOfBishops; i++)
        {
            if (levelData.gameMode == MenuGameMode.GameMode.ASSASSIN && GameManager.ins.lm.GetCurrentLevelNumber() == 2 && i == 0)
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(redBishopPrefab, enemyHolder, true);
            }
            else
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(bishopPrefab, enemyHolder, false);
            }
        }
    }

    private void GenerateRooks(LevelData levelData)
    {
        int numberOfRooks = levelData.rookCount;
        if (GameManager.ins.lm.GetCurrentLevelNumber() >= 3)
        {
            if (levelData.rookCount < 1)
            {
                numberOfRooks = 1;
            }
        }
        if (GameManager.ins.lm.GetCurrentLevelNumber() < 3)
        {
            numberOfRooks = 0;
        }

        for (int i = 0; i < numberOfRooks; i++)
        {
            if (levelData.gameMode == MenuGameMode.GameMode.ASSASSIN && GameManager.ins.lm.GetCurrentLevelNumber() == 3 && i == 0)
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(redRookPrefab, enemyHolder, true);
            }
            else
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(rookPrefab, enemyHolder, false);
            }
        }
    }

    private void GenerateQueens(LevelData levelData)
    {
        int numberOfQueens = levelData.queenCount;
        if (GameManager.ins.lm.GetCurrentLevelNumber() >= 4)
        {
            if (levelData.queenCount < 1)
            {
                numberOfQueens = 1;
            }
        }
        if (GameManager.ins.lm.GetCurrentLevelNumber() < 4)
        {
            numberOfQueens = 0;
        }

        for (int i = 0; i < numberOfQueens; i++)
        {
            if (levelData.gameMode == MenuGameMode.GameMode.ASSASSIN && GameManager.ins.lm.GetCurrentLevelNumber() == 4 && i == 0)
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(redQueenPrefab, enemyHolder, true);
            }
            else
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(queenPrefab, enemyHolder, false);
            }
        }
    }

    private void GenerateKing(LevelData levelData)
    {
        // Kings have no minimum count, and every king passes true. In ASSASSIN mode the first king
        // is red on any level.
        for(int i = 0; i < levelData.kingCount; i++)
        {
            if(levelData.gameMode == MenuGameMode.GameMode.ASSASSIN && i == 0)
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(redKingPrefab, enemyHolder, true);
            }
            else
            {
                GameManager.ins.bm.GenerateEnemyAtRandomPosition(kingPrefab, enemyHolder, true);
            }
        }
    }

    public void DestroyEnemies() 
    {
        // The holder exists only after Awake; Destroy takes effect at the end of the frame, so
        // removing children while iterating over the holder doesn't disturb the loop.
        if (enemyHolder != null)
        {
            foreach (Transform enemy in enemyHolder)
            {
                Destroy(enemy.gameObject);
            }
        }
    }

    public GameObject pawnPrefab;
    public GameObject knightPrefab;
    public GameObject bishopPrefab;
    public GameObject rookPrefab;
    public GameObject queenPrefab;
    public GameObject kingPrefab;
    public GameObject redKnightPrefab;
    public GameObject redBishopPrefab;
    public GameObject redRookPrefab;
    public GameObject redQueenPrefab;
    public GameObject redKingPrefab;
    /// <summary>
    /// The parent of every spawned enemy, created in Awake.
    /// </summary>
    private Transform enemyHolder;
    /// <summary>
    /// False means the next HasEnemiesMoved call calculates targets; true means it advances the
    /// animations.
    /// </summary>
    private bool newTargetsCalculated;
    private bool allMoved;
}
