/*
 * Holds the settings of one dungeon level: room and corridor size ranges, room margins, teleport
 * chance and whether stairs down exist. The constructor fills the layout values. The pawn through
 * queen counts stay zero until LevelManager.CalculateLevelProperties sets them from free floor
 * tiles, and kingCount stays zero unless it is set directly. ToString joins every field except
 * game mode and difficulty into one line.
 */
using UnityEngine;

public class LevelData { // The different parameters of each level
	public MenuGameMode.GameMode gameMode;
	public MenuDifficulty.DifficultyLevel difficultyLevel;
	public int levelNumber;
	public int rooms;
	public int roomMinSize;
	public int roomMaxSize;
	public int minRoomMargin;
	public int maxRoomMargin;
	public int corridorMinSize;
	public int corridorMaxSize;
	/// <summary>
	/// Whole-number chance read from the level table, listed there as 0 to 100.
	/// </summary>
	public int teleportProbability;
	public int pawnsCount;
	public int knightCount;
	public int bishopCount;
	public int rookCount;
	public int queenCount;
	public int kingCount;
	/// <summary>
	/// False only for the last row of the level table, so the final level has no way down.
	/// </summary>
	public bool hasStairsDown;

	/// <summary>
	/// The int parameters follow the level table's column order; because they share a type,
	/// swapping two of them still compiles.
	/// </summary>
	public LevelData(MenuGameMode.GameMode gameMode,
	                 MenuDifficulty.DifficultyLevel difficultyLevel,
	                 int levelNumber,
	                 int rooms,
	                 int roomMinSize,
	                 int roomMaxSize,
	                 int minRoomMargin,
	                 int maxRoomMargin,
	                 int corridorMinSize,
	                 int corridorMaxSize,
	                 int teleportProbability,
	                 bool hasStairsDown) {
		this.gameMode = gameMode;
		this.difficultyLevel = difficultyLevel;
		this.levelNumber = levelNumber;
		this.rooms = rooms;
		this.roomMinSize = roomMinSize;
		this.roomMaxSize = roomMaxSize;
		this.minRoomMargin = minRoomMargin;
		this.maxRoomMargin = maxRoomMargin;
		this.corridorMinSize = corridorMinSize;
		this.corridorMaxSize = corridorMaxSize;
		this.teleportProbability = teleportProbability;
		this.hasStairsDown = hasStairsDown;
	}

	/// <summary>
	/// Built in several appends; mode and difficulty are left out of the text.
	/// </summary>
	public override string ToString() {
		string dataDescription = "LevelData" +
			" levelNumber: "			+ levelNumber +
			" rooms: "					+ rooms +
			" roomMinSize: "			+ roomMinSize;
		dataDescription +=
			" roomMaxSize: "			+ roomMaxSize +
			" pawnsCount: "				+ pawnsCount +
			" knightCount: "			+ knightCount;
		dataDescription +=
			" bishopCount: "			+ bishopCount +
			" rookCount: "				+ rookCount +
			" queenCount: "				+ queenCount;
		dataDescription +=
			" kingCount: "				+ kingCount +
			" minRoomMargin: "			+ minRoomMargin +
			" maxRoomMargin: "			+ maxRoomMargin;
		dataDescription +=
			" corridorMinSize: "		+ corridorMinSize +
			" corridorMaxSize: "		+ corridorMaxSize;
		dataDescription +=
			" teleportProbability: "    + teleportProbability +
			" hasStairsDown: "        + hasStairsDown;
		return dataDescription;
	}
}
