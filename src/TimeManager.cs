using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Clock prompter. call is what a click and every held frame invoke, and it defaults to redrawing
/// the day and time.
/// </summary>
public class TimeManager : CanvasOpenedObserver
{
    protected GameController gameController;

    protected string text = "";
    private UnityEngine.Events.UnityAction call;

    //
    // Formats text for prompter.
    //
    protected void setText()
    {
        text = "Dzień " + gameController.dayCount +
            "\nGodzina: " + TimeFormat.clockFromFloat(gameController.getTime()) + "\n";
    }

    /// <summary>
    /// Sets prompter.
    /// </summary>
    protected virtual void setCanvas()
    {
        hold = true;
        gameController.setCanvas(false, text, false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
    }

    /// <summary>
    /// The default call: formats the day and time, then sets the prompter.
    /// </summary>
    private void showClock()
    {
        setText();
        setCanvas();
    }

    /// <summary>
    /// Sets the call.
    /// </summary>
    /// <param name="call"></param>
    public void setCall(UnityEngine.Events.UnityAction call)
    {
        this.call = call;
    }

    /// <summary>
    /// call must already be set. Before Start it is set only by setCall.
    /// </summary>
    public void OnMouseDown()
    {
        hold = true;
        call.Invoke();
    }

    // Use this for initialization
    void Start()
    {
        gameController = GameController.Instance;
        gameController.addCanvasObserver(this);
        // Start replaces any call set earlier with showClock.
        call = showClock;
    }

    // Update is called once per frame
    void Update()
    {
        if (call == null)
        {
            call = showClock;
        }
        // While held, the prompter is redrawn every frame, so the clock keeps ticking on screen.
        if (hold)
        {
            call.Invoke();
        }
    }


    public class TimeFormat
    {
        /// <summary>
        /// Formats a time in seconds.
        /// </summary>
        /// <param name="timehms">Time in seconds</param>
        /// <returns>Array containing hours, minutes and seconds</returns>
        private static double[] hmsArrayFromFloat(float timehms)
        {
            // Truncates toward zero: 3725.9 gives 1, 2, 5. Negative input gives negative parts, so
            // -90 gives 0, -1, -30.
            var h = System.Math.Truncate(timehms / 3600f);
            var r = timehms - h * 3600;
            var m = System.Math.Truncate(r / 60);
            var s = System.Math.Truncate(r - m * 60);

            return new double[3] { h, m, s };
        }

        /// <summary>
        /// Formats a time in seconds.
        /// </summary>
        /// <param name="timehms">Time in seconds</param>
        /// <returns>Formatted string</returns>
        public static string hmsFromFloat(float timehms)
        {
            double[] a = hmsArrayFromFloat(timehms);

            // Leading zero units are dropped and nothing is padded. 5 gives "5s", 65 gives "1m 5s"
            // and 3605 gives "1h 0m 5s".
            string format = a[2] + "s";
            if (a[0] != 0)
                format = a[0] + "h " + a[1] + "m " + format;
            else if (a[1] != 0)
                format = a[1] + "m " + format;
            return format;
        }

        /// <summary>
        /// Formats a time in seconds.
        /// </summary>
        /// <param name="timehms">Time in seconds</param>
        /// <returns>Formatted string</returns>
        public static string clockFromFloat(float timehms)
        {
            // Shifted by the day start. Hours wrap by 24 only once, and fields are unpadded, as in
            // "9:5:0".
            double[] a = hmsArrayFromFloat(timehms + 3600 * GameController.dayStartTime);

            return (a[0] >= 24 ? a[0] - 24 : a[0]) + ":" + a[1] + ":" + a[2];
        }

        /// <summary>
        /// Returns the number before the first symbol times the multiplier, and passes on the text
        /// after it. Without the symbol, it passes the whole string on and returns 0.
        /// </summary>
        private static float getHMS(ref string time, string symbol, float multiplier,
            out string rest)
        {

            if (time.Contains(symbol))
            {
                string[] splits = time.Split(symbol[0]);
                rest = splits[1];
                return float.Parse(splits[0]) * multiplier;
            }
            rest = time;

            return 0;
        }

        /// <summary>
        /// Converts time in this format ([integer]h)([integer]m)([integer]s)
        /// to <see cref="float"/>.
        /// </summary>
        /// <param name="time">Format: ([integer]h)([integer]m)([integer]s)</param>
        /// <exception cref="ArgumentNullException"/>
        /// <returns></returns>
        public static float toFloat(string time)
        {
            // Each unit takes its number and the units come in the order h, m, s, so a lone
            // letter or "30m1h" gives 0.
            string pattern = @"^(\s*\d+h)?(\s*\d+m)?(\s*\d+s)?\s*$";
            Regex notEmpty = new Regex(@"^\s*\d+$");

            // A bare number is seconds: "90" gives 90.
            if (notEmpty.IsMatch(time))
            {
                return float.Parse(time);
            }

            if (new Regex(pattern).IsMatch(time))
            {
                float seconds = 0;
                string rest;
                // Parsed in order h, m, s. "1h30m" gives 3600 + 1800 + 0 = 5400.
                seconds += getHMS(ref time, "h", 3600, out rest);

                seconds += getHMS(ref rest, "m", 60, out time);

                seconds += getHMS(ref time, "s", 1, out rest);

                return seconds;
            }
            // Input that matches neither pattern gives 0.
            return 0;
        }
    }
}
