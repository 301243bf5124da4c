/*
 * An item the player can take. Touching it opens a yes/no prompt, and Update then polls the shared
 * answer each frame. Any answer hides the prompt, sends the player walking right and makes the
 * farmer start chasing 2 s later unless he already is. A yes also detaches the item from its
 * parent; a no turns off its collider.
 */
using UnityEngine;

public class HouseItem : MonoBehaviour {

	Transform transform;
	BoxCollider collider;

	bool questioning;
	bool taken;

	Player player;
	public Farmer farmer;

	void Awake () {
		transform = GetComponent<Transform>();
		collider = GetComponent<BoxCollider>();

		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
	}

	void Start(){
		Physics.IgnoreCollision(farmer.GetComponent<Collider>(), collider);
	}

	void Update(){
		if(questioning){
			if(TextHolder.Instance.answer == true){

				taken = true;
				transform.parent = null;

			}else if(TextHolder.Instance.answer == false){
				collider.enabled = false;
			}

			if(TextHolder.Instance.answer != null){
				Invoke("FarmerChase", 2.0f);

				player.acting = true;
				player.moveRight = true;

				TextHolder.Instance.Hide();
				TextHolder.Instance.answer = null;
			}
		}
	}

	void Ask(){
		questioning = true;
		TextHolder.Instance.Display("Take radio?", "help", false, true);
	}

	void FarmerChase(){
		if(!farmer.chasing){
			farmer.Run();
		}
	}

	void OnCollisionEnter(Collision hit){

		if(hit.transform.tag == "Player" && !taken){
			taken = true;
			Invoke ("Ask", 0.1f);
		}
	}

}
