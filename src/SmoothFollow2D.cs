/*
 * Makes the camera follow a target. Update works out the camera's x and y, and LateUpdate writes
 * them, so the camera moves after other objects have moved in that frame. X tracks the target,
 * plus an offset on the side the player faces, and is clamped to minX to maxX. Y tracks the target
 * only above yLimit and otherwise settles at defaultY. Smooth mode eases both with SmoothDamp,
 * while the other mode sets them directly. An "Explosion" message adds a short vertical shake.
 * paused stops both the calculation and the write, while clamped stops only the write.
 */
using UnityEngine;
using DG.Tweening;

	public class SmoothFollow2D : MonoBehaviour
	{

	public Transform target;
	public Transform origTarget;
		private Player player;
		[HideInInspector]
		public Vector3 pausePos;
		[HideInInspector]
		public
		bool paused;

		[HideInInspector]
		public float smoothTime = 0.3f;
		public float maxX = 580.0f;
		public float maxY = 26.0f;
		public float minY = 15.0f;
		public float minX;
		public float yLimit = 18f;
		public float yOffset = -1.1f;
		public float xOffset;
		public float defaultY;
		public
		bool smooth = true;
		public
		bool useOffset = true;
		public bool clampY, clamped, racing;
		Transform thisTransform;
		Vector2 velocity;

		float lastShake = 0;
		float shakeTime = 0;
		float shakeDuration = 1;
		float shakeRate = 0.07f;
		int shakeDir = 1;
		float shakeValue = 0.4f;
		float _y, _x;
		
		bool isShaking = false;

		void Awake () {
			target = GameObject.Find("kade").transform;
			origTarget = target;
			player = target.GetComponent<Player>();
			// Half the native width in world units, scaled by the native-to-target aspect ratio;
			// e.g. native 960x640, target 1024x768 and 20 pixels per meter give 24 * (0.667/0.75),
			// about 21.3.
			float orthoAspectRatio = tk2dCamera.Instance.NativeResolution.y / tk2dCamera.Instance.NativeResolution.x;
			float targetAspectRatio = tk2dCamera.Instance.TargetResolution.y / tk2dCamera.Instance.TargetResolution.x;
			if (minX == 0) {
				minX = (tk2dCamera.Instance.NativeResolution.x / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter / 2) * (orthoAspectRatio / targetAspectRatio);
				}
			} 
		
		void Start () {
			thisTransform = transform;
			Messenger.AddListener<Vector2>("Explosion", Shake);
			// Lets DOTween tweens keep running when Time.timeScale is 0.
			DOTween.defaultTimeScaleIndependent = true;
		}

		public void SetTarget(Transform other) {
			target = other;
			// Tweens the camera toward the new target's position over 0.7 seconds, keeping its z.
			DOTween.To(()=> transform.position, x=> transform.position = x, new Vector3 (other.position.x, other.position.y, transform.position.z), 0.7f);
		}

		void Update () {
			if (paused) {
				return;	
			}
			float targetX = target.position.x;
			// Racing always adds xOffset whatever the facing; when clamped, no offset is used.
			if (racing) {
				targetX = target.position.x + xOffset;
			}
			else if (!clamped) {
				if (useOffset) {
					if (player.facing == "right") {
						targetX += xOffset;
					} else {
						targetX -= xOffset;
					}
				}
			}
			if (smooth) {
				_y = Mathf.Clamp(thisTransform.position.y, minY, maxY);
				_x = Mathf.Clamp (Mathf.SmoothDamp (thisTransform.position.x, targetX, ref velocity.x, smoothTime), minX, maxX);
				// Above yLimit with useOffset on, y eases toward the target; otherwise it eases
				// toward defaultY; both results are kept within minY to maxY.
				if (target.position.y > yLimit && useOffset) {
					_y = Mathf.Clamp(Mathf.SmoothDamp (thisTransform.position.y, target.position.y, ref velocity.y, smoothTime), minY, maxY);
				} else {
					_y = Mathf.Clamp(Mathf.SmoothDamp (thisTransform.position.y, defaultY, ref velocity.y, smoothTime), minY, maxY);
				} 
			} else {
				_x = Mathf.Clamp (targetX, minX, maxX);
				// In direct mode y follows the target unclamped, except above yLimit when neither
				// clampY nor racing is set.
				_y = target.position.y;
				if (!clampY && !racing) {
					if (target.position.y > yLimit) {
						_y = Mathf.Clamp (target.position.y, minY, maxY);	
					}
				}
			}

			// Each time the 0.07 second interval elapses the direction flips and 0.4 is added to
			// or taken from _y; frames in between get no offset.
			if (isShaking) {
				if (Time.time < shakeTime) {
					if (Time.time > lastShake) {
						lastShake = Time.time + shakeRate; 
						shakeDir = -shakeDir;
						_y += shakeDir * shakeValue;
					}
				} else {
					isShaking = false;
				}
			}
		}

		void Shake(Vector2 pos) {
			// A shake already running is not restarted or extended by another explosion.
			if (!isShaking) {
				isShaking = true;
				shakeTime = Time.time + shakeDuration;
				lastShake = Time.time + shakeRate;
			}
		}

		 
		void LateUpdate () {
		if (!clamped) {
			if (!paused) {
				thisTransform.position = new Vector3(_x, _y, thisTransform.position.z);		
				}
			}
		}
	}
