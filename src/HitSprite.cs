/*
 * Each enable shows the sprite full size, halves it after 0.1 seconds, then hides it 0.1 seconds
 * later.
 */
using UnityEngine;


public class HitSprite : MonoBehaviour {


		tk2dSprite sprite;
		// Use this for initialization
		void Awake () {
				sprite = GetComponent<tk2dSprite>();
		}

		void OnEnable()
		{
				// Resets colour so a reused object restarts white.
				sprite.color = Color.white;
				sprite.scale = new Vector3(1,1,1);
				Invoke("ReduceSize" , 0.1f); 
		}

		void ReduceSize () 
		{
				sprite.scale = new Vector3(0.5f, 0.5f , 1);
				Invoke("Hide" , 0.1f);
		}

		void Hide()
		{
			gameObject.SetActive(false);
		}

		
}
