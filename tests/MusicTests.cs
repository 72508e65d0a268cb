using UnityEngine;
using Xunit;

public class MusicTests
{
    [Fact]
    public void MusicKeysChangeTracksAndVolumeAndThePlayerPausesAndMutes()
    {
        Play.Start("MainMenu");
        MusicPlayer player = Play.Find<MusicPlayer>();
        AudioSource source = player.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal(0.5f, source.volume, 3);

        AudioClip first = source.clip;
        Play.Tap("N");
        AudioClip second = source.clip;
        Assert.NotEqual(first, second);
        Play.Tap("B");
        Assert.Equal(first, source.clip);
        Play.Tap("B");
        Assert.Equal(second, source.clip);
        for (int i = 0; i < 20; i++)
        {
            AudioClip before = source.clip;
            Play.Tap("N");
            Assert.NotEqual(before, source.clip);
        }

        // A track that ends is followed by another.
        AudioClip ending = source.clip;
        Engine.Run(ending.length + 0.1f);
        Assert.NotEqual(ending, source.clip);
        Assert.True(source.isPlaying);

        for (int i = 0; i < 8; i++) Play.Tap("=");
        Assert.Equal(player.maxVolume, source.volume, 3);
        for (int i = 0; i < 12; i++) Play.Tap("-");
        Assert.Equal(0f, source.volume, 3);
        Play.Tap("=");
        // The track that N started is still playing once the volume comes back.
        Assert.True(source.isPlaying);

        player.Mute();
        Engine.Run(0.1f);
        Assert.True(source.mute);
        player.UnMute();
        Assert.False(source.mute);
        Assert.Equal(0.1f, source.volume, 3);

        player.Pause();
        Engine.Run(0.1f);
        Assert.Equal(0f, source.volume, 3);
        Assert.False(source.isPlaying);
        // It stays paused past the end of its track, until a new race starts the music again.
        Engine.Run(source.clip.length + 1);
        Assert.False(source.isPlaying);
        MusicPlayer.StartNextTrackIfPausedEvent();
        Engine.Run(0.1f);
        Assert.True(source.isPlaying);
        Assert.Equal(0.1f, source.volume, 3);
    }
}
