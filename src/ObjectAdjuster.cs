/*
 * Moves a placed scenery sprite onto solid ground once the GameStart message arrives. Init builds
 * two vertical probes just outside the sprite's edges and calls CheckTiles, which calls Init again
 * after each step, so the pair loops until each edge has hit the Ground layer or used its tries.
 * CheckGaps then probes under the sprite and CheckHouse looks for an overlapping level or
 * structure piece. Failures hide the object; edge and overlap failures also tint it red, yellow or
 * green.
 */
using UnityEngine;

public class ObjectAdjuster : MonoBehaviour {

	public bool house, tree, dishrack, fence;
	private tk2dSprite sprite;
	private tk2dClippedSprite treeSprite;
	private bool adjust;
	private tk2dTileMap map;
	private int groundLayerMask;
	private int slopeLayerMask;
	private int structureLayerMask;
	private int tryCount = 5;
	private int leftTries = 0;
	private int rightTries = 0;
	private int combinedLayerMask;
	private int levelLayerMask;
	private float spriteExtentsX, spriteExtentsY;
	private float scanWidth;

	private float xPos;
	private Vector3 leftStart;
	private Vector3 leftEnd;
	private Vector3 rightStart;
	private Vector3 rightEnd;
	private bool leftSuccess;
	private bool rightSuccess;
	private bool leftCheck;
	private bool rightCheck;
	private Color spriteColor = Color.white;
	private bool aboveHole;
	private bool leftFail, rightFail;

	private void Start () {
		groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
		slopeLayerMask = 1 << LayerMask.NameToLayer("Slope");
		levelLayerMask = 1 << LayerMask.NameToLayer("Level");
		structureLayerMask = 1 << LayerMask.NameToLayer("Structure");
		map = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();

		try {
			sprite = GetComponent<tk2dSprite>();
		} catch {}
		if(!sprite) {
			try {
				sprite = GetComponentInChildren<tk2dSprite>();
			} catch {}
		}
		if(sprite) {
			adjust = true;
			spriteExtentsX = sprite.GetBounds().extents.x;
			spriteExtentsY = sprite.GetBounds().extents.y;
			// Dish rack
			if(dishrack) {
				// A dish rack probes a wider span: half-width 1.0 becomes 1.7.
				spriteExtentsX = spriteExtentsX * 1.7f;
			}
		}
		Messenger.AddListener("GameStart", Init);
		// Probes start out hitting ground only; CheckHouse later replaces this mask with the level
		// and structure layers.
		combinedLayerMask = groundLayerMask;
	}

	private void Init () {
		if(adjust) {
			xPos = transform.position.x;
			// Probes sit 0.6 outside each sprite edge and run from 1 above to 1 below the pivot:
			// at x 10 with half-width 1 they fall at 8.4 and 11.6, and scanWidth is 3.2.
			float start = xPos - spriteExtentsX - 0.6f;
			float end = xPos + spriteExtentsX + 0.6f;
			scanWidth = end - start;
			// Create start vectors
			leftStart = new Vector3(start, transform.position.y + 1.0f);
			leftEnd = new Vector3(start, transform.position.y - 1.0f);
			rightStart = new Vector3(end, transform.position.y + 1.0f);
			rightEnd = new Vector3(end, transform.position.y - 1.0f);
		}
		// Run tile checker
		CheckTiles();
	}

	/// <summary>
	/// Each call does one probe: a missed edge moves the object 2.4 toward the other side and
	/// re-enters Init to rebuild the probes; a hit marks the edge settled and sets its tries to the
	/// cap so the next pass moves on. With tryCount 5 an edge gets five probes before it fails.
	/// </summary>
	private void CheckTiles () {
		float offset = 2.4f;
		//Check left edge
		if(leftTries < tryCount) {
			leftTries++;
			if(!Physics2D.Linecast(leftStart, leftEnd, combinedLayerMask)) {
				transform.position = new Vector3(transform.position.x + offset, transform.position.y, transform.position.z);
				Init();
				return;
			} else {
				leftSuccess = true;
				leftTries = tryCount;
				Init();
				return;
			}
		}
		if(!leftSuccess) {
			leftFail = true;
			Kill();
		}

		//Check right edge
		if(rightTries < tryCount) {
			rightTries++;
			if(!Physics2D.Linecast(rightStart, rightEnd, combinedLayerMask)) {
				transform.position = new Vector3(transform.position.x - offset, transform.position.y, transform.position.z);
				Init();
				return;
			} else {
				rightSuccess = true;
				adjust = false;
				rightTries = tryCount;
				Init();
				return;
			}
		}
		if(!rightSuccess) {
			rightFail = true;
			Kill();
		}

		CheckGaps();
		CheckHouse();
	}

	private void OnTriggerEnter2D (Collider2D other) {
		if(other.CompareTag ("House")) {
			
		}
	}

	private void Update () {
	}

	private void CheckGaps () {
		if(leftSuccess && rightSuccess) {
			// xPos becomes the left end of the span; six probes sit at sevenths of scanWidth, so a
			// width of 3.2 gives steps of about 0.46.
			xPos = transform.position.x - (scanWidth/2.0f);
			for(int i = 1; i < 7; i++) {
				Vector2 start = new Vector3(xPos + i*(scanWidth/7), transform.position.y + 1.0f);
				Vector2 end = new Vector3(xPos + i*(scanWidth/7), transform.position.y - 1.0f);
				if(house) {
					Debug.DrawLine(start, end, Color.blue);
				}
				if(!Physics2D.Linecast(start, end, combinedLayerMask)) {
					gameObject.SetActive(false);
				}
			}
		}
	}

	private void CheckHouse () {
		if(house || dishrack) {
			Vector2 point1 = new Vector2(transform.position.x - spriteExtentsX, transform.position.y + (2.0f*spriteExtentsY));
			Vector2 point2 = new Vector2(transform.position.x + spriteExtentsX, transform.position.y);
			combinedLayerMask = levelLayerMask | structureLayerMask;
			Collider2D other = Physics2D.OverlapArea(point1, point2, combinedLayerMask);
			// Of two overlapping pieces only the one further right is removed, tinted green; a
			// collider with this object's own name is ignored.
			if(other != null && other.name != transform.name) {
				if(transform.position.x > other.transform.position.x) {
					sprite.color = Color.green;
					Kill();
				}
			}
		}
	}

	private void Kill () {
		if(sprite) {
			if(leftFail) {
				sprite.color = Color.red;
			} else if(rightFail) {
				sprite.color = Color.yellow;
			}
		}
		gameObject.SetActive(false);
	}

}
