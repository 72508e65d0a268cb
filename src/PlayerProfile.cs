using System;
using UnityEngine;

/// <summary>
/// A player's name and colour as chosen for a match, with the wins counted for them.
/// </summary>
[Serializable]
public struct PlayerProfile
{
    public string name;
    public Color color;
    public int wins;
}
