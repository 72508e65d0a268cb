/*
 * Runs and displays the race clock. RacingTime is static so other scripts read it, for splits and
 * the finish overlay. The end of the countdown shows the overlay and starts the clock, and
 * reaching the finish stops the clock and hides the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacingUI : MonoBehaviour
{
    // Variables
    public static float RacingTime;

    // Private Variables
    private Text textObject;
    private bool IsRunning;

    // Start is called before the first frame update
    void Start()
    {
        // Initialize variables
        textObject = GetComponent<Text>();
        // A static field keeps its value across scene loads, so it is reset here each time the
        // scene starts.
        RacingTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Time adds up only between the countdown ending and the finish being reached.
        if (IsRunning == true)
        {
            RacingTime += Time.deltaTime;
            UpdateUI(RacingTime);
        }
    }

    void UpdateUI(float time)
    {
        string timeText = Converter.FloatTimeToString(time);

        textObject.text = $"TIME:\n{timeText}";
    }

    void OnEnable()
    {
        RaceStartUI.OnTimerFinished += DisplayOverlay;
        RaceStartUI.OnTimerFinished += StartTimer;
        TrackFinishTrigger.reachedFinish += PauseTimer;
        TrackFinishTrigger.reachedFinish += HideOverlay;
    }

    void OnDisable()
    {
        RaceStartUI.OnTimerFinished -= DisplayOverlay;
        RaceStartUI.OnTimerFinished -= StartTimer;
        TrackFinishTrigger.reachedFinish -= PauseTimer;
        TrackFinishTrigger.reachedFinish -= HideOverlay;
    }

    void DisplayOverlay()
	{
        textObject.enabled = true;
	}

	void HideOverlay()
	{
		textObject.enabled = false;
	}

	void StartTimer()
	{
        IsRunning = true;
	}

	void PauseTimer()
	{
        IsRunning = false;
    }
}
