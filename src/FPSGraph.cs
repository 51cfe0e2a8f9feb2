/*
 * Samples the frame rate into 100 ms time slots, draws the newest 326 slots as a scrolling line
 * graph on this object's Image, and measures how smooth play was between two moments. A coroutine
 * writes 1/smoothDeltaTime into the current slot about every 80 ms, trims old slots and redraws
 * the texture. The static StartBenchmark and GetBenchmarkResult record slot indices under a string
 * key, mark both ends as vertical separators and read back the slots in between. Both depend on
 * Instance and the static dictionary, which Awake creates, so they can't run before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSGraph : MonoBehaviour
{
    public static FPSGraph Instance;

    /// <summary>
    /// Top of the scale: graph values are clamped to this, and benchmarks compare slots against it
    /// and against half of it.
    /// </summary>
    private float _maximum = 60f;

    private Texture2D _graph;
    private Sprite _sprite;

    /// <summary>
    /// Maps a slot index (tenths of a second since Awake) to the last frame rate sampled in it; a
    /// slot with no entry reads as 0.
    /// </summary>
    private Dictionary<int, float> _timeList;
    /// <summary>
    /// Slot indices of every benchmark start and end, drawn as vertical lines.
    /// </summary>
    private List<int> _separatorList;

    /// <summary>
    /// Pixel rows of the red floor and blue ceiling lines; sampled values map into the rows between
    /// them.
    /// </summary>
    private const int baseLine = 10;
    private const int maxLine = 50;

    private const int maxWidth = 326;
    private const int height = 60;
    private static Dictionary<string, Benchmark> _benchmarks;
    private const float timeStep = .08f;

    private static DateTime _appStartTime;

    private bool _separatorIsOrange;
    /// <summary>
    /// Position inside the current pair of separators; -1 means none has been drawn in this redraw
    /// yet.
    /// </summary>
    private int _separatorIndexInPair = -1;

    void Awake()
    {
        _timeList = new Dictionary<int, float>();
        _benchmarks = new Dictionary<string, Benchmark>();
        _separatorList = new List<int>();
        
        _graph = new Texture2D(maxWidth, height);
        _sprite = Sprite.Create(_graph, new Rect(0, 0, _graph.width, _graph.height), Vector2.zero);
        ClearGraph();

        GetComponent<Image>().sprite = _sprite;
        
        Instance = this;
        
        _appStartTime = DateTime.Now;
    }

    void Start ()
    {
        StartCoroutine(RefreshFps());
    }

    public static void StartBenchmark(string method)
    {
        int timeStart = GetRoundedTime();
        // Marks the start on the graph and keeps the slot so GetBenchmarkResult can scan from
        // here.
        Instance._separatorList.Add(timeStart);

        DateTime dateTimeStart = DateTime.Now;

        Benchmark benchmark = new Benchmark()
        {
            TimeStart = timeStart,
            DateTimeStart = dateTimeStart
        };

        // Starting again with the same key replaces the earlier start, so a result always measures
        // from the latest call.
        if (_benchmarks.ContainsKey(method))
        {
            _benchmarks[method] = benchmark;
        }
        else
        {
            _benchmarks.Add(method, benchmark);
        }
    }

    public static BenchmarkResult GetBenchmarkResult(string method)
    {
        // Throws if StartBenchmark was never called with this key.
        Benchmark benchmark = _benchmarks[method];

        int timeEnd = GetRoundedTime();
        Instance._separatorList.Add(timeEnd);
        DateTime dateTimeEnd = DateTime.Now;

        int belowHalf = 0;
        int tot = 0;

        // Scans from the start slot up to, but not including, the current one. A slot missing from
        // _timeList counts as 0 fps, so it falls below both thresholds.
        for (int i = benchmark.TimeStart; i < timeEnd; ++i)
        {
            float value = 0;

            if (Instance._timeList.ContainsKey(i))
            {
                value = Instance._timeList[i];
            }

            if (value < Instance._maximum)
            {
                tot++;
            }

            if (value < Instance._maximum / 2)
            {
                belowHalf++;
            }
        }

        // Gives the share of sub-60 slots that were also below 30, in percent. For example, 10
        // slots with 8 under 60 and 2 of those under 30 give 2*100/8 = 25. Slots at or above 60
        // are left out of both counts, and with none under 60 the result is 0.
        float percentage = (tot > 0) ? (belowHalf * 100f / tot) : 0;

        Debug.Log(
            String.Format("FPSGraph: {0} : {1} (in {2}s)",
                method,
                percentage,
                (dateTimeEnd - benchmark.DateTimeStart).TotalSeconds
            )
        );

        return new BenchmarkResult()
        {
            Performance = Mathf.RoundToInt(percentage),
            Time = (float) (dateTimeEnd - benchmark.DateTimeStart).TotalSeconds
        };
    }

    private void ClearGraph()
    {
        for (int x = 0; x < _graph.width; x++)
        {
            for (int y = 0; y < _graph.height; y++)
            {
                Color col = Color.clear;

                if (y == baseLine)
                {
                    col = Color.red;
                }
                else if (y == maxLine)
                {
                    col = Color.blue;
                }

                _graph.SetPixel(x, y, col);
            }
        }
    }

    private void RefreshGraph()
    {
        ClearGraph();
        // Separator colours restart from the left edge on every redraw, so they depend only on the
        // separators visible now.
        _separatorIndexInPair = -1;
        _separatorIsOrange = false;

        int lastX = 0;
        int lastY = 0;

        int currTime = GetRoundedTime();

        // Walks the 326 newest slots, with x running from 0 for the oldest to 325 for the newest.
        // At 30 fps, y = 10 + 1 + round(30/60*40) = 31; an empty slot sits at 11, just above the
        // red line.
        for (int i = currTime - maxWidth; i < currTime; ++i)
        {
            float value = 0;

            if (_timeList.ContainsKey(i))
            {
                value = Mathf.Min(_maximum, _timeList[i]);
            }

            int y = baseLine + 1 + Mathf.RoundToInt(value / _maximum * (maxLine - baseLine));
            int x = _graph.width - (currTime - i);

            // The (0,0) starting values suppress a line, and the first point at x 0 leaves lastX
            // at 0, so segments begin at x 1.
            if (lastX > 0 && lastY > 0)
            {
                DrawLine(_graph, lastX, lastY, x, y, Color.white);
            }

            lastX = x;
            lastY = y;

            // Contains finds a slot once however often it was added, so each marked slot gets one
            // line.
            if (_separatorList.Contains(i))
            {
                DrawLine(_graph, x, 0, x, height, GetSeparatorColor());
            }
        }

        _graph.Apply();
    }

    /// <summary>
    /// Colours come in pairs: the first two calls give cyan, the next two orange, and so on. A
    /// start and its end therefore share a colour when benchmarks don't overlap.
    /// </summary>
    private Color GetSeparatorColor()
    {
        _separatorIndexInPair++;

        if (_separatorIndexInPair >= 2)
        {
            _separatorIsOrange = !_separatorIsOrange;
            _separatorIndexInPair = 0;
        }

        if (_separatorIsOrange)
        {
            return new Color(1, 0.5f, 0);
        }

        return Color.cyan;
    }

    private void ClearOldFrames()
    {
        // Drops every slot older than the graph window, letting the dictionary shrink back to
        // about the graph width.
        for (int i = 0; i < GetRoundedTime() - maxWidth; ++i)
        {
            if (_timeList.ContainsKey(i))
            {
                _timeList.Remove(i);
            }
        }
    }

    private static double GetElapsedTime()
    {
        return (DateTime.Now - _appStartTime).TotalMilliseconds;
    }

    private static int GetRoundedTime()
    {
        // Slot index is whole tenths of a second since Awake, so 12345 ms gives 123.
        return (int) (GetElapsedTime() / 100d);
    }

    private IEnumerator RefreshFps()
    {
        while (true)
        {
            // Reciprocal of Unity's smoothed frame duration, so 0.0167 s gives about 60.
            float value = 1 / Time.smoothDeltaTime;

            int roundedTime = GetRoundedTime();

            // A later sample in the same slot overwrites the earlier one; at 80 ms steps a slot
            // usually gets one or two.
            if (_timeList.ContainsKey(roundedTime))
            {
                _timeList[roundedTime] = value;
            }
            else
            {
                _timeList.Add(roundedTime, value);
            }

            if (_timeList.Count > maxWidth)
            {
                ClearOldFrames();
            }

            RefreshGraph();

            yield return new WaitForSeconds(timeStep);
        }
    }

    /// <summary>
    /// Bresenham line drawing on doubled deltas to stay in integers. It steps along the longer axis
    /// and stops one pixel short of (x1, y1); the next segment's first SetPixel covers that point.
    /// A separator from y 0 to height ends at row 59.
    /// </summary>
    private void DrawLine(Texture2D tex, int x0, int y0, int x1, int y1, Color col)
    {
        int dy = y1 - y0;
        int dx = x1 - x0;
        int stepx, stepy;

        if (dy < 0)
        {
            dy = -dy;
            stepy = -1;
        }
        else
        {
            stepy = 1;
        }
        if (dx < 0)
        {
            dx = -dx;
            stepx = -1;
        }
        else
        {
            stepx = 1;
        }
        dy <<= 1;                                                   // dy is now 2*dy
        dx <<= 1;                                                   // dx is now 2*dx

        tex.SetPixel(x0, y0, col);

        float fraction;
        if (dx > dy)
        {
            fraction = dy - (dx >> 1);                                  // same as 2*dy - dx
            while (Mathf.Abs(x0 - x1) > 1)
            {
                if (fraction >= 0)
                {
                    y0 += stepy;
                    fraction -= dx;                                     // same as fraction -= 2*dx
                }
                x0 += stepx;
                fraction += dy;                                         // same as fraction += 2*dy
                tex.SetPixel(x0, y0, col);
            }
        }
        else
        {
            // Mirrors the branch above with x and y swapped, for steep and vertical lines.
            fraction = dx - (dy >> 1);
            while (Mathf.Abs(y0 - y1) > 1)
            {
                if (fraction >= 0)
                {
                    x0 += stepx;
                    fraction -= dy;
                }
                y0 += stepy;
                fraction += dx;
                tex.SetPixel(x0, y0, col);
            }
        }
    }

    /// <summary>
    /// One benchmark's start: the slot index for scanning _timeList, and the wall-clock time for
    /// the duration.
    /// </summary>
    class Benchmark
    {
        public int TimeStart;
        public DateTime DateTimeStart;
    }
}

/// <summary>
/// Performance is the rounded percentage of sub-maximum slots that fell below half the maximum;
/// Time is the wall-clock duration in seconds.
/// </summary>
public class BenchmarkResult
{
    public int Performance;
    public float Time;
}
