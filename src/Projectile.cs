/*
 * Drives a projectile that stays inactive until thrown. While it flies, each physics step pushes
 * its horizontal speed toward throwSpeed and adds a steady downward force. Once it leaves the
 * camera view it is switched off and reset. A throw sets throwSpeed and gravity, either from a
 * named direction and facing or from two force values, and then calls Init, which activates the
 * object and sets isThrowing. FixedUpdate and Update act only while isThrowing holds, and kill
 * undoes Init by clearing the flag, zeroing position and velocity and deactivating the object.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof (Rigidbody))]
public class Projectile : MonoBehaviour {
    Vector3 targetVelocity = Vector3.zero;
    Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Caps the horizontal velocity change per physics step, so from rest a throwSpeed of 18 is
    /// reached over two steps (10, then 8).
    /// </summary>
    int maxVelocityChange = 10;
    bool isThrowing = false;
    float throwSpeed = 6f;
    float gravity = 16;
    float activeX = 0.5f;
    float activeY;

    void Awake() {
        GetComponent<Rigidbody>().freezeRotation = true;
        gameObject.SetActive(false);
    }

    void FixedUpdate() {
        if (isThrowing) {   //A velocity is applied on the throw  
            velocity = GetComponent<Rigidbody>().velocity;
            // Example: current x velocity 2 with throwSpeed 18 gives a change of 16, which the
            // clamp below cuts to 10.
            Vector3 velChange = new Vector3(throwSpeed, 0,0) - velocity;

            velChange.x = Mathf.Clamp(velChange.x, -maxVelocityChange, maxVelocityChange);
            // Zeroing y leaves vertical motion to the gravity force alone.
            velChange.y = 0;

            GetComponent<Rigidbody>().AddForce(velChange, ForceMode.VelocityChange);
            // Default ForceMode.Force, so unlike the velocity change above this is scaled by mass
            // and the physics timestep.
            GetComponent<Rigidbody>().AddForce(new Vector3(0, -gravity, 0));
        }
    }

    void Update() {
        Vector3 camPoint = Camera.main.WorldToViewportPoint (transform.position);
        // Viewport coordinates run 0 to 1 across the screen, so an activeX of 0.5 lets the
        // projectile travel half a screen width past either side edge before kill.
        if (isThrowing && (camPoint.x > 1 + activeX || camPoint.x < 0 - activeX || camPoint.y > 1 + activeY || camPoint.y < 0 - activeY)) {
            kill ();
        }
    }

    public void Throw(float xForce, float yForce) {
        Init();
        gravity = 15;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        // The larger force is multiplied by the ratio of the two, e.g. x 4 and y 2 give x 8, so
        // throwSpeed becomes 8 * 15 = 120.
        if (xForce > yForce) {
            xForce *= xForce/yForce;
        } else {
            yForce *= yForce/xForce;
        }
        throwSpeed = xForce * 15;
    }

    public void Throw(string _throwDir, string _facing) {
        // An unrecognised direction keeps whatever throwSpeed and gravity were set last.
        switch (_throwDir) {
            case "diagonal":
                throwSpeed = 6;
                gravity = 20;
                break;

            case "horizontal":
                throwSpeed = 18;
                gravity = 0.5f;
                break;

            case "vertical":
                throwSpeed = 0;
                gravity = 18;
                break;
        }

        // Negating after the switch makes "left" mirror every case; "vertical" stays 0.
        if(_facing == "left"){throwSpeed = -throwSpeed ;}

        Init();
    }

    void kill() {
        isThrowing = false;
        transform.position = Vector3.zero;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        gameObject.SetActive(false);
    }

    public void Init() {
        gameObject.SetActive(true);
        isThrowing = true;
    }

    /// <summary>
    /// Fires when no camera renders the object, so this can end a throw before the viewport margin
    /// in Update is crossed.
    /// </summary>
    private void OnBecameInvisible() {
        if (isThrowing) {
            kill ();
        }
    }
}
