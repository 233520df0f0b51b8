/// <summary>
/// Plain data holder for the lighting clock and weather state: time, clock speed, per-weather
/// strengths, timers, indices and auto-weather flag.
/// </summary>
public class LightingPersist
{
    public float currentTime;
    public float clockSpeed;
    public float[] weatherStrengths;

    public bool init;
    public float weatherTimer;
    public float nextWeatherTime;
    public int currentWeatherIndex;
    public int previousWeatherIndex;
    public float currentWeatherStrength;
    public bool autoWeather;
}
