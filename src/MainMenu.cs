/*
 * Runs the main menu as a chain of screens: top level, player count, player editing, then the
 * start of a match. confirmPlayerCount builds MatchSettings from the first N default profiles and
 * hands them to the editing screen. startGame passes those settings and the event system to a new
 * MatchManager, then loads the game scene. LoadGameScene does the same through an additive load
 * that moves the objects into the new scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public UIScreen topLevelScreen;
	public UIScreen controlsScreen;
	public SetPlayerCountScreen setPlayerCountScreen;
	public EditPlayersScreen editPlayersMenu;
	public string gameScene;
	public PlayerProfilesList defaultPlayerProfiles;
	public GameObject matchManagerPrefab, eventSystem;
	private MatchSettings matchSettings;

	private void Start()
	{
		topLevelScreen.Enable();
		setPlayerCountScreen.Disable();
		editPlayersMenu.Disable();
	}

	public void startMatchConfig()
	{
		topLevelScreen.Disable();
		setPlayerCountScreen.Enable();
		// Each new configuration starts at two players, the lowest count the screen allows.
		setPlayerCountScreen.SetPlayerCount(2);
	}

	public void showSettings()
	{
		topLevelScreen.Disable();
		controlsScreen.Enable();
	}

	public void quitGame()
	{
		Application.Quit();
	}

	public void confirmPlayerCount()
	{
		setPlayerCountScreen.Disable();
		editPlayersMenu.Enable();
		matchSettings = new MatchSettings();
		matchSettings.players = new List<PlayerProfile>();

		// The count ranges from 2 to 8, so defaultPlayerProfiles must hold at least that many
		// profiles.
		for (int i = 0; i < setPlayerCountScreen.GetPlayerCount(); i++)
		{
			PlayerProfile profile;
			profile.name  = defaultPlayerProfiles.playerProfiles[i].name;
			profile.color = defaultPlayerProfiles.playerProfiles[i].color;
			profile.wins  = 0;
			matchSettings.players.Add(profile);
		}

		editPlayersMenu.SetPlayerEntries(matchSettings.players);
	}

	public void goBackFromPlayerCount()
	{
		// Both screens are hidden here, so this also returns from the controls screen.
		controlsScreen.Disable();
		setPlayerCountScreen.Disable();
		topLevelScreen.Enable();
	}

	public void startGame()
	{
		GameObject newMatchManager = Instantiate(matchManagerPrefab, Vector3.zero, Quaternion.identity);
		MatchManager manager = newMatchManager.GetComponent<MatchManager>();
		manager.settings = matchSettings;
		manager.eventSystem = eventSystem;
		// The manager and the event system are marked to persist, because loading the game scene
		// would otherwise destroy them along with the menu scene.
		DontDestroyOnLoad(newMatchManager);
		DontDestroyOnLoad(eventSystem);
		// LoadScene finishes on a later frame, so Begin is called before the game scene is active.
		SceneManager.LoadScene(gameScene);
		manager.Begin();
	}

	/// <summary>
	/// Loads the game scene additively and waits frame by frame until it is done. Then it moves a
	/// new manager and the event system into that scene instead of marking them persistent, and
	/// unloads the menu scene before calling Begin.
	/// </summary>
	IEnumerator LoadGameScene()
    {
		Scene currentScene      = SceneManager.GetActiveScene();
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(gameScene,LoadSceneMode.Additive);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

		GameObject newMatchManager = Instantiate(matchManagerPrefab, Vector3.zero, Quaternion.identity);
		MatchManager manager = newMatchManager.GetComponent<MatchManager>();
		manager.settings = matchSettings;
		SceneManager.MoveGameObjectToScene(eventSystem, SceneManager.GetSceneByName(gameScene));
		SceneManager.MoveGameObjectToScene(newMatchManager, SceneManager.GetSceneByName(gameScene));
		manager.eventSystem = eventSystem;
		SceneManager.UnloadSceneAsync(currentScene);
		manager.Begin();
    }

	public void goBackFromPlayersEdit()
	{
		editPlayersMenu.Disable();
		setPlayerCountScreen.Enable();
	}
}
