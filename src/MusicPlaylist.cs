/*
 * An asset holding the audio clips that the music player picks tracks from.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MusicPlaylist", menuName = "ScriptableObjects/MusicPlaylist", order = 2)]
public class MusicPlaylist : ScriptableObject
{
    public List<AudioClip> tracks;
}
