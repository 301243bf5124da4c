/*
 * Generates the level's tile map four columns at a time, starting 0.3 s after Start. SetArray
 * fills a 4 by 15 chunk with ground, slope or hole tiles and spawns scenery above the ground row,
 * then SetMap writes the chunk and calls SetArray again, so the two recurse until xIndex reaches
 * the map width. The map is then built and BuiltMap broadcast. groundLevel, the hole counters and
 * the slope flags carry over between chunks.
 */
using UnityEngine;

public class TileManager : MonoBehaviour {

	private tk2dTileMap map;
	private int[,] tileArray = new int[4,15];
	private Vector2 index;
	private int groundLevel = 8;
	private int maxWidth;
	public int minWidth = 30;
	private int stopPoint;
	private int setTile;
	private int holeSize;
	private int holeIndex;
	private int holePointer;
	private bool makeHole;
	private bool makeSlope;
	private bool invertSlope;
	public GameObject fence;
	public GameObject[] objectCache;
	private int lastObject;
	private int nextObject;
	public GameObject[] houseCache;
	private int lastHouse;
	private int nextHouse;
	public GameObject[] bushCache;
	public int minSpawn = 2;
	public int maxSpawn = 6;
	private GameObject _fence, _objects, _bushes, _houses;
	private int lastSpawn;
	private int nextSpawn;
	private int last;
	private float lastFence;
	private float nextFence;
	public float houseRatio = 0.3f;
	public float spawnChance = 0.2f;
	public float objectSpawnChance = 0.4f;
	private float xIndex;

	private void Awake () {
		last = 1;	// House = 1; Bush = -1
		map = GetComponent<tk2dTileMap>();
		index = Vector2.zero;
		maxWidth = map.width;
		houseRatio = houseRatio + Random.Range(-0.2f, 0.2f);
		// Features are rolled only between minWidth and this point; past it a raised ground can
		// only slope back down.
		stopPoint = map.width - 30;
		invertSlope = false;
		lastObject = lastHouse = -1;
	}

	private void Start () {
		for(int i = 0; i < tileArray.GetLength(0); i++) {
			for(int j = 0; j < tileArray.GetLength(1); j++) {
				tileArray[i,j] = -1;
			}
		}
		groundLevel = groundLevel - 1;
		_fence = new GameObject("_fence");
		_fence.transform.position = Vector3.zero;
		_objects = new GameObject("_objects");
		_objects.transform.position = Vector3.zero;
		_bushes = new GameObject("_bushes");
		_bushes.transform.position = Vector3.zero;
		_houses = new GameObject("_houses");
		_houses.transform.position = Vector3.zero;
		Invoke("SetArray", 0.3f);
	}

	private void SetFeature () {
		float temp = Random.value;
		// One roll picks at most one feature: above 0.95 starts a slope unless a hole is open, and
		// 0.5 to 0.55 starts a hole while at least 10 columns remain before stopPoint.
		if(!makeHole && temp > 0.95f) {
			SetSlope();
		} else if(temp > 0.5f && temp < 0.55f && xIndex < (stopPoint - 10)){
			SetHole();
		}
	}

	private void SetArray () {
		makeSlope = false;
		if(xIndex > minWidth && xIndex < stopPoint) {
			SetFeature();
		}
		// invertSlope is true while the ground is raised, so past stopPoint the next chunk slopes
		// back down.
		if(xIndex >= stopPoint && invertSlope) {
			SetSlope();
		}
		// A rising slope raises groundLevel before its chunk is filled, while a falling one lowers
		// it only after, so both slope chunks draw on the higher rows.
		if(makeSlope && invertSlope) {
			groundLevel++;
		}

		for(int i = 0; i < tileArray.GetLength(0); i++) {
			for(int j = 0; j < tileArray.GetLength(1); j++) {
				setTile = 0;
				// Rows above groundLevel get -1, the ground row 0 and rows below 3; only the
				// ground row and the one under it take slope or hole tiles.
				if(j > groundLevel) {
					setTile = -1;
				}
				// Scenery goes on the first row above ground, one column to the right, and is
				// skipped in hole and slope chunks.
				if(xIndex > minWidth && xIndex < stopPoint && j == groundLevel + 1) {
					Vector2 objectPos = map.GetTilePosition((int)xIndex + i + 1, j);
					if(!makeHole && !makeSlope) {
						SpawnObject(objectPos, (int)xIndex + i);
						MakeFence(objectPos);
					}
				}
				if(j == groundLevel) {
					setTile = 0;
					if(makeSlope) {
						setTile = CheckSlope(i, 0);
					}
					if(makeHole) {
						// j ascends, so in each column CheckHole(1) runs before CheckHole(0) and
						// holeIndex advances twice per column.
						setTile = CheckHole(0);
					}
				}
				if(j < groundLevel) {
					setTile = 3;
					if(j == groundLevel - 1) {
						if(makeSlope) {
							setTile = CheckSlope(i, 1);
						}
						if(makeHole) {
							setTile = CheckHole(1);
						}
					}
				}
				tileArray[i,j] = setTile;
			}
		}
		if(makeSlope && !invertSlope) {
			groundLevel = groundLevel - 1;
		}
		SetMap();
	}

	private void SetMap () {
		if(xIndex >= maxWidth) {
			map.Build();
			Invoke("BuiltMap", 0.7f);
		} else {
			for(int i = 0; i < tileArray.GetLength(0); i++) {
				for(int j = 0; j < tileArray.GetLength(1); j++) {
					int cont = tileArray[i,j];
					int layer = 0;
					index = new Vector2(xIndex, j);
					if(makeSlope) {
						layer = 1;
					}
					map.SetTile((int)xIndex, (int)index.y, 0, -1);
					map.SetTile((int)xIndex, (int)index.y, layer, cont);
					if(invertSlope) {
						map.SetTileFlags((int)xIndex, (int)index.y, layer, tk2dTileFlags.FlipX);
					}
				}
				xIndex++;
			}
			SetArray();
		}
	}

	private void SetSlope () {
		makeSlope = true;
		invertSlope = !invertSlope;
	}

	/// <summary>
	/// Returns the slope tile for column _x on the ground row (_y 0) or the row below (_y 1);
	/// inverting swaps columns 0 with 3 and 1 with 2, e.g. ground row column 0 gives 24, or 23 when
	/// inverted. Other inputs give 0.
	/// </summary>
	private int CheckSlope (int _x, int _y) {
		int returnCont = 0;
		if(_y == 0) {
			switch (_x) {
				case 0:
				returnCont = 24;
				if(invertSlope) {
					returnCont = 23;
				}
				break;
				case 1:
				returnCont = 29;
				if(invertSlope) {
					returnCont = 22;
				}
				break;
				case 2:
				returnCont = 22;
				if(invertSlope) {
					returnCont = 29;
				}
				break;
				case 3:
				returnCont = 23;
				if(invertSlope) {
					returnCont = 24;
				}
				break;
				default:
				break;
			}
		} else if(_y == 1) {
			switch (_x) {
				case 0:
				returnCont = 10;
				if(invertSlope) {
					returnCont = 2;
				}
				break;
				case 1:
				returnCont = 1;
				if(invertSlope) {
					returnCont = 28;
				}
				break;
				case 2:
				returnCont = 28;
				if(invertSlope) {
					returnCont = 1;
				}
				break;
				case 3:
				returnCont = 2;
				if(invertSlope) {
					returnCont = 10;
				}
				break;
				default:
				break;
			}
		}
		return returnCont;
	}

	private void SetHole () {
		makeHole = true;
		// The int Random.Range excludes its max, so holes are 3 or 4 columns.
		holeSize = Random.Range(3, 5);
	}

	/// <summary>
	/// With holeSize 3: the first column gets 3 below and 5 (6 inverted) on the ground row; the
	/// next three get 0 below and -1 above as holePointer climbs to 3; the fifth, where it reaches
	/// 4, gets 3 below and 6 (5 inverted), ends the hole and resets the counters.
	/// </summary>
	private int CheckHole (int _y) {
		int returnCont = -1;
		if(_y == 0) {
			switch(holeIndex) {
				case 1:
				returnCont = 5;
				if(invertSlope) {
					returnCont = 6;
				}
				break;
				default:
				break;
			}
			if(holePointer >= holeSize + 1) {
				returnCont = 6;
				if(invertSlope) {
					returnCont = 5;
				}
				makeHole = false;
			}
		} else {
			returnCont = 0;
			switch(holeIndex) {
				case 0:
				returnCont = 3;
				break;
				default:
				holePointer++;
				break;
			}
			if(holePointer >= holeSize + 1) {
				returnCont = 3;
			}
		}
		holeIndex++;
		if(!makeHole) {
			holeIndex = 0;
			holePointer = 0;
		}
		return returnCont;
	}

	private void SpawnObject (Vector2 pos, int column) {
		if(column >= lastSpawn + nextSpawn) {
			lastSpawn = column;
			nextSpawn = Random.Range(minSpawn,maxSpawn);
			// last starts at 1 and flips before it is read, so spawns alternate starting with a
			// bush; every 2 to 5 columns one spawns. On the house side a value above houseRatio
			// picks an object: houseRatio 0.3 gives 70% objects, 30% houses.
			last = -last;
			if(last > 0) {
				if(Random.value > houseRatio) {
					MakeObject(pos);
				} else {
					MakeHouse(pos);
				}
			} else {
				MakeBush(pos);
			}
		}
	}

	private void MakeFence (Vector2 pos) {
		// Fence slots are spaced every 4.4 world units, and each slot gets a fence with 80%
		// chance.
		if(pos.x >= nextFence) {
			if(Random.value > 0.2f) {
				GameObject newFence = Instantiate(fence, pos, Quaternion.identity) as GameObject;
				newFence.transform.parent = _fence.transform;
			}
			lastFence = pos.x;
			nextFence = lastFence+4.4f;
		}
	}

	private void MakeObject (Vector2 pos) {
		if(Random.value > objectSpawnChance) {
			bool getIndex = false;
			// Re-rolls until the pick differs from the previous one, unless the cache holds fewer
			// than two entries.
			while(!getIndex) {
				nextObject = Random.Range(0, objectCache.Length);
				if(nextObject != lastObject || objectCache.Length < 2) {
					getIndex = true;
				}
			}

			GameObject newObject = Instantiate(objectCache[nextObject], pos, Quaternion.identity) as GameObject;
			newObject.transform.parent = _objects.transform;
			lastObject = nextObject;
		}
	}

	private void MakeHouse (Vector2 pos) {
		if(Random.value > spawnChance) {
			bool getIndex = false;
			while(!getIndex) {
				nextHouse = Random.Range(0, houseCache.Length);
				if(nextHouse != lastHouse || houseCache.Length < 2) {
					getIndex = true;
				}
			}

			GameObject newHouse = Instantiate(houseCache[nextHouse], pos, Quaternion.identity) as GameObject;
			newHouse.transform.parent = _houses.transform;
			lastHouse = nextHouse;
		}
	}

	private void MakeBush (Vector2 pos) {
		if(Random.value > spawnChance) {
			GameObject newBush = Instantiate(bushCache[Random.Range(0, bushCache.Length)], pos, Quaternion.identity) as GameObject;
			newBush.transform.parent = _bushes.transform;
		}
	}

	private void BuiltMap () {
		Messenger.Broadcast("BuiltMap");
	}

}
