/*
 * Checks the menu-side controllers: startup settings, level star icons, sound effects, music and
 * the two volume sliders. Each test fills components through Make before Awake, then steps one 60
 * fps frame so Start runs, and then reads the components back. The GlobalController's NewGame flag
 * decides the startup path: when it is unset, Start replaces the filled settings with defaults;
 * when it is set, the filled values are kept and the graphics number sets the quality level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Eight such clips are given to the effect controller, because index 2 draws from clips 2 to
    /// 7.
    /// </summary>
    static AudioClip[] Clips(int count) => Enumerable.Range(0, count).Select(_ => Clip(2)).ToArray();

    [Fact]
    public void StartSetsDefaultSettingsUntilNewGameThenTheSavedGraphicsLevel()
    {
        var control = Make<GlobalController>("GlobalController", g => { g.GameGraphicNum = 1; g.GameModNum = 1; g.EffectVolume = 0.3f; g.MusicVolume = 0.4f; });
        // With NewGame unset, the first frame replaces the filled values with defaults: graphics
        // 3, mode 2, both volumes 1, and quality level 2.
        Engine.Step(1 / 60f);
        Assert.Equal((3, 2, 1f, 1f, 2), (control.GameGraphicNum, control.GameModNum, control.EffectVolume, control.MusicVolume, QualitySettings.GetQualityLevel()));

        // The quality level is the graphics number minus one: 2 gives 1, 1 gives 0 and 3 gives 2.
        foreach (int graphics in new[] { 2, 1, 3 })
        {
            // Each pass starts a fresh world, so the new controller is the only one and runs its
            // own Start.
            Engine.Reset();
            control = Make<GlobalController>("GlobalController", g => { g.NewGame = true; g.GameGraphicNum = graphics; g.EffectVolume = 0.3f; });
            Engine.Step(1 / 60f);
            Assert.Equal((graphics - 1, 0.3f), (QualitySettings.GetQualityLevel(), control.EffectVolume));
        }
    }

    [Fact]
    public void LevelStarIconsShowTheSavedStarCounts()
    {
        Make<GlobalController>("GlobalController", g => { g.Level1StarsMedium = 1; g.Level4StarsHard = 3; g.Level10StarsHard = 2; });
        Sprite[] stars = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f))).ToArray();
        Image[] icons = Enumerable.Range(0, 30).Select(_ => Make<Image>()).ToArray();
        Make<LevelController>(fill: l => { l.StarsSprite = stars; l.LevelStarIcon = icons; });
        Engine.Step(1 / 60f);
        // The asserted slots fit (level − 1) × 3 + difficulty, with medium as 1 and hard as 2:
        // level 1 medium is 1, level 4 hard is 11 and level 10 hard is 29.
        Assert.Same(stars[1], icons[1].sprite);
        Assert.Same(stars[3], icons[11].sprite);
        Assert.Same(stars[2], icons[29].sprite);
        // The other 27 of the 30 icons belong to levels with no saved stars, so they show
        // stars[0].
        Assert.Equal(27, icons.Count(icon => icon.sprite == stars[0]));
    }

    [Fact]
    public void SoundEffectsPlayTheirClipsAtTheSavedVolumeAndOneControllerSurvivesLoads()
    {
        Make<GlobalController>("GlobalController", g => { g.NewGame = true; g.EffectVolume = 0.4f; });
        AudioClip[] clips = Clips(8);
        var effects = Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = clips);
        var source = effects.GetComponent<AudioSource>();
        // Start copies the saved effect volume, 0.4, onto the source.
        Engine.Step(1 / 60f);
        Assert.Equal(0.4f, source.volume);

        effects.PlaySoundEffect(1);
        Assert.True(source.isPlaying);
        Assert.Same(clips[1], source.clip);
        effects.PlaySoundEffect(0);
        Assert.Same(clips[0], source.clip);
        // Index 5 leaves the source on the clip it already had.
        effects.PlaySoundEffect(5);
        Assert.Same(clips[0], source.clip);
        // The fixed seed makes the draws repeatable; over 100 calls, index 2 lands on every clip
        // from 2 to 7 and on no other.
        Random.InitState(1);
        var picked = new HashSet<int>();
        for (int i = 0; i < 100; i++)
        {
            effects.PlaySoundEffect(2);
            picked.Add(System.Array.IndexOf(clips, source.clip));
        }
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, picked.OrderBy(i => i));

        // A second controller carries the same tag, and after the scene load only the first one
        // remains.
        var copy = Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = clips);
        Engine.Step(1 / 60f);
        SceneManager.LoadScene("MainMenu");
        // A destroyed Unity object converts to false, so these two checks show which controller
        // survived.
        Assert.True(effects);
        Assert.False(copy);
    }

    [Fact]
    public void MusicPlaysWithoutRestartingSwitchesTracksAndStops()
    {
        Make<GlobalController>("GlobalController", g => { g.NewGame = true; g.MusicVolume = 0.4f; });
        var music = Make<SoundMusicController>("MusicController", m => { m.MusicAudioClips = new[] { Clip(2), Clip(4) }; m.GetComponent<AudioSource>().volume = 0.5f; });
        var source = music.GetComponent<AudioSource>();
        Engine.Step(1 / 60f);
        // The saved 0.4 replaces the 0.5 that was set on the source.
        Assert.Equal(0.4f, source.volume);

        music.PlayMusic(0, true);
        Assert.Same(music.MusicAudioClips[0], source.clip);
        // Clip 0 lasts 2 seconds, so it is still playing at 3 seconds only because it loops.
        Run(3);
        Assert.True(source.loop && source.isPlaying);
        music.PlayMusic(1, false);
        // Clip 1 lasts 4 seconds and does not loop: it is playing at 3.9 seconds and stopped by
        // 4.1.
        Run(3.9f);
        Assert.True(source.isPlaying);
        Run(0.2f);
        Assert.False(source.isPlaying);

        music.PlayMusic(1, false);
        Run(3);
        // Asking for the clip that is already playing does not restart it: it ends 1.1 seconds
        // later, about 4 seconds after the first request.
        music.PlayMusic(1, false);
        Run(1.1f);
        Assert.False(source.isPlaying);

        music.PlayMusic(0, true);
        music.StopMusic();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void VolumeSlidersStartAtTheSavedVolumesAndDriveTheSources()
    {
        Make<GlobalController>("GlobalController", g => { g.NewGame = true; g.EffectVolume = 0.3f; g.MusicVolume = 0.6f; });
        var effects = Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = Clips(8)).GetComponent<AudioSource>();
        var music = Make<SoundMusicController>("MusicController").GetComponent<AudioSource>();
        var effectSlider = Make<Slider>();
        effectSlider.gameObject.AddComponent<EffectVoiumeSlider>();
        var musicSlider = Make<Slider>();
        musicSlider.gameObject.AddComponent<MusicVolumeSlider>();
        Engine.Step(1 / 60f);
        // Each slider starts at its saved volume.
        Assert.Equal((0.3f, 0.6f), (effectSlider.value, musicSlider.value));

        effectSlider.value = 0.8f;
        musicSlider.value = 0.1f;
        Engine.Step(1 / 60f);
        // After one frame, each slider's value has been copied to its source's volume.
        Assert.Equal((0.8f, 0.1f), (effects.volume, music.volume));
    }
}
