/*
 * Moves the menu camera toward a target transform, either smoothed or snapped, clamps x to the
 * range minX to maxX, and adds a short vertical shake when an Explosion message arrives. Update
 * computes the position and LateUpdate applies it.
 */
using UnityEngine;
using UnifyPackage;

public class MainMenuCamera : MonoBehaviour 
{
	Transform transform;
	public Transform target;
	public Transform mainTransform;
	Vector2 velocity;
	float smoothTime = 0.4f;
	public bool clamped;
	public bool clampY;
	public bool smooth = true;
	
	public float minX;
	public float maxX;
	float _y;
	float _x;

	float lastShake;
	float shakeTime;
	float shakeDuration = 1;
	float shakeRate = 0.07f;
	bool isShaking;
	int shakeDir = 1;
	float shakeValue = 0.4f;

	void Awake()
	{
		transform = GetComponent<Transform>();
	}

	// Use this for initialization
	void Start () 
	{
		Messenger.AddListener<Vector2>
			("Explosion", Shake);
		Messenger.AddListener("StartRiding", StartRiding);
	}

	void OnEnable()
	{
		transform.position = new Vector3(mainTransform.position.x, 30, transform.position.z);
	}

	void StartRiding()
	{

	}

	// Update is called once per frame
	void Update () 
	{
		if (!target)
		{
			return;
		}
		
		if(smooth)
		{
			// SmoothDamp keeps a separate velocity for each axis in velocity, so a change of
			// target glides over roughly smoothTime seconds.
			_y = Mathf.SmoothDamp (transform.position.y, target.position.y, ref velocity.y, smoothTime);
			_x = Mathf.SmoothDamp (transform.position.x, target.position.x, ref velocity.x, smoothTime);
		}
		else
		{
			_x = target.position.x;
			_y = target.position.y;
		}
		
		_x = Mathf.Clamp(_x, minX, maxX);
		
		// For one second, the camera is jolted 0.4 up or down, alternating each time. A jolt is
		// added only on a frame where 0.07 seconds have passed since the last one.
		if(isShaking)
		{
			if(Time.time < shakeTime)
			{
				if(Time.time > lastShake)
				{
					lastShake = Time.time + shakeRate;
					shakeDir = -shakeDir;
					_y += shakeDir * shakeValue;
				}
			}
			else
			{
				isShaking = false;
			}
		}
	}

	void Shake(Vector2 pos)
	{
		// Further explosions do not extend a shake that is already running.
		if(!isShaking)
		{
			isShaking = true;
			shakeTime = Time.time + shakeDuration;
			lastShake = Time.time + shakeRate;
		}
	}

	void LateUpdate()
	{
		// No position is applied while either coordinate is exactly zero, while clamped is set, or
		// while there is no target.
		if(_x != 0 && _y != 0)
		{
			if(!clamped && target != null)
			{
				transform.position = new Vector3(_x, _y, transform.position.z);
			}
		}
	}
}
