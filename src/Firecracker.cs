/*
 * A thrown firecracker that spends one cracker from the shared count, flies under physics for one
 * second and then explodes. Awake preloads a single blast effect that each explosion reuses.
 * Explode broadcasts the position, plays the sound and the effect, then hides the cracker and
 * turns the blast off 0.5 s later. While flying, the sprite spins against its sideways direction,
 * and a hit on an enemy switches the cracker to the ground-only layer.
 */
using UnityEngine;

public class Firecracker : MonoBehaviour {

	Transform transform;
	Rigidbody2D body;
	bool isShooting;
	bool hitGround;

	public CircleCollider2D trigger;

	Transform spriteTransform;

	GameObject blast;
	tk2dSpriteAnimator blastAnimSprite;

	int groundLayer;
	int groundOnlyLayer;

	void Awake(){
		transform = GetComponent<Transform>();
		body = GetComponent<Rigidbody2D>();

		groundLayer = LayerMask.NameToLayer("Ground");
		groundOnlyLayer = LayerMask.NameToLayer("GroundOnly");
	
		blast = Instantiate(Resources.Load("Blast"), Vector3.zero, Quaternion.identity) as GameObject;
		blastAnimSprite = blast.GetComponent<tk2dSpriteAnimator>();
		blast.SetActive(false);

		spriteTransform = transform.FindChild("sprite");
	}

	void Init(){
		body.isKinematic = false;
		Invoke ("Explode", 1.0f);
	}

	void FixedUpdate(){
		if(isShooting){
			// The spin per physics step is the normalised x velocity times -16 degrees, so a
			// velocity of (3, 4) gives 0.6 and turns the sprite -9.6 degrees each step.
			spriteTransform.Rotate(new Vector3(0, 0, (body.velocity.normalized.x*-16)));
		}
	}

	void TagTimeout(){
		trigger.tag = "Untagged";
	}

	void OnTriggerEnter2D(Collider2D other) {

		if(isShooting){
			if(other.CompareTag("Enemy") || other.CompareTag("Farmer") || other.CompareTag("Dog")){

				// The cracker bounces off the hit at half its sideways and 1.4x its vertical speed.
				body.velocity = new Vector3(body.velocity.x/2, body.velocity.y*1.4f);
				gameObject.layer = groundOnlyLayer;
				Invoke ("TagTimeout", 0.1f);
			}
			
			// When you land for the first time, fix the sprite rotation
			if(other.gameObject.layer == groundLayer && !hitGround){
				hitGround = true;
				float dir = body.velocity.normalized.x;
				
				if (dir != 0) {
				    spriteTransform.rotation = Quaternion.LookRotation (new Vector3 (0, 0, dir));
				}
			}
		}
	}

	public void shoot(Vector3 force){

		// With no crackers left nothing happens; otherwise one is spent before the impulse is
		// applied.
		if(Registry.Instance.crackers > 0){
			hitGround = false;
			Registry.Instance.crackers--;

			body.isKinematic = false;
			body.AddForce(force, ForceMode2D.Impulse);
			
			isShooting = true;
			
			// Init schedules Explode for one second after the throw.
			Init ();
			
			trigger.tag = "Firecracker";
		}
	}

	void Explode(){
		Messenger.Broadcast<Vector2>("Explosion", transform.position);
		
		try { 
			TouchSense.instance.stopPlayingBuiltinEffect();
			TouchSense.instance.playBuiltinEffect (30);
		} catch (System.Exception e) {}
		
		
		Sounds.Instance.PlayAudio(Sounds.Instance.firecracker);

		blast.SetActive(true);
		blast.transform.position = transform.position;
		blastAnimSprite.Play("explode");

		isShooting = false;
		body.velocity = Vector2.zero;

		gameObject.SetActive(false);
		// Parked at (-10, 0) while inactive.
		transform.position = new Vector3(-10.0f, 0);

		Invoke ("Kill", 0.5f);
	}

	void Kill(){
		blast.SetActive(false);
	}
		
}
