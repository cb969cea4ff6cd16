/*
 * Plays the game itself. The tests cover level setup per difficulty, touch input and the target
 * pointer, move hints, piece turns after the player's move, eating and scoring, teleports, stairs
 * and the final king. Touch input is added straight to the input touch list and advanced one frame
 * at a time. Most other steps go through the Run command script or the shared Move, Place,
 * EatBeside and Win helpers. Piece counts are derived from the dungeon's free floor tiles divided
 * by a per-difficulty density, using integer division.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Each piece count is the free floor tile total divided by its density. For example, 220 free
    /// tiles at 1 pawn per 11 tiles gives 20 pawns, and at 1 queen per 150 tiles gives 1.
    /// </summary>
    private static void Counts(LevelData level, int pawn, int knight, int bishop, int rook, int queen)
    {
        int tiles = Game.bm.generatedDungeon.freeFloorTiles;
        Assert.Equal(new[] { tiles / pawn, tiles / knight, tiles / bishop, tiles / rook, tiles / queen },
            new[] { level.pawnsCount, level.knightCount, level.bishopCount, level.rookCount, level.queenCount });
    }

    [Fact]
    public void DifficultyStartsItsLevelTableAndDensitiesWithPiecesAwayFromThePlayer()
    {
        string hud = NewGame("RunThrough", "Hard", seed: 3) + Run("show");
        Assert.Contains("Run Through - Hard", hud);
        Assert.Contains("Level 1 / 5", hud);
        Assert.Equal(GameManager.Phase.PLAYER_MOVEMENT_PHASE, Game.currentPhase);
        LevelData level = Game.lm.GetCurrentLevel();
        // The level-one table on Hard holds 14 rooms of side 1 to 5 with margin 2; seed 3 keeps
        // the map fixed.
        Assert.Equal((14, 1, 5, 2), (level.rooms, level.roomMinSize, level.roomMaxSize, level.maxRoomMargin));
        Counts(level, 11, 20, 55, 80, 150);
        Assert.Equal(Game.bm.generatedDungeon.playerStartingPosition, PlayerAt);
        Assert.NotNull(Tagged("LevelExit"));
        List<GameObject> pieces = Game.bm.GetEnemies();
        // The test expects only pawns and knights on level one, with at least one of each even
        // when a count rounds to zero.
        Assert.Equal(System.Math.Max(1, level.pawnsCount) + System.Math.Max(1, level.knightCount), pieces.Count);
        foreach (GameObject piece in pieces)
        {
            MapCoordinates at = piece.GetComponent<Enemy>().currentMapCoordinates;
            // Every piece starts at least 4 tiles from the player.
            Assert.True(MapUtils.Length(at, PlayerAt) >= 4);
            // The piece's tile is found as the single active object whose Tile position matches,
            // and it must be room floor rather than another floor type.
            Assert.Equal(Tile.FloorType.ROOM, Engine.Objects.Single(o => o.activeInHierarchy && o.GetComponent<Tile>() != null
                && o.GetComponent<Tile>().position.Equals(at)).GetComponent<Tile>().floorType);
        }
    }

    [Fact]
    public void EachDifficultyHasItsOwnTableAndDensities()
    {
        // Each row holds the mode button, the room count and the largest room side for each of the
        // five levels, and the tiles per pawn, knight, bishop, rook and queen on level one.
        var tables = new (string button, string rooms, string maxSides, int[] perTiles)[]
        {
            ("Easy", "10 25 5 9 14", "5 5 6 8 8", new[] { 15, 20, 60, 90, 150 }),
            ("Normal", "12 28 6 10 15", "5 5 6 8 8", new[] { 13, 20, 60, 90, 150 }),
            ("Hard", "14 32 8 12 16", "5 5 6 8 8", new[] { 11, 20, 55, 80, 150 }),
            ("VeryHard", "14 32 8 12 16", "5 6 8 10 10", new[] { 9, 20, 40, 70, 150 }),
        };
        foreach (var (button, rooms, maxSides, perTiles) in tables)
        {
            NewGame("RunThrough", button);
            Assert.Equal(rooms, string.Join(" ", Game.lm.levelsData.Select(l => l.rooms)));
            Assert.Equal(maxSides, string.Join(" ", Game.lm.levelsData.Select(l => l.roomMaxSize)));
            Counts(Game.lm.GetCurrentLevel(), perTiles[0], perTiles[1], perTiles[2], perTiles[3], perTiles[4]);
        }
    }

    private static void Finger(int x, int y, TouchPhase phase)
    {
        // The world point is turned into screen coordinates so the game reads the touch over that
        // tile; one frame is run so the phase is handled.
        Input.touches.Add(new Touch { position = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), phase = phase });
        Host.Frames(1);
    }

    /// <summary>
    /// The pointer is a single scene object that is toggled through its renderer rather than
    /// destroyed.
    /// </summary>
    private static SpriteRenderer Pointer => Engine.Objects.Single(o => o.name == "Target Pointer(Clone)").GetComponent<SpriteRenderer>();

    [Fact]
    public void TappingAReachableTileShowsThePointerWhilePressedThenMovesAndCounts()
    {
        NewGame();
        OpenRoom(4, 4);
        // While the finger is down on a reachable tile, the pointer sits on that tile; it hides on
        // release, and the move runs after the wait.
        Finger(5, 5, TouchPhase.Began);
        Assert.True(Pointer.enabled);
        Assert.Equal((5f, 5f), (Pointer.transform.position.x, Pointer.transform.position.y));
        Finger(5, 5, TouchPhase.Ended);
        Assert.False(Pointer.enabled);
        Run("wait 0.5");
        Assert.Equal(new MapCoordinates(5, 5), PlayerAt);
        Assert.Equal((5f, 5f), (Game.player.transform.position.x, Game.player.transform.position.y));
        Assert.Equal(1, Game.player.moveCount);
        Finger(6, 6, TouchPhase.Began);
        // Releasing on 0,6 rather than the pressed tile hides the pointer and does not move the
        // player.
        Finger(0, 6, TouchPhase.Ended);
        Assert.False(Pointer.enabled);
        // 8,8 is not reachable from 5,5, so no pointer appears and the release does nothing,
        // leaving the move count at 1.
        Finger(8, 8, TouchPhase.Began);
        Assert.False(Pointer.enabled);
        Finger(8, 8, TouchPhase.Ended);
        Run("wait 0.5");
        Assert.Equal(new MapCoordinates(5, 5), PlayerAt);
        Assert.Equal(1, Game.player.moveCount);
    }

    /// <summary>
    /// Hint markers are found by clone name, and their positions are cast to whole tile
    /// coordinates.
    /// </summary>
    private static List<MapCoordinates> Hints() => Engine.Objects.Where(o => o.name == "Hint(Clone)")
        .Select(o => new MapCoordinates((int)o.transform.position.x, (int)o.transform.position.y)).ToList();

    [Fact]
    public void HintsMarkTheReachableTilesAndTheHintButtonsTurnThemOffAndOn()
    {
        NewGame();
        List<MapCoordinates> reachable = Game.player.GetAllMovableTilesForPlayer();
        Assert.NotEmpty(reachable);
        // Both lists are sorted by their text form so that the comparison ignores order.
        Assert.Equal(reachable.OrderBy(c => c.ToString()), Hints().OrderBy(c => c.ToString()));
        Assert.Contains("[Hint: Hint: On]", Run("click Pause", "wait 0.1", "show"));
        Run("click Hint", "wait 0.1");
        Assert.Empty(Hints());
        Assert.Contains("[Hint: Hint: Off]", Run("show"));
        Run("click Hint", "wait 0.1");
        Assert.Equal(reachable.Count, Hints().Count);
        // Turning hints off in the options panel carries into the next game, which then starts
        // with no markers.
        Run("click Resume", "click Pause", "click Resign", "wait 0.1", "click Options", "click Hint", "click Back");
        Run("click NewGame", "wait 0.1", "click RunThrough", "wait 0.1", "click Easy", "wait 0.1");
        Assert.Empty(Hints());
    }

    [Fact]
    public void AfterTheMovePiecesMoveByTheirRuleAndOneThatReachesThePlayerEatsIt()
    {
        NewGame();
        OpenRoom(3, 3);
        // The pieces start far from the player so that the first move cannot be eaten. Their legal
        // tiles are captured before the turn to check where they went.
        Enemy pawn = Place(Game.em.pawnPrefab, 9, 3), knight = Place(Game.em.knightPrefab, 9, 9);
        List<MapCoordinates> pawnMoves = Game.ai.GetPawnMovableTiles(pawn.currentMapCoordinates, false);
        List<MapCoordinates> knightMoves = Game.ai.GetKnightMovableTiles(knight.currentMapCoordinates, false);
        string turn = Move(3, 4);
        Assert.DoesNotContain("deathClip", turn);
        // After the player's move each piece must stand on one of the tiles its rule allowed.
        Assert.Contains(pawn.currentMapCoordinates, pawnMoves);
        Assert.Contains(knight.currentMapCoordinates, knightMoves);
        Assert.Equal(GameManager.Phase.PLAYER_MOVEMENT_PHASE, Game.currentPhase);
        RemovePieces();
        // The rook on 10,5 shares row 5 with the player's next tile, so its ray reaches the
        // player. The death clip plays, the game ends and the player object is deactivated.
        Place(Game.em.rookPrefab, 10, 5);
        string over = Move(3, 5) + Run("show");
        Assert.Contains("sound: deathClip", over);
        Assert.Equal(GameManager.Phase.GAME_OVER_PHASE, Game.currentPhase);
        Assert.Contains("Game Over", over);
        Assert.Contains("[PlayAgain: Play Again]", over);
        Assert.False(Game.player.gameObject.activeSelf);
    }

    /// <summary>
    /// The first character of the player's sprite name encodes the current bonus, from '0' for none
    /// to '4' for the queen.
    /// </summary>
    private static char PlayerSprite => Game.player.GetComponent<SpriteRenderer>().sprite.name[0];

    [Fact]
    public void EatingAPieceScoresRaisesTheBonusAndChangesTheSprite()
    {
        NewGame();
        OpenRoom(4, 4);
        Place(Game.em.knightPrefab, 5, 5);
        string eaten = Move(5, 5) + Run("show");
        // A knight is worth 150, and eating it sets the bonus to KNIGHT and the sprite to '1'.
        Assert.Contains("sound: knightClip", eaten);
        Assert.Equal(150, Game.player.score);
        Assert.Equal(EnemyManager.EnemyType.KNIGHT, Game.player.currentBonus);
        Assert.Equal('1', PlayerSprite);
        Assert.Contains("Score 150", eaten);
        Assert.Contains("Bonus KNIGHT", eaten);
        Assert.Empty(Game.bm.GetEnemies());
    }

    [Fact]
    public void ScoresAddUpAndTheBonusKeepsTheBestPieceEaten()
    {
        NewGame();
        OpenRoom(2, 4);
        // Scores are running totals: pawn 50, bishop 250, knight 150, rook 500, queen 1000. The
        // bonus only rises, so the knight eaten after the bishop leaves BISHOP in place.
        var table = new (GameObject prefab, string sound, int score, EnemyManager.EnemyType bonus, char sprite)[]
        {
            (Game.em.pawnPrefab, "pawnClip", 50, EnemyManager.EnemyType.NONE, '0'),
            (Game.em.bishopPrefab, "bishopClip", 300, EnemyManager.EnemyType.BISHOP, '2'),
            (Game.em.knightPrefab, "knightClip", 450, EnemyManager.EnemyType.BISHOP, '2'),
            (Game.em.rookPrefab, "rookClip", 950, EnemyManager.EnemyType.ROOK, '3'),
            (Game.em.queenPrefab, "queenClip", 1950, EnemyManager.EnemyType.QUEEN, '4'),
            (Game.em.pawnPrefab, "pawnClip", 2000, EnemyManager.EnemyType.QUEEN, '4'),
        };
        foreach (var (prefab, sound, score, bonus, sprite) in table)
        {
            Assert.Contains("sound: " + sound, EatBeside(prefab));
            Assert.Equal((score, bonus, sprite), (Game.player.score, Game.player.currentBonus, PlayerSprite));
        }
        // The test expects these far tiles among the player's moves once the queen bonus is held.
        Assert.Contains(new MapCoordinates(8, 8), Game.player.GetAllMovableTilesForPlayer());
        Assert.Contains(new MapCoordinates(5, 7), Game.player.GetAllMovableTilesForPlayer());
    }

    private static MapCoordinates TeleportAt
    {
        get
        {
            // The teleport is found by tag, and its position is cast to tile coordinates.
            Vector3 at = Tagged("Teleport").transform.position;
            return new MapCoordinates((int)at.x, (int)at.y);
        }
    }

    [Fact]
    public void ATeleportMovesThePlayerToARandomEmptyFloorTile()
    {
        NewGame();
        OpenRoom(2, 2, teleportProbability: 100);
        MapCoordinates teleport = TeleportAt;
        // FastMove puts the player one tile left of the teleport so that the next step lands on
        // it.
        Game.player.FastMove(new MapCoordinates(teleport.x - 1, teleport.y), true);
        string moved = Move(teleport.x, teleport.y);
        Assert.Contains("sound: teleportClip", moved);
        // The player ends up elsewhere, on floor with no block, item or enemy, and the move is
        // counted once.
        Assert.NotEqual(teleport, PlayerAt);
        Assert.False(Game.bm.IsBlocked(PlayerAt) || Game.bm.IsOverItem(PlayerAt) || Game.bm.IsOverEnemy(PlayerAt));
        Assert.Equal((float)PlayerAt.x, Game.player.transform.position.x);
        Assert.Equal(1, Game.player.moveCount);
    }

    [Fact]
    public void TheStairsLoadTheNextLevelAndTheLastLevelHasTheKingInsteadOfStairs()
    {
        NewGame(seed: 2);
        Vector3 exit = Tagged("LevelExit").transform.position;
        // The exit sits on the single "Floor E" tile, and both objects flash.
        GameObject floor = Engine.Objects.Single(o => o.name == "Floor E(Clone)");
        Assert.Equal((exit.x, exit.y), (floor.transform.position.x, floor.transform.position.y));
        foreach (GameObject flashing in new[] { Tagged("LevelExit"), floor })
        {
            List<Color> colours = new List<Color>();
            for (int i = 0; i < 20; i++)
            {
                Run("wait 0.05");
                colours.Add(flashing.GetComponent<Renderer>().material.color);
            }
            // Sampled every 0.05 s over 20 frames, the colour must change more than 5 times. It
            // stays red at full strength, with green equal to blue in 0..1.
            Assert.True(colours.Distinct().Count() > 5);
            Assert.All(colours, c => Assert.True(c.r == 1 && c.g == c.b && c.g >= 0 && c.g <= 1));
        }
        string next = StepOntoExit() + Run("show");
        Assert.Contains("sound: up1to2Clip", next);
        Assert.Contains("Level 2 / 5", next);
        Assert.Equal(Game.bm.generatedDungeon.playerStartingPosition, PlayerAt);
        // Three more loads from level 2 reach level 5, the last one. It has no stairs, a single
        // king, and the arrow aims at the king's object.
        Game.LoadAndStartNextLevel();
        Game.LoadAndStartNextLevel();
        Game.LoadAndStartNextLevel();
        Run("wait 0.1");
        Assert.Contains("Level 5 / 5", Run("show"));
        Assert.Null(Tagged("LevelExit"));
        Assert.Single(Game.bm.GetEnemies(), e => e.GetComponent<KingManager>() != null);
        Assert.Same(Game.bm.arrowTarget.GetComponent<KingManager>().gameObject, Game.bm.arrowTarget);
    }

    [Fact]
    public void EatingTheKingWinsTheGame()
    {
        NewGame();
        string won = Win() + Run("show");
        Assert.Contains("sound: winningClip", won);
        Assert.Contains("You Won!", won);
        Assert.DoesNotContain("Game Over", won);
        // Winning sets the score to 10000 and moves to the won phase instead of game over.
        Assert.Equal(10000, Game.player.score);
        Assert.Equal(GameManager.Phase.GAME_WON_PHASE, Game.currentPhase);
    }
}
