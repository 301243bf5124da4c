/*
 * Runs a bike along the x axis once the StartRiding message arrives, holding its horizontal speed
 * with an impulse each physics step and facing the model by direction. A collision tagged LevelEnd
 * reverses the direction, and outside triggers can set the direction or switch the sorting layer
 * between Default and BgElements.
 */
using UnityEngine;

public class KadeBike : MonoBehaviour
{
	Rigidbody2D body;
	float velocityChange;
	bool riding;
	float moveSpeed = 18; 
	float maxVelocityChange = 18;
	int moveDir = -1;
	new Renderer renderer;
	public Transform bikeTransform;

	void Start() 
	{
		body = GetComponent<Rigidbody2D>();
		renderer = GetComponent<Renderer>();
		Messenger.AddListener("StartRiding", StartRiding);
		transform.position = bikeTransform.position;
	}

	void StartRiding()
	{
		riding = true;
	}

	void FixedUpdate() 
	{
		if (riding) 
		{
			moveSpeed = moveDir * maxVelocityChange;
			// The impulse is the gap between the target and the current x velocity, capped at 18
			// either way: moving at 5 toward a target of -18 gives -23, which is clamped to -18.
			velocityChange = moveSpeed - 
				body.velocity.x;
			
			velocityChange = Mathf.Clamp(velocityChange, -
				                   maxVelocityChange, maxVelocityChange);
			
			body.AddForce(new Vector2(velocityChange, 0),
			                              ForceMode2D.Impulse);
		}
	}

	void Update() 
	{
		// The model looks along z = -moveDir, so a direction of -1 faces +z and 1 faces -z, which
		// flips the model when the bike turns.
		transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -moveDir));
	}

	void OnCollisionEnter2D(Collision2D col) 
	{
		if (col.collider.tag == "LevelEnd") 
		{
			Turn();
		}
	}

	void Turn() 
	{
		moveDir = -moveDir;
	}

	public void Turn(int dir)
	{
		moveDir = dir;
		renderer.sortingLayerName = "Default";
	}

	public void SetDefaultLayer()
	{
		renderer.sortingLayerName = "Default";
	}

	public void AboutTurn()
	{
		renderer.sortingLayerName = "BgElements";
	}
}
