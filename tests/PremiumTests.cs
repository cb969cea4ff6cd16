/*
 * Checks features only a paid game gets: the Assassin and Blitz modes, achievements and
 * leaderboard scores. Achievements holds unlocked ids with their counts, and Scores is the best
 * score per leaderboard id, both read after play. Locked confirms a mode is refused before Pay and
 * then starts it on Easy. Tests then eat pieces in a set order or let timers run, and compare the
 * exact set of unlocked ids. The last tests show that nothing is recorded unpaid, and that while
 * disconnected scores are still posted but no achievement is.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PremiumTests : GameTest
{
    private const string Id = "ACHIEVEMENT_ID_";

    private static Dictionary<string, long> Scores => GooglePlayManager.Instance.bestScores;

    /// <summary>
    /// Compares the whole set of unlocked ids, so any extra or missing achievement fails.
    /// </summary>
    private static void Unlocked(params string[] names) =>
        Assert.Equal(names.Select(n => Id + n).OrderBy(n => n), Achievements.Keys.OrderBy(n => n));

    /// <summary>
    /// Returns the HUD text of the newly started Easy game in the given mode.
    /// </summary>
    private static string Locked(string mode)
    {
        Start();
        Assert.Contains($"[{mode}: {mode}] (disabled)", Run("click NewGame", "wait 0.1", "show"));
        Assert.Contains("no button " + mode, Run("click " + mode));
        Pay();
        return Run("wait 0.1", "click " + mode, "wait 0.1", "click Easy", "wait 0.1", "show");
    }

    [Fact]
    public void AssassinHasARedTargetAndNoStairsEatingItPutsAnExitNearThePlayer()
    {
        Locked("Assassin");
        // The Assassin target is a knight tagged for the mode and is the arrow's target. Eating it
        // places an exit 1 to 7 tiles from the player, which then becomes the arrow's target.
        GameObject target = Tagged("AssassinTarget");
        Assert.NotNull(target.GetComponent<KnightManager>());
        Assert.Same(target, Game.bm.arrowTarget);
        Assert.Null(Tagged("LevelExit"));
        OpenRoom(2, 2);
        EatBeside(Game.em.redKnightPrefab);
        GameObject exit = Tagged("LevelExit");
        Vector3 at = exit.transform.position;
        Assert.InRange(MapUtils.Length(new MapCoordinates((int)at.x, (int)at.y), PlayerAt), 1, 7);
        Assert.Same(exit, Game.bm.arrowTarget);
    }

    [Fact]
    public void EachAssassinLevelHasItsOwnRedTarget()
    {
        NewGame("Assassin", "Normal", paid: true);
        // Levels one to five each hold a single target of the listed piece kind; no load follows
        // the king level.
        foreach (string piece in new[] { "KnightManager", "BishopManager", "RookManager", "QueenManager", "KingManager" })
        {
            GameObject target = Tagged("AssassinTarget");
            Assert.Equal(piece, target.GetComponent<Enemy>().GetType().Name);
            Assert.Same(target, Game.bm.arrowTarget);
            Assert.Single(Game.bm.GetEnemies(), e => e.CompareTag("AssassinTarget"));
            if (piece != "KingManager")
            {
                Game.LoadAndStartNextLevel();
                Run("wait 0.04");
            }
        }
    }

    [Fact]
    public void BlitzLosesTheMoveWhenTheTimerRunsOut()
    {
        // Blitz on Easy starts a timer shown as 14 and some seconds.
        Assert.Contains("Time left 14.", Locked("Blitz"));
        OpenRoom(2, 2);
        Enemy rook = Place(Game.em.rookPrefab, 10, 10);
        // At 14.7 s the timer has not run out, so the rook has not moved yet.
        Run("wait 14.7");
        Assert.Equal(new MapCoordinates(10, 10), rook.currentMapCoordinates);
        Assert.Contains("Time left 0.", Run("show"));
        // When the timer runs out, the move is lost: the pieces take their turn, the move count
        // stays 0, and the timer restarts near 14.9.
        Run("wait 0.5");
        Assert.NotEqual(new MapCoordinates(10, 10), rook.currentMapCoordinates);
        Assert.Equal(0, Game.player.moveCount);
        Assert.InRange(Game.player.blitzTimer, 14f, 14.9f);
        Assert.Equal(GameManager.Phase.PLAYER_MOVEMENT_PHASE, Game.currentPhase);
    }

    [Fact]
    public void EachDifficultyHasItsBlitzTime()
    {
        // Start times per difficulty; the range allows 0.2 s already spent before the reading.
        var times = new[] { ("Easy", 14.9f), ("Normal", 9.9f), ("Hard", 6.9f), ("VeryHard", 3.9f) };
        foreach (var (button, time) in times)
        {
            NewGame("Blitz", button, paid: true);
            Assert.InRange(Game.player.blitzTimer, time - 0.2f, time);
        }
    }

    [Fact]
    public void AWinUnlocksItsAchievementsOnce()
    {
        Start();
        Pay();
        // The win is played with hints off on Very Hard; together with the other conditions the
        // test checks, it unlocks exactly these six achievements.
        Run("click Options", "click Hint", "click Back", "click NewGame", "wait 0.1", "click RunThrough", "wait 0.1", "click VeryHard", "wait 0.1");
        Win();
        Unlocked("PRODIGY", "DILIGENT", "TACTICS", "WINNER", "ENPASSANT", "FOOLSMATE");
        Assert.True(Game.achievements.hasProdigy && Game.achievements.hasWinner && Game.achievements.hasTactics);
        // The achievements view lists each id with its count, and WINNER is recorded once.
        Assert.Contains("ACHIEVEMENT_ID_WINNER 1", Run("click BackToMenu", "wait 0.1", "click Achievements"));
    }

    [Fact]
    public void OrderNeedsEveryPieceInTurnAndRegicideCountsQueens()
    {
        NewGame(paid: true);
        OpenRoom(2, 4);
        // Eating pawn, knight, bishop, rook, queen and king in that order unlocks ORDER; REGICIDE
        // is recorded with a count of 1.
        foreach (GameObject prefab in new[] { Game.em.pawnPrefab, Game.em.knightPrefab, Game.em.bishopPrefab, Game.em.rookPrefab, Game.em.queenPrefab, Game.em.kingPrefab })
            EatBeside(prefab);
        Unlocked("PRODIGY", "REGICIDE", "ORDER", "DILIGENT", "FOOLSMATE");
        Assert.Equal(1, Achievements[Id + "REGICIDE"]);
        NewGame(paid: true);
        OpenRoom(2, 4);
        // Bishop is eaten before knight here, so ORDER is not unlocked.
        foreach (GameObject prefab in new[] { Game.em.pawnPrefab, Game.em.bishopPrefab, Game.em.knightPrefab, Game.em.rookPrefab, Game.em.queenPrefab, Game.em.kingPrefab })
            EatBeside(prefab);
        Assert.False(Achievements.ContainsKey(Id + "ORDER"));
    }

    [Fact]
    public void TelefragIsAPieceEatenOnTheMoveAfterATeleport()
    {
        NewGame(paid: true);
        OpenRoom(2, 2, teleportProbability: 100);
        Vector3 teleport = Tagged("Teleport").transform.position;
        // The player is set beside the teleport, steps on it, and then eats a pawn placed next to
        // the landing tile.
        Game.player.FastMove(new MapCoordinates((int)teleport.x - 1, (int)teleport.y), true);
        Move((int)teleport.x, (int)teleport.y);
        MapCoordinates beside = FreeBeside(PlayerAt.x, PlayerAt.y);
        Place(Game.em.pawnPrefab, beside.x, beside.y);
        Move(beside.x, beside.y);
        Assert.True(Achievements.ContainsKey(Id + "TELEFRAG"));
        NewGame(paid: true);
        OpenRoom(2, 2);
        // Eating without a teleport on the move before does not unlock TELEFRAG.
        Move(3, 3);
        EatBeside(Game.em.pawnPrefab);
        Assert.False(Achievements.ContainsKey(Id + "TELEFRAG"));
    }

    [Fact]
    public void ScoresGoToTheLeaderboardsAtGameOverAndAtAWinAndPatzerIsDyingWithTheQueen()
    {
        NewGame(paid: true);
        OpenRoom(4, 4);
        EatBeside(Game.em.queenPrefab);
        // After the queen is eaten, the rook on 5,9 reaches 5,5 and eats the player. That unlocks
        // PATZER and posts the 1000 score. No moves score is posted at game over.
        Place(Game.em.rookPrefab, 5, 9);
        Move(5, 5);
        Assert.Equal(GameManager.Phase.GAME_OVER_PHASE, Game.currentPhase);
        Assert.True(Achievements.ContainsKey(Id + "PATZER"));
        Assert.Equal(1000, Scores["YOUR_HISCORE_LEADERBOARD_ID"]);
        Assert.False(Scores.ContainsKey("YOUR_MOVES_LEADERBOARD_ID"));
        // A paid game shows no ad on Play Again.
        Assert.DoesNotContain("ad:", Run("click PlayAgain", "wait 0.1"));
        Win();
        // The win posts 10000 as the best score and 1 as the move count.
        Assert.Equal(10000, Scores["YOUR_HISCORE_LEADERBOARD_ID"]);
        Assert.Equal(1, Scores["YOUR_MOVES_LEADERBOARD_ID"]);
    }

    [Fact]
    public void NothingGoesOutUnpaidAndNoAchievementWhileDisconnected()
    {
        NewGame();
        Win();
        // An unpaid win posts nothing to either store.
        Assert.Empty(Achievements);
        Assert.Empty(Scores);
        Start();
        Pay();
        // Paid but with Google Play turned off, the win unlocks no achievement yet still records
        // the high score.
        Run("click Options", "click GooglePlay", "click Back", "click NewGame", "wait 0.1", "click RunThrough", "wait 0.1", "click Easy", "wait 0.1");
        Win();
        Assert.Empty(Achievements);
        Assert.Equal(10000, Scores["YOUR_HISCORE_LEADERBOARD_ID"]);
    }

    [Fact]
    public void AlmostThereIsTheStairsOfLevelFour()
    {
        NewGame(paid: true);
        // Three loads from level 1 reach level 4; its stairs play the level 4 to 5 clip and unlock
        // ALMOSTTHERE.
        Game.LoadAndStartNextLevel();
        Game.LoadAndStartNextLevel();
        Game.LoadAndStartNextLevel();
        Run("wait 0.04");
        Assert.Contains("sound: up4to5Clip", StepOntoExit());
        Assert.True(Achievements.ContainsKey(Id + "ALMOSTTHERE"));
    }

    [Fact]
    public void AssassinWinsCountOnlyTargetsEaten()
    {
        NewGame("Assassin", "VeryHard", paid: true);
        OpenRoom(4, 4);
        // On Very Hard, eating only the red king target unlocks VETINARI and WHOGOESTHERE. A pawn
        // eaten on Easy first leaves them out.
        EatBeside(Game.em.redKingPrefab);
        Unlocked("PRODIGY", "DILIGENT", "VETINARI", "WHOGOESTHERE", "ENPASSANT", "FOOLSMATE");
        NewGame("Assassin", "Easy", paid: true);
        OpenRoom(4, 4);
        EatBeside(Game.em.pawnPrefab);
        EatBeside(Game.em.redKingPrefab);
        Unlocked("PRODIGY", "DILIGENT", "ENPASSANT", "FOOLSMATE");
    }

    [Fact]
    public void BlitzWinsCountOnlyWithoutAMissedMove()
    {
        NewGame("Blitz", "VeryHard", paid: true);
        OpenRoom(4, 4);
        // A Very Hard win with no missed move unlocks BULLET, BERSERKER and TRICKYHORSEY.
        EatBeside(Game.em.knightPrefab);
        EatBeside(Game.em.kingPrefab);
        Unlocked("PRODIGY", "DILIGENT", "BULLET", "BERSERKER", "TRICKYHORSEY", "FOOLSMATE");
        NewGame("Blitz", "Easy", paid: true);
        OpenRoom(4, 4);
        // Waiting 15 s on Easy lets the timer run out once, and this win then unlocks none of the
        // Blitz achievements.
        Run("wait 15");
        EatBeside(Game.em.kingPrefab);
        Unlocked("PRODIGY", "DILIGENT", "ENPASSANT", "FOOLSMATE");
    }
}
