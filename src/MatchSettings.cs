using System;
using System.Collections.Generic;

/// <summary>
/// What the main menu hands to the match manager: the players taking part.
/// </summary>
[Serializable]
public class MatchSettings
{
    public List<PlayerProfile> players;
}
