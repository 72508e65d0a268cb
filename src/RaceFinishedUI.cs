/*
 * Shows the finish overlay when the finish trigger fires. It stores the race time as the current
 * player's best, advances to the next player and prints the time and who is up next. While the
 * overlay is visible, the Brake action continues: it loads the result page if no player is left,
 * otherwise the track generator scene for the next player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class RaceFinishedUI : MonoBehaviour
{
    public Text textObject;
    ControlBindings controls;

    void Awake()
    {
        controls = new ControlBindings();
        // The bindings are created in Awake because OnEnable, which enables the Drive map, runs
        // right after it.
        controls.Drive.Brake.performed += OnSpace;
    }

    private void Start()
    {
        textObject = GetComponent<Text>();
    }

    void OnSpace(InputAction.CallbackContext context)
    {
        // Brake presses during the race also reach this handler, so nothing happens until the
        // overlay text is enabled.
        if(textObject.enabled)
        {
            if (PlayerDataHandler.CurrentPlayer() == null)
            {
                SceneManager.LoadSceneAsync("ResultPage");
            }
            else
            {
                SceneManager.LoadSceneAsync("TrackGenerator");
            }
           
        }
    }

    private void OnEnable()
    {
        controls.Drive.Enable();
        TrackFinishTrigger.reachedFinish += DisplayOverlay;
    }

    private void OnDisable()
    {
        controls.Drive.Disable();
        TrackFinishTrigger.reachedFinish -= DisplayOverlay;
    }
    
    void DisplayOverlay()
	{
        // Saving must come before UpdateUI, because UpdateUI calls NextPlayer and the time would
        // then go to the wrong player.
        SaveResults();
        UpdateUI();
        textObject.enabled = true;
	}

    void UpdateUI()
    {
        PlayerDataHandler.NextPlayer();

        string nextPlayerName = string.Empty;
        if(PlayerDataHandler.CurrentPlayer() != null)
        {
            // A null current player means everyone has raced, so the next-player line stays empty.
            nextPlayerName = PlayerDataHandler.CurrentPlayer()?.Name + " is up next!\n";
        }

        string timeText = Converter.FloatTimeToString(RacingUI.RacingTime);

        textObject.text = $"\t{timeText}\t\n" + $"<size=40>{nextPlayerName}" + "[press space to continue]</size>";
    }

    void SaveResults()
    {
        PlayerDataHandler.CurrentPlayer().BestTime = RacingUI.RacingTime;
    }
}
