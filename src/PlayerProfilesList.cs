/*
 * An asset, created from the editor's create menu, that holds a list of player profiles.
 */
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;

[CreateAssetMenu(fileName = "PlayerProfileList", menuName = "ScriptableObjects/PlayerProfileList", order = 1)]
public class PlayerProfilesList : ScriptableObject
{
    public List<PlayerProfile> playerProfiles;
}
