using UnityEngine;

/// <summary>
/// Shows the average frame rate over each interval, colored by speed.
/// </summary>
public class FPSCounter : MonoBehaviour {
    private tk2dTextMesh sprite;

    public float updateInterval = 0.5f;
    private float accum;

    private int frames;
    private float timeleft;

    // Use this for initialization
    private void Start() {
        sprite = GetComponent<tk2dTextMesh>();
        timeleft = updateInterval;
    }

    // Update is called once per frame
    private void Update() {
        // A paused frame takes no time, so it is left out of the average.
        if (Time.deltaTime <= 0) {
            return;
        }
        timeleft -= Time.deltaTime;
        // Dividing timeScale by deltaTime gives per-frame FPS; with timeScale 0.5 and a 0.02 s
        // frame that is 25.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0) {
            // display two fractional digits (f2 format)
            var fps = accum/frames;
            sprite.text = string.Format("{0:F2} FPS", fps);

            // Below 10 is red, 10 up to 30 yellow, 30 and up green.
            if (fps < 10) {
                sprite.color = Color.red;
            } else
                if (fps < 30) {
                    sprite.color = Color.yellow;
                } else {
                    sprite.color = Color.green;
                }

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
