using DG.Tweening;
using UnityEngine;

public class Bird : MonoBehaviour {
	private Transform transform;
	private BoxCollider2D collider;
	private Rigidbody2D rigidbody;

	public tk2dSprite marker;
	public Transform sprite;

	public int maxX;
	public int minX;

	tk2dSpriteAnimator animSprite;
	Transform player;
	Transform camTransform;

	bool flying;
	bool dead;
	bool rotate;

	private bool gameOver;

	string facing;

	int dir; // -1 == right, 1 == left
	
	void Awake(){
		camTransform = GameObject.Find ("tk2dCamera").transform;

		transform = GetComponent<Transform>();
		collider = GetComponent<BoxCollider2D>();
		rigidbody = GetComponent<Rigidbody2D>();
		animSprite = sprite.GetComponent<tk2dSpriteAnimator>();

		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	// Use this for initialization
	void Start () {
		
		// First appearance comes 7 to 14 seconds after start.
		Invoke("Appear", Random.Range(7, 15) );
		
		Messenger.AddListener<string>("GameOver", GameOver);
		Messenger.AddListener("LevelEnd", LevelEnd);
	}
	
	void Appear(){
		// At night or after the game ends nothing is shown and no new Appear is scheduled here.
		if(!Sunset.Instance.night && !gameOver){
			gameObject.SetActive(true);
			marker.gameObject.SetActive(false);
			collider.isTrigger = true;
			
			flying = true;
			dead = false;

			// Values 6 to 9 out of 1 to 9 face left, so about 4 birds in 9.
			if(Random.Range(1,10) > 5){
				facing = "left";
			}else{
				facing = "right";
			}	

			if(facing == "left"){
				dir = 1;
				// Starts one twentieth of the target width beyond the camera, 14 units up. For
				// example, a width of 1280 gives 64 units.
				transform.position = new Vector3(camTransform.position.x + tk2dCamera.Instance.TargetResolution.x / 20f, camTransform.position.y + 14, 0);
				rigidbody.velocity = new Vector3(-12, 0, 0);
			}else if(facing == "right"){
				dir = -1;
				transform.position = new Vector3(camTransform.position.x - tk2dCamera.Instance.TargetResolution.x / 20f, camTransform.position.y + 14, 0);
				rigidbody.velocity = new Vector3(12, 0, 0);
			}

			animSprite.Play("fly");
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(flying){
			// Turns only while heading out, so a frame without a physics step cannot turn it back out.
			if(transform.position.x < minX && rigidbody.velocity.x < 0 || transform.position.x > maxX && rigidbody.velocity.x > 0){
				Turn();
			}
		
			if(dir != 0){
				// Looking along negative or positive z mirrors the bird to match dir.
				transform.rotation = Quaternion.LookRotation(new Vector3(0,0, dir));
			}	

			if(dead && rotate){
				// Spins only while falling after a hit, until the first collision clears rotate.
				sprite.Rotate(new Vector3(0,0, .4f*-dir) );
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D hit){	
		if(dead){
			return;
		}

		if(!dead && hit.CompareTag("Bullet")){
			dead = true;
			Hit(player.position.x);
		}
	}

	void OnCollisionEnter2D(Collision2D hit){
		if(rotate){
			rotate = false;
		}

		if(hit.transform.CompareTag("Player")){
			Kill();
		}
	}

	void Hit(float posX){
		animSprite.Play("stand");

		// Knocks the bird away from the player, to the right when the player is on its left.
		int _inverse = posX > transform.position.x ? -1 : 1;
		
		// A solid collider lets the falling bird land and touch the player.
		collider.isTrigger = false;

		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(new Vector3(_inverse * 9, 12, 0), ForceMode2D.Impulse);
		rigidbody.gravityScale = 1;
		
		rotate = true;

		Invoke("ShowMarker", 2);
	}

	void ShowMarker(){
		marker.gameObject.SetActive(true);	
	}

	void Kill(){
		gameObject.SetActive(false);

		// Resets gravity and rotation so the next Appear starts upright and level.
		transform.position = Vector3.zero;
		rigidbody.gravityScale = 0;
		collider.isTrigger = false;
		transform.rotation = Quaternion.identity;
		sprite.rotation = Quaternion.identity;

		// The marker of a bird sent away before it showed is not shown on the next one.
		CancelInvoke("ShowMarker");
		// The int overload excludes its maximum: the next bird comes 1 or 2 seconds later.
		Invoke("Appear", Random.Range(1,3) );		
	}

	void LevelEnd(){
		gameOver = true;
		gameObject.SetActive(false);
	}

	void GameOver(string condition){
		gameOver = true;
		gameObject.SetActive(false);
	}

	void Turn(){
		dir = -dir;
		rigidbody.velocity = new Vector3(-rigidbody.velocity.x, 0, 0);
	}
}
