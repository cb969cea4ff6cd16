using UnityEngine;  //Allows us to use UnityEngine-specific Classes inside the Script, like GameObject and Transform.
using System.Collections.Generic;       //Allows us to use Lists.

public class BoardManager : MonoBehaviour
{
	private const	int			FLOOR = 0, ITEMS = 1, ENEMIES = 2;
	public 			GameObject	stoneFloor01Prefab = null,
								stoneFloor02Prefab = null,
								stoneFloor03Prefab = null,
								stoneFloor04Prefab = null;
	public 			GameObject	teleport01Prefab = null;
	public			GameObject	targetPointerPrefab = null;
	public			GameObject	hintBoxPrefab = null;
	public          GameObject  exitPrefab = null;
	public			GameObject	arrowTarget = null;

	public          LayerMask   blockingLayerMask;      // Layer on which collision will be checked.
	public			MapLimits 	mapLimits;

	private			GameObject	targetPointerGameObject;
	private         Transform   mapHolder;              // A variable to store a reference to the transform of our Map AKA all the floor tiles, items and enemies we isntantiate.
	public          GeneratedDungeon generatedDungeon;   // Current map being worked on.  Array used to generate the current map, use for Room and Corridor.

	private         GameObject[,,] map;                        // 0 - floor,  1 - floor items, 2 - enemies
	private			List<GameObject> previousHints = new List<GameObject>();      // Handles the hint (green squares) of possible movement to delete.

	void Awake()
	{
		//Instantiate Board and set boardHolder to its transform.
		mapHolder = new GameObject ("Map Holder").transform;
	}


	public void GenerateLevel(LevelData level)
	{
		//Instantiate Maplimits object
		mapLimits = new MapLimits();

		DungeonGenerator dg = new DungeonGenerator();

		// this function generates the map and leaves it up as a variable in this script
		generatedDungeon = dg.GenerateDungeon (level.rooms, level.roomMaxSize, level.roomMinSize, 
			level.minRoomMargin, level.maxRoomMargin, level.corridorMinSize, level.corridorMaxSize,
			level.teleportProbability, level.hasStairsDown, level.gameMode);
		
		// for the map of GameObject references
		map = new GameObject[generatedDungeon.map.GetLength (0), generatedDungeon.map.GetLength (1), 3];

		// creates game objects at these locations
		for (int x = 0; x < generatedDungeon.map.GetLength (0); x++)
		{
			for (int y = 0; y < generatedDungeon.map.GetLength (1); y++)
			{
				int floorTileId = generatedDungeon.map [x, y, FLOOR];

				// 1 - room, 2 - corridor
				if (floorTileId == DungeonGenerator.TILE_FLOOR || floorTileId == DungeonGenerator.TILE_CORRIDOR)
				{
					GameObject floorTileGameObject = CreateInstance(x, y, isBlackTile(x,y) ? stoneFloor01Prefab : 
						(level.levelNumber != 5 ? stoneFloor02Prefab : stoneFloor03Prefab), true, mapHolder);

					SetFloorTileToMap(x, y, floorTileId, floorTileGameObject);
				}
					
				// Map the items in second layer (1 - teleport, 2 - exit)
				if (generatedDungeon.map[x, y, ITEMS] == DungeonGenerator.TILE_TELEPORT)
				{
					GameObject teleport01GameObject = this.CreateInstance (x, y, teleport01Prefab, false, mapHolder);
					map [x, y, ITEMS] = teleport01GameObject;

				}
				else if (generatedDungeon.map[x, y, ITEMS] == DungeonGenerator.TILE_EXIT)
				{
					CreateExitAndCustomFloorTile (x, y, floorTileId);
				}
			}
		}
	}

	// Create exit and also create a custom floor pre-fab (ie. HARD GREEN floor) to indicate to the player that this is the exit
	// 
	// Clear the standard floor instance as well!
	// 
	// See https://docs.unity3d.com/ScriptReference/Object.Destroy.html 
	// for interesting issues about "Destroy" - a call to death in a game is a little more complex than deletion
	private void CreateExitAndCustomFloorTile(int mapX, int mapY, int floorTileId)
	{
		GameObject exitGameObject = this.CreateInstance (mapX, mapY, exitPrefab, false, mapHolder);
		map [mapX, mapY, ITEMS] = exitGameObject;
		exitGameObject.transform.SetParent (mapHolder);
		this.arrowTarget = exitGameObject;

		// destroy the black and white checkerboard floor that was drawn as well,
		// replace with custom HARD GREEN one
		UnityEngine.Object.Destroy (map [mapX, mapY, FLOOR]);

		// instantiate the HARD GREEN floor tile at this location
		GameObject exitLocationFloorTileGameObject = this.CreateInstance (mapX, mapY, stoneFloor04Prefab, true, mapHolder);

		// setup the floor tile
		SetFloorTileToMap(mapX, mapY, floorTileId, exitLocationFloorTileGameObject);

		//Make a bright flash with the materials, fake shadow.
		StartCoroutine (MaterialUtils.FlashMaterial (exitLocationFloorTileGameObject.GetComponent<Renderer> ().material, 0.05f));
		StartCoroutine (MaterialUtils.FlashMaterial (exitGameObject.GetComponent<Renderer> ().material, 0.05f));
	}

	private void SetFloorTileToMap(int mapX, int mapY, int floorTileId, GameObject tileObject)
	{
		// provide some metadata for the floor tile
		Tile floorTile = tileObject.GetComponent<Tile> ();
		floorTile.floorTileId = floorTileId;
			
		if (floorTileId == DungeonGenerator.TILE_FLOOR)
		{
			floorTile.floorType = Tile.FloorType.ROOM;

		}
		else
		{
			floorTile.floorType = Tile.FloorType.CORRIDOR;
		}
		floorTile.position = new MapCoordinates (mapX, mapY);

		// use the first two, X and Y coordinates, as this is a pathable tile
		map [mapX, mapY, FLOOR] = tileObject;
	}

	// Assigns the black color to every first pair of square on the map.
	private bool isBlackTile(int x, int y)
	{
		return (x % 2 == 1 && y % 2 == 1) || (x % 2 == 0 && y % 2 == 0);
	}

	// This places enemies at random positions.
	public void GenerateEnemyAtRandomPosition(GameObject enemyPrefab, Transform holder, bool useAsArrowTarget)
	{
		while (true)
		{
			int mapX = Random.Range (this.mapLimits.xMapMin, this.mapLimits.xMapMax);
			int mapY = Random.Range (this.mapLimits.yMapMin, this.mapLimits.yMapMax);

			// must be empty, and also must be a room tile, not anywhere else
			// this way the player won't be mistaken
			if (IsEmptyFloorTile (mapX, mapY) && map [mapX, mapY, FLOOR].GetComponent<Tile>().floorType == Tile.FloorType.ROOM )
			{
				// make sure that the item spawns at a minimum four tiles away from the player
				int distanceFromPlayer =
				    MapUtils.Length (new MapCoordinates (mapX, mapY), GameManager.ins.player.currentMapCoordinates);

				if (distanceFromPlayer >= 4)
				{
					GameObject enemyGameObject = this.CreateInstance (mapX, mapY, enemyPrefab, false, holder);

					// set as target for Finding enemy arrows Pointers.
					if (useAsArrowTarget)
					{
						arrowTarget = enemyGameObject;
					}

					Enemy enemy = enemyGameObject.GetComponent<Enemy> ();
					// tell this enemy its coordinates
					enemy.currentMapCoordinates = new MapCoordinates (mapX, mapY);

					// BoardManager keeps track also of movement and enemy position on the map.
					map [mapX, mapY, ENEMIES] = enemyGameObject;
					break;
				}
			}
		}
	}

	// This function instantiates the given GameObject at the specified coordinates.
	// x,y = Are passed position in tile
	// toInstantiate = GameObject to be instantiated.
	// withBoxCollider = Does this GameObject contain a BoxCollider2D?
	// holder = It is the parent GameObject under which the instantiated GameObject will be placed, 
	//          this lets us keep the hierarchy view cleaner.
	private GameObject CreateInstance(int x, int y, GameObject toInstantiate, bool withBoxCollider, Transform holder)
	{
		// the conversion: correctly locate at the right position in the tile.
		float xRealPosition = x * toInstantiate.GetComponent<Renderer>().bounds.size.x;
		float yRealPosition = y * toInstantiate.GetComponent<Renderer>().bounds.size.y;

		// get an instantiated game object at the real location
		GameObject tileGameObject = (GameObject)Instantiate(toInstantiate, new Vector2(xRealPosition, yRealPosition), Quaternion.Euler(new Vector2()));

		// this updates the map limits
		this.mapLimits.UpdateMapLimits (x, y, xRealPosition, yRealPosition);

		// Set the parent of our newly instantiated object GameObject.transform to be the transform of holder.
		tileGameObject.transform.SetParent (holder);

		if (withBoxCollider)
		{
			Vector2 boxColliderSize = tileGameObject.GetComponent<SpriteRenderer>().sprite.bounds.size;
			tileGameObject.GetComponent<BoxCollider2D>().size = boxColliderSize;
			tileGameObject.GetComponent<BoxCollider2D> ().offset = new Vector2(0,0);
		}
		return tileGameObject;
	}

	// Generate and destroy the previous movement hints depedning on the hintManager status
	public void UpdateMovementHint()
	{
		// Destroy first the previous hints
		foreach (GameObject item in previousHints)
		{
			Destroy (item);
		}
		previousHints.Clear ();

		if (GameManager.ins.isHintOn) 
		{
			List<MapCoordinates> allowMovement = GameManager.ins.player.GetAllMovableTilesForPlayer ();
			foreach (MapCoordinates pos in allowMovement)
			{
				GameObject hint = this.CreateInstance (pos.x, pos.y, hintBoxPrefab, false, mapHolder);
				previousHints.Add (hint);
			}
		}
	}


	// Hide targetPointer arrow when turn is over.
	public void HideTargetPointer()
	{
		if (targetPointerGameObject != null) 
		{
			targetPointerGameObject.GetComponent<Renderer> ().enabled = false;
		}
	}

	// Show targetPointer arrow when isTurn is true.
	public void ShowTargetPointer()
	{
		if (targetPointerGameObject != null) 
		{
			targetPointerGameObject.GetComponent<Renderer> ().enabled = true;
		}
	}

	// Create the arrow gameobject or move it from one position to another
	public void CreateOrMoveTargetPointer(MapCoordinates position)
	{
		if (targetPointerGameObject == null) 
		{
			targetPointerGameObject = this.CreateInstance (position.x, position.y, targetPointerPrefab, false, mapHolder);
		}
		RePositionSprite (position, targetPointerGameObject);	
	}

	// Move a sprite based on a new position, the pointer is an example.
	public void RePositionSprite(MapCoordinates position, GameObject sprite)
	{
		float xRealPosition = position.x * sprite.GetComponent<Renderer>().bounds.size.x;
		float yRealPosition = position.y * sprite.GetComponent<Renderer>().bounds.size.y;
		sprite.transform.position = new Vector2(xRealPosition, yRealPosition);
	}

	public void MoveEnemy (Enemy enemy, MapCoordinates oldCoordinates, MapCoordinates newCoordinates)
	{
		map [oldCoordinates.x, oldCoordinates.y, ENEMIES] = null;
		map [newCoordinates.x, newCoordinates.y, ENEMIES] = enemy.gameObject;
	}

	// Player can round the corners when diagonal movement is there.
	// origin, target: map coordinates 0-1-2-3..
	public bool IsMoveablePathToRoundTheCorner(MapCoordinates origin, MapCoordinates target)
	{
		// if two tiles are actually diagonal to one another and make sense on the map
		if (origin.IsDiagonalAdjacent(target))
		{
			// locate true for all 4 directions, manually.
			// if either of 2 orthogonal(cross) path is open (false), then it is ok!
			// (we just can't just round the corner, we can round the corner if one of the 
			// two ORTHOGONAL (cross path) options are open)
			if (target.x == origin.x + 1 && target.y == origin.y + 1)
			{
				if (!GameManager.ins.bm.IsBlocked (origin.x + 1, origin.y) || !GameManager.ins.bm.IsBlocked (origin.x, origin.y + 1))
				{
					return true;
				}
			}

			if (target.x == origin.x + 1 && target.y == origin.y - 1)
			{
				if (!GameManager.ins.bm.IsBlocked (origin.x + 1, origin.y) || !GameManager.ins.bm.IsBlocked (origin.x, origin.y - 1))
				{
					return true;
				}
			}

			if (target.x == origin.x - 1 && target.y == origin.y - 1)
			{
				if (!GameManager.ins.bm.IsBlocked (origin.x, origin.y - 1) || !GameManager.ins.bm.IsBlocked (origin.x - 1, origin.y))
				{
					return true;
				}
			}

			if (target.x == origin.x - 1 && target.y == origin.y + 1)
			{
				if (!GameManager.ins.bm.IsBlocked (origin.x - 1, origin.y) || !GameManager.ins.bm.IsBlocked (origin.x, origin.y + 1))
				{
					return true;
				}
			}
		}
		return false;
	}

	// function that is used by the player and enemy to determine move based on the blockage
	// parameters are map coordinates
	public bool IsTargetRoundTheCorner (MapCoordinates origin, MapCoordinates target)
	{
		if (origin.IsDiagonalAdjacent (target))
		{

			// for this - the player has to be diagonally adjacent, and an obstacle either
			// adjacent orthogonally, so mimics player condition,
			// but here it determines whether the target is round the corner
			if (target.x == origin.x - 1 && GameManager.ins.bm.IsBlocked (origin.x - 1, origin.y))
			{
				return true;
			}

			if (target.x == origin.x + 1 && GameManager.ins.bm.IsBlocked (origin.x + 1, origin.y))
			{
				return true;
			}

			if (target.y == origin.y - 1 && GameManager.ins.bm.IsBlocked (origin.x, origin.y - 1))
			{
				return true;
			}

			if (target.y == origin.y + 1 && GameManager.ins.bm.IsBlocked (origin.x, origin.y + 1))
			{
				return true;
			}
		}
		return false;
	}

	// for when the passable nodes are all instances, and a particular tile is set to null
	public bool IsVoid (int x, int y)
	{
		return IsVoid (new MapCoordinates (x, y));
	}

	// another equivalent method - for void
	public bool IsVoid (MapCoordinates coordinates)
	{
		int x = coordinates.x;
		int y = coordinates.y;
		// neither was is tile, then it is void
		if (coordinates != null && map [x, y, FLOOR] == null)
		{
			return true;
		}
		return false;
	}

	// This function checks whether a position of the board is occupied by something.
	public bool IsEmptyFloorTile(int x, int y)
	{
		return IsEmptyFloorTile (new MapCoordinates (x, y));
	}

	// another equivalent method - for an empty floor tile
	public bool IsEmptyFloorTile(MapCoordinates coordinates)
	{
		return coordinates != null && !IsBlocked (coordinates) && !IsOverEnemy (coordinates) &&  
			// and no item is present
			!IsOverItem (coordinates) &&
			// and player check (player is not an enemy on the field and is a special type)
 			!GameManager.ins.player.IsTargetOverThePlayer (coordinates);
	}

	// for blockages in general
	public bool IsBlocked(int x, int y)
	{
		return IsBlocked (new MapCoordinates(x, y));
	}

	// another equivalent method - this is for blockages in general, under IsEmptyTile
	// so that presumes it is within bounds, hence want to prevent OUT OF BOUNDS errors!!
	public bool IsBlocked(MapCoordinates target)
	{
		if (target != null) // it won't be null BUT leave this here for safety
		{ 
			// if it IS in bounds then check more conditions
			// 1. if it is not on the map (ie. not within bounds of the map), 
			// 2. if it is in the layer that is blocked
			// 		(EG. if one of the obstacle layers includes teleportLayer IF it is a BLOCKING object)
			// 
			if (IsVoid (target) || LayerUtils.IsInLayerMask (map [target.x, target.y, FLOOR], blockingLayerMask))
			{
				return true;
			}
		}

		return false;
	}

	// check if there are any items on this map, at this location
	public bool IsOverItem(int x, int y)
	{
		return IsOverItem (new MapCoordinates (x, y));
	}

	// another equivalent method,  use for teleport, checking if this tile has items in it
	public bool IsOverItem(MapCoordinates coordinates)
	{
		// check if there are any items on this map, at this location
		if (coordinates != null && map [coordinates.x, coordinates.y, ITEMS] != null)
		{
			return true;
		}
		return false;
	}

	// This function checks position of the board is occupied by enemies.
	public bool IsOverEnemy(int x, int y)
	{
		return IsOverEnemy (new MapCoordinates (x, y));
	}

	// another equivalent method
	public bool IsOverEnemy(MapCoordinates coordinates)
	{
		if (coordinates != null && map [coordinates.x, coordinates.y, ENEMIES] != null)
		{
			return true;
		}
		return false;
	}

	// FUNCTION USED FOR FOR RESOLVING INSTANCE COLLISIONS AND CHECKING IF ENEMIES ARE
	// OVER ANOTHER ENEMY, otherwise ignore
	// 
	// Check if this coordinates has instance to an enemy but also
	// verify that it is a different unit on the same coordinates
	// This is use for example when checking IsTargetOverEnemy of the Player, since 
	// enemies are capable of moving throughout the map (so the player could be blocked by them)
	public bool IsOverEnemyButNotSelf(MapCoordinates selfCoordinates, MapCoordinates coordinates)
	{
		// coordinates that is checked is tested if it is against itself, then false,
		// otherwise check if the gameobject is present for that map coordinate, then return true
		// so that tells who else is there (that is not itself)
		if (coordinates != selfCoordinates && map [coordinates.x, coordinates.y, ENEMIES] != null)
		{
			return true;
		}
		return false;
	}


	// Helper function to help identify if this coordinates has any item instance and 
	// checks for a tag in the instance.  If both are false (there is no instance and there
	// is no tag)
	public bool HasItemWithTag(MapCoordinates coordinates, string itemTag)
	{
		if (map [coordinates.x, coordinates.y, ITEMS] != null && map [coordinates.x, coordinates.y, ITEMS].CompareTag (itemTag))
		{
			return true;
		}
		return false;
	}

	// add the exit item to the map 
	public void AddExitToRandomPosition(int maxDistanceFromPlayer)
	{
		while (true)
		{
			// generate a random position but it cannot exceed the dimension of the map
			int mapX = Random.Range (0, this.map.GetLength (0));	// x-dimension
			int mapY = Random.Range (0, this.map.GetLength (1));	// y-dimension

			// make sure that the item spawns within maximum allowable distance of the player,
			// eg nothing should spawn near the sides of the screen that will be unreachable
			int distanceFromPlayer =
			    MapUtils.Length (new MapCoordinates (mapX, mapY), GameManager.ins.player.currentMapCoordinates);

			// check all possible conditions
			// 
			// First the exit must be within the floor tile (cannot be void)
			if (distanceFromPlayer <= maxDistanceFromPlayer && map[mapX, mapY, FLOOR] != null && 
				// must NOT be another item there
			map [mapX, mapY, ITEMS] == null && 
				// Cannot be an another active object
			map[mapX, mapY, ENEMIES] == null && 
				// Cannot be the player - so the player can't accidentally pop up on the exit
			!GameManager.ins.player.currentMapCoordinates.Equals(new MapCoordinates(mapX, mapY)))
			{
				// locate the floor game object to determine what kind of floor it was, room or corridor
				GameObject floorGameObject = map [mapX, mapY, FLOOR];  
				Tile floorTile = floorGameObject.GetComponent<Tile> ();

				// create the exit sprite
				CreateExitAndCustomFloorTile ( 
					mapX, mapY, floorTile.floorTileId);
				break;
			}
		} 
	}
		

	// Returns all enemies on the map in shuffled order
	public List<GameObject> GetEnemies()
	{
		List<GameObject> enemies = new List<GameObject> ();

		for (int x = 0; x < map.GetLength (0); x++)
		{
			for (int y = 0; y < map.GetLength (1); y++)
			{
				// grab all the enemy gameobjects, if any
				if (this.map [x, y, ENEMIES] != null)
				{
					enemies.Add (this.map [x, y, ENEMIES]);
				}
			}
		}

		// shuffle - always necessary
		CollectionUtils.Shuffle(enemies);
		return enemies;
	}

	public GameObject GetEnemyAt(MapCoordinates coordinates)
	{
		return this.map [coordinates.x, coordinates.y, ENEMIES];
	}

	// kill an enemy at coordinates by destroying it
	public void DestroyEnemyAt(MapCoordinates coordinates)
	{
		GameObject enemyToDestroy = this.map [coordinates.x, coordinates.y, ENEMIES];
		if (enemyToDestroy != null)
		{
			Destroy (enemyToDestroy);

			// remove from map
			this.map [coordinates.x, coordinates.y, ENEMIES] = null;
		}
	}
	// end map items handling ------------------


	// Loop through the map GameObject and destroy everything that is found
	public void DestroyMap()
	{
		// clean up the map holder
		if (this.mapHolder != null)
		{
			foreach (Transform child in mapHolder)
			{
				GameObject.Destroy (child.gameObject);
			}
		}
	}
}
