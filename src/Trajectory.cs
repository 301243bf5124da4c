/*
 * While the shoot joystick is pressed and isShooting is set, places five dots along an aim path
 * that starts at the parent's position, steps in the joystick direction and bends slightly
 * downward at each step. The dots are instantiated once from the dot prefab in Start. They are red
 * when firecracker is set and white otherwise. When the joystick is released, their renderers are
 * switched off.
 */
using UnityEngine;

// allows you to visualise the projectile path.
public class Trajectory : MonoBehaviour
{
	public bool slingshot;
	[HideInInspector] public bool isShooting;
	[HideInInspector] public bool firecracker;
	public Transform dot;
	int dotCount = 5;
	float forceMultiplier = 50;
	Transform[] dots;
	Renderer[] dotRenderers;
	tk2dSprite[] dotSprites;
	Vector3[] pos;
	bool visible;
	tk2dJoystick shootPad;
	
	void Awake ()
	{
		shootPad = GameObject.Find ("shootJoystick").GetComponent<tk2dJoystick> ();
		pos = new Vector3[dotCount];
		dots = new Transform[dotCount];
		dotRenderers = new Renderer[dotCount];
		dotSprites = new tk2dSprite[dotCount];
	}

	void Start ()
	{
		for (int i = 0; i < dotCount; i++) {
			// Each dot is created inactive at (0, 0.5) and activated the first time the path is
			// drawn.
			Transform dottemp = Instantiate (dot, new Vector3 (0, 0.5f), Quaternion.identity) as Transform;
			dottemp.gameObject.SetActive (false);
			dots [i] = dottemp;
			dotRenderers [i] = dottemp.GetComponent<Renderer> ();
			dotSprites [i] = dottemp.GetComponent<tk2dSprite> ();
		}
	}
	
	Vector3 segVelocity;
	float segAdjust = -0.016f; // Magic number
	public float velAdjust = 3.4f;

	void FixedUpdate ()
	{
		if(shootPad.pressed && isShooting) {
			if(!visible) {
				visible = true;
				
				for(int i = 0; i < dotCount; ++i) {
					dotRenderers[i].enabled = true;
					
					if(firecracker) dotSprites[i].color = Color.red;

					else dotSprites[i].color = Color.white;
				}
			}

			pos[0] = transform.parent.position;

			segVelocity = shootPad.position;
			for (int i = 0; i < dotCount; i++) {
				if(!dots[i].gameObject.activeSelf)
					dots[i].gameObject.SetActive (true);

				float stepScale;
				// Dividing by the speed makes each step about velAdjust long. Example: joystick
				// (1, 0) gives stepScale 3.4, the velocity bends to (1, -0.054), and the step is
				// about (3.4, -0.185).
				if(segVelocity.sqrMagnitude != 0)
					stepScale = velAdjust / segVelocity.magnitude;
				else
					stepScale = 0;
				
				segVelocity += (new Vector3 (0, segAdjust) * stepScale);
				// Dot 0 stays at the parent's position; each later dot is placed from the one
				// before it.
				if(i > 0) {
					pos[i] = pos [i-1] + segVelocity * stepScale;
				}
				// Positions are rounded to 0.1, clamped to the range -3 to 1500, and drawn at z =
				// 0.05.
				dots[i].transform.position = new Vector3(Mathf.Clamp (Mathf.Round (pos [i].x * 10f) / 10f, -3f, 1500f), Mathf.Clamp (Mathf.Round (pos [i].y * 10f) / 10f, -3f, 1500f), 0.05f);
			}
		} else {
			// Hide turns off only the renderers; the dot objects stay active.
			if(visible)
				Hide ();
		}
	}

	void Hide ()
	{
		if(visible) {
			
			visible = false;
			for(int i = 0; i < dotCount; ++i)
				dotRenderers[i].enabled = false;
		}
	}
}
