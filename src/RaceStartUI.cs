/*
 * Counts down before a race, showing the current player's name and the whole seconds left. At zero
 * it hides the text, fires OnTimerFinished and disables itself, so the event fires once per
 * countdown. If no players are registered, a placeholder player is added first so that
 * CurrentPlayer has a name to show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RaceStartUI : MonoBehaviour
{
    public int CountdownTime = 5;

    public static Action OnTimerFinished;

    // Private Variables
    private float CountdownRemaining;
    private Text timerTextObject;
    private string playerName;

    // Start is called before the first frame update
    void Start()
    {
        
        if (PlayerDataHandler.GetPlayerList().Count == 0)
        {
            CreateDummpyPlayer();
        }

        timerTextObject = GetComponent<Text>();
        timerTextObject.enabled = true;
        CountdownRemaining = CountdownTime;
        playerName = PlayerDataHandler.CurrentPlayer().Name;
    }

    // Update is called once per frame
    void Update()
    {
        // Subtracting deltaTime usually takes the value below zero; the next frame then takes the
        // else branch.
        if (CountdownRemaining > 0)
        {
            UpdateTimer(CountdownRemaining);
            CountdownRemaining -= Time.deltaTime;
        }
        else
        {
            CountdownRemaining = 0;
            timerTextObject.enabled = false;
            OnTimerFinished?.Invoke();
            this.enabled = false;
        }

    }

    // Helper functions
    void UpdateTimer(float time)
	{
        // Rounding up shows 5 for 4.2 seconds left and shows 1, never 0, in the last second.
        int roundedTime = Mathf.CeilToInt(time);
        timerTextObject.text = $"GET READY {playerName}\n{roundedTime}";
	}

    void CreateDummpyPlayer()
    {
        PlayerDataHandler.AddPlayer("DummyPlayer");
    }
}
