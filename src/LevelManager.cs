using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour { // Contain all the levels' parameters.

	public List<LevelData> levelsData;
	int currentLevel = -1;

	public void ResetLevels() {
		currentLevel = -1;
		levelsData = new List<LevelData> ();

		string[,] basicLevelData = GameManager.ins.menu.levelsBasicData; //menu loads the .csv file
		MenuGameMode.GameMode gameMode = GameManager.ins.menuGameMode.gameMode;
		MenuDifficulty.DifficultyLevel difficultyLevel = GameManager.ins.menuDifficulty.difficultyLevel;
		
		for (int i=0; i<basicLevelData.GetLength(0); i++) { // instinating the levels one for each row of the .csv file
			if (i != 0) { // skipping zeroth row

				bool hasStairsDown = true;
				if (i == basicLevelData.GetLength(0) - 1) {
					hasStairsDown = false;
				}

				levelsData.Add (new LevelData (
					gameMode,						//0.Game mode
					difficultyLevel,				//1.Difficulty Level
					i,								//2.Level number
					int.Parse(basicLevelData[i, 1]),//3.Rooms
					int.Parse(basicLevelData[i, 2]),//4.Room minimum size
					int.Parse(basicLevelData[i, 3]),//5.Room maximum size
					int.Parse(basicLevelData[i, 4]),//6.Minimum margin between rooms
					int.Parse(basicLevelData[i, 5]),//7.Maximum margin between rooms
					int.Parse(basicLevelData[i, 6]),//8.Minimum corridor size
					int.Parse(basicLevelData[i, 7]),//9.Maximum corridor size
					int.Parse(basicLevelData[i, 8]),//10.Teleport probability (0-100)
					hasStairsDown					//11.Stairs down (depending on level number
					));
			}
		}
		levelsData[4].kingCount = 1; // fix for the checkmate example level 5.
	}

	public void CalculateLevelProperties() {
		int tiles = GameManager.ins.bm.generatedDungeon.freeFloorTiles;
		int pawnPerTiles = int.Parse(Menu.pawnPerTiles);
		int knightPerTiles = int.Parse(Menu.knightPerTiles);
		int bishopPerTiles = int.Parse(Menu.bishopPerTiles);
		int rookPerTiles = int.Parse(Menu.rookPerTiles);
		int queenPerTiles = int.Parse(Menu.queenPerTiles);
		GetCurrentLevel ().pawnsCount = tiles / pawnPerTiles;
		GetCurrentLevel ().knightCount = tiles / knightPerTiles;
		GetCurrentLevel ().bishopCount = tiles / bishopPerTiles;
		GetCurrentLevel ().rookCount = tiles / rookPerTiles;
		GetCurrentLevel ().queenCount = tiles / queenPerTiles;
	}

	public int GetNumberOfLevels() {
		return levelsData.Count;
	}

	public LevelData GetCurrentLevel() {
		return levelsData [currentLevel];
	}

	public void LoadNextLevel() {
		currentLevel++;
	}

	public int GetCurrentLevelNumber () {
		return currentLevel + 1;
	}
}
