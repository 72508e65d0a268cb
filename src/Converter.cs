using UnityEngine;

public static class Converter
{
    /// <summary>
    /// NOT PLAYER-FRIENDLY. Converts float time in seconds to "0:00,00" (Min:Sec,MSec)
    /// </summary>
    /// <param name="time"> Time too be converted</param>
    public static string FloatTimeToString(float time)
    {
        // Example: 75.456 s gives 1 minute, 15 seconds and 45 hundredths, shown as "1:15,45".
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);
        int hundredths = Mathf.FloorToInt(time * 100F) % 100;
        return string.Format("{0:0}:{1:00},{2:00}", minutes, seconds, hundredths);
    }

    /// <summary>
    /// NOT PLAYER-FRIENDLY. Converts double time in seconds to "0:00,00" (Min:Sec,MSec)
    /// </summary>
    /// <param name="time">Time too be converted</param>
    public static string DoubleTimeToString(double time)
    {
        // Each value is cast to float before flooring, so very long times lose precision.
        int minutes = Mathf.FloorToInt((float)(time / 60F));
        int seconds = Mathf.FloorToInt((float)(time % 60F));
        int hundredths = Mathf.FloorToInt((float)(time * 100F)) % 100;
        return string.Format("{0:0}:{1:00},{2:00}", minutes, seconds, hundredths);
    }
}
