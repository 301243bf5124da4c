/*
 * Times named sections of code and reports, after every five seconds of frames, how much of that
 * sample each section used. Begin finds or creates a recording for the id, starts its stopwatch
 * and pushes it on a shared stack. End pops the top recording and adds its elapsed time to its
 * total, so calls must nest like brackets. The first Begin creates a hidden GameObject whose
 * coroutine counts frames and writes a table of per-section figures into a shared buffer. OnGUI
 * draws that buffer and Debug.Log prints it, and then every recording is zeroed for the next
 * sample.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Debug = UnityEngine.Debug;

/// <summary>
/// Utility class that allows you to time or profile portions of your code.
/// It measures both elapsed milliseconds and number of calls made.
/// By default it prints the condensed timings in 5 second intervals, which
/// is mainly done to mute the Debug.Log overhead present in the stopwatches.
/// </summary>
public class CodeProfiler : MonoBehaviour
{
    /// <summary>
    /// Utility class that contains a single stopwatch recording.
    /// </summary>
    private sealed class ProfilerRecording : Stopwatch
    {
        public string name;
        /// <summary>
        /// Sum of the timed runs since the last Reset, in whole milliseconds.
        /// </summary>
        public int totalMilliseconds;
        public int iterations;

        public ProfilerRecording(string id)
        {
            this.name = id;
        }

        public void Start()
        {
            // Counts one call each time timing starts, so iterations equals the Begin calls for
            // this id in the current sample.
            iterations++;
            base.Start();
        }

        public void Stop()
        {
            // Each run adds at least 1 ms, so a 0.4 ms run truncates to 0 and is counted as 1. The
            // stopwatch is then reset so the next Start times a fresh run instead of adding onto
            // this one.
            totalMilliseconds += Mathf.Max(1, (int)base.ElapsedMilliseconds);
            base.Reset();
        }

        public void Reset()
        {
            // Clears the totals at the end of each sample, and the recording stays in the
            // dictionary.
            totalMilliseconds = 0;
            iterations = 0;
            base.Reset();
        }
    }

    #region Static Members
    private const int COL_WIDTH = 10;
    private const int MS_PER_SAMPLE = 5000;
    /// <summary>
    /// The doubled braces survive as literal braces, so with COL_WIDTH 10 this yields
    /// {0,-10}{1,-10}... as five left-aligned 10-character columns.
    /// </summary>
    private static readonly string headerFormat = string.Format("{{0,-{0}}}{{1,-{0}}}{{2,-{0}}}{{3,-{0}}}{{4,-{0}}}\n", COL_WIDTH);
    /// <summary>
    /// Same scheme but right-aligned after the label, with three decimals, so a fraction of 0.1
    /// prints as 10.000%.
    /// </summary>
    private static readonly string recordFormat = string.Format("{{0,-{0}}}{{1,{0}:0.000%}}{{2,{0}:0.000ms}}{{3,{0}:0.000}}{{4,{0}:0.000ms}}\n", COL_WIDTH);

    private static StringBuilder displayText;
    private static Dictionary<string, ProfilerRecording> recordings;
    /// <summary>
    /// Recordings started and not yet ended, and End closes the most recent one.
    /// </summary>
    private static Stack<ProfilerRecording> stack;

    private static bool running;
    private static int frameCount;
    private static CodeProfiler instance;
    private static Stopwatch stopwatch;

    private static void CreateInstance()
    {
        if (instance != null) return;

        GameObject go = new GameObject("__Profiler__");
        // AddComponent runs OnEnable at once on the new object, which calls SetInstance first.
        // This call then finds instance == inst and returns true.
        SetInstance(go.AddComponent<CodeProfiler>());
    }

    private static bool SetInstance(CodeProfiler inst)
    {
        // If there is already another instance, don't set up a new one.
        if (instance != null && instance != inst) return false;

        // Re-registering the current instance keeps its existing data instead of reallocating it.
        if (instance == inst) return true;

        recordings = new Dictionary<string, ProfilerRecording>(100);
        displayText = new StringBuilder("\n\nTaking initial readings...");
        stopwatch = new Stopwatch();
        stack = new Stack<ProfilerRecording>(100);
        running = true;

        instance = inst;
        return true;
    }

    private static void ClearInstance(CodeProfiler inst)
    {
        // Only the registered instance may tear down the shared state.
        if (instance != inst) return;

        recordings = null;
        displayText = null;
        stopwatch = null;
        instance = null;
        running = false;
    }
    #endregion


    void OnEnable()
    {
        // Allow or disallow creation of a new instance.
        if (!SetInstance(this))
        {
            // A second profiler component removes itself, leaving one reporter.
            DestroyImmediate(this);
            return;
        }

        StartCoroutine(UpdateCoroutine());
    }

    void OnDisable()
    {
        // Stops the sampling coroutine before the buffers it reads every frame are nulled.
        StopAllCoroutines();

        ClearInstance(this);
    }

    private readonly Rect displayRect = new Rect(10, 10, 400, 300);
    void OnGUI()
    {
        GUI.Box(displayRect, "Code Profiler");
        // The leading newlines push the text below the box title.
        GUI.Label(displayRect, string.Format("\n\n{0}", displayText));
    }


    public static void Begin(string id)
    {
        // running is false until an instance exists, so the first Begin anywhere creates the
        // profiler object on demand.
        if (!running) CreateInstance();

        if (string.IsNullOrEmpty(id))
        {
            Debug.LogWarning("Empty profiler id!");
            // Null and empty ids all share the single "<null>" recording.
            id = "<null>";
        }

        ProfilerRecording rec = null;
        if (!recordings.TryGetValue(id, out rec))
        {
            rec = new ProfilerRecording(id);
            recordings[id] = rec;
        }
        rec.Start();
        stack.Push(rec);
    }

    public static void End()
    {
        // Stack.Pop throws InvalidOperationException if End is called with no open Begin.
        ProfilerRecording rec = stack.Pop();
        rec.Stop();
    }

    public static void End(string id)
    {
        // The id is not compared, and whatever recording was started last is closed.
        End();
    }

    static IEnumerator UpdateCoroutine()
    {
        while (running)
        {
            if (!stopwatch.IsRunning) stopwatch.Start();

            while (stopwatch.ElapsedMilliseconds < MS_PER_SAMPLE)
            {
                // Runs each time the coroutine resumes, so a section left open across frames is
                // logged once per frame.
                if (stack.Count != 0) Debug.LogWarning(string.Format("Unmatched Begin() and End()? stack count={0}", stack.Count));
                frameCount++;
                yield return null;
            }

            stopwatch.Stop();
            int totalMS = (int)stopwatch.ElapsedMilliseconds;
            // Example: 5000 ms over 250 frames gives 20 ms per frame and 50 fps.
            double avgMS = (double)totalMS / frameCount;
            double fps = 1000 / avgMS;

            displayText.Length = 0;
            displayText.AppendFormat("Avg frame time: {0:0.#}ms, {1:0.#}fps\n", avgMS, fps);
            displayText.AppendFormat(headerFormat, "Label", "Total", "MS/frame", "Calls/fra", "MS/call");

            var enumerator = recordings.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var rec = enumerator.Current;
                int recordedMS = rec.totalMilliseconds;
                double msPerFrame = (double)recordedMS / frameCount;
                // Fraction of the sample, so 500 ms of 5000 gives 0.1, shown as 10.000%.
                double percent = (double)recordedMS / totalMS;
                double msPerCall = (double)recordedMS / rec.iterations;
                double timesPerFrame = (double)rec.iterations / frameCount;

                displayText.AppendFormat(recordFormat, rec.name, percent, msPerFrame, timesPerFrame, msPerCall);
                rec.Reset();
            }

            Debug.Log(displayText.ToString());
            // Clears the frame counter and sample clock, and the outer loop restarts the stopwatch
            // for the next sample.
            frameCount = 0;
            stopwatch.Reset();
        }
    }
}
