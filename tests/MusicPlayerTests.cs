/*
 * Checks the two music layers: the fast one fades in while a particle is over 100 m/s and out
 * after, and both play in step.
 */
using UnityEngine;
using Xunit;

public class MusicPlayerTests
{
    [Fact]
    public void FastLayerFadesInWhileAParticleIsOverAHundredAndTheLayersKeepTheSameSample()
    {
        Play.NewScene();
        MusicPlayer music = new GameObject("Music").AddComponent<MusicPlayer>();
        music.Music_Base = AudioClip.Create("Base", 44100, 1, 44100, false);
        music.Music_Level1 = AudioClip.Create("Level1", 66150, 1, 44100, false);
        Play.Shoot(Play.H, Vector3.zero, new Vector3(200, 0, 0));

        Play.Run(1.0f);
        AudioSource[] layers = Engine.Components<AudioSource>().ToArray();
        Assert.True(layers[1].volume > 0.6f);
        Assert.Equal(1.0f, layers[0].volume + layers[1].volume, 3);
        Assert.Equal(layers[0].timeSamples, layers[1].timeSamples);

        Play.Run(1.0f);
        float loudest = layers[1].volume;
        // By the third second the lone particle has died, as ParticleTests shows after two
        // seconds, so the fast layer fades.
        Play.Run(1.0f);
        Assert.True(layers[1].volume < loudest - 0.2f);
        Assert.Equal(layers[0].timeSamples, layers[1].timeSamples);
    }
}
