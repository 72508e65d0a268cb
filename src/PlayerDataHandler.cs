/*
 * Keeps a static list of players, and a cursor over it, that any scene can reach. The component
 * itself only ensures that one object holding it persists across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using UnityEngine;

public class PlayerDataHandler : MonoBehaviour
{
    private static GameObject instance;
    private static int curPlayerIndex;
    public static Action OnPlayerNamesChanged;

    public class PlayerInfo
    {
	
	    public string Name;
	    public float BestTime;
	    public List<float> splits = new List<float>();
    }

    private void Start()
    {
	    
    }

    private void Update()
    {
	    
	    
    }

    private void Awake()
    {

	    // The object is marked to survive scene loads before the check. A later copy destroys
	    // itself, leaving the first.
	    DontDestroyOnLoad(transform.gameObject);
	    if (instance == null)
	    {
		    instance = this.gameObject;
	    }
	    else
	    {
		    Destroy(this.gameObject);
	    }
    }

    private static List<PlayerInfo> players = new List<PlayerInfo>();
	public static void AddPlayer(string name) 
	{
		players.Add(new PlayerInfo() {Name = name});
		OnPlayerNamesChanged?.Invoke();
	}
	
	/// <summary>
	/// Returns the live list, so any change a caller makes affects the stored players.
	/// </summary>
	public static List<PlayerInfo> GetPlayerList()
	{
		return players;
	}

	/// <summary>
	/// Advances before reading, so the first call returns the second player. Past the end it
	/// returns null until ClearPlayers resets the cursor.
	/// </summary>
	public static PlayerInfo NextPlayer()
	{
		curPlayerIndex++;
		return CurrentPlayer();
	}

	public static PlayerInfo CurrentPlayer()
	{
		if (curPlayerIndex < players.Count)
		{
			return players[curPlayerIndex];
		}

		return null;
	}

	public static void ClearPlayers()
	{
		curPlayerIndex = 0;
		players.Clear();
	}
}
