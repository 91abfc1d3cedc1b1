using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class CutSceneTests : World
{
    /// <summary>
    /// Runs until the given game time.
    /// </summary>
    static void RunTo(float time) => Run(time - Time.time);

    [Fact]
    public void ScreenAndTextFadersFadeAtTheirTimes()
    {
        // The checkpoints sit just before or inside each change: the screen group is full until
        // 17.9, about half at 19.5, full again by 25.9, about half at 27.5 and nearly zero by
        // 29.5.
        var screen = Make<CutSceneScreenFader>().GetComponent<CanvasGroup>();
        // The fill sets the text group to 0 first, so the later checks show the script raising it
        // from nothing between 75.9 and 79.5 rather than finding it already visible.
        var text = Make<TextFader>(fill: t => t.GetComponent<CanvasGroup>().alpha = 0).GetComponent<CanvasGroup>();
        RunTo(17.9f);
        Assert.Equal(1, screen.alpha);
        RunTo(19.5f);
        Assert.InRange(screen.alpha, 0.4f, 0.55f);
        RunTo(25.9f);
        Assert.InRange(screen.alpha, 0.98f, 1);
        RunTo(27.5f);
        Assert.InRange(screen.alpha, 0.45f, 0.6f);
        RunTo(29.5f);
        Assert.InRange(screen.alpha, 0, 0.02f);

        RunTo(75.9f);
        Assert.Equal(0, text.alpha);
        RunTo(77.5f);
        Assert.InRange(text.alpha, 0.4f, 0.55f);
        RunTo(79.5f);
        Assert.InRange(text.alpha, 0.98f, 1);
    }

    [Fact]
    public void UIFadesRunWhenTheirFlagIsSetAndReplay()
    {
        var fadeIn = Make<UIFadeIn>(fill: f => f.FadeInDuration = 1);
        var fadeOut = Make<UIFadeOut>(fill: f => f.FadeOutDuration = 1);
        Run(0.5f);
        Assert.Equal((1f, 1f), (fadeIn.GetComponent<CanvasGroup>().alpha, fadeOut.GetComponent<CanvasGroup>().alpha));
        // Two rounds prove each script clears its flag and can be triggered again; with a duration
        // of 1, half a second lands near 0.5 and another 0.6 s lands past the end.
        for (int replay = 0; replay < 2; replay++)
        {
            fadeIn.StartFadeIn = fadeOut.StartFadeOut = true;
            Run(0.5f);
            Assert.InRange(fadeIn.GetComponent<CanvasGroup>().alpha, 0.45f, 0.55f);
            Assert.InRange(fadeOut.GetComponent<CanvasGroup>().alpha, 0.45f, 0.55f);
            Run(0.6f);
            Assert.InRange(fadeIn.GetComponent<CanvasGroup>().alpha, 0.98f, 1);
            Assert.InRange(fadeOut.GetComponent<CanvasGroup>().alpha, 0, 0.02f);
            Assert.False(fadeIn.StartFadeIn || fadeOut.StartFadeOut);
        }
    }

    [Fact]
    public void TextChangesBlinkForTheBlinkDuration()
    {
        var text = Make<Text>();
        text.text = "3";
        var group = text.gameObject.AddComponent<CanvasGroup>();
        var blink = text.gameObject.AddComponent<UIBlinkController>();
        blink.textField = text;
        blink.blinkDuration = 0.5f;
        // While the text stays "3" the group keeps alpha 1; the change to "2" hides it, and 0.2 +
        // 0.4 = 0.6 s after the change is past the 0.5 s blink, so it shows again.
        Run(0.2f);
        Assert.Equal(1, group.alpha);
        text.text = "2";
        Run(0.2f);
        Assert.Equal(0, group.alpha);
        Run(0.4f);
        Assert.Equal(1, group.alpha);
    }

    [Fact]
    public void TheCutSceneVoicePlaysItsClipsInTurnFromThreeSeconds()
    {
        var voice = Make<CutSceneVocalController>(fill: v => { v.gameObject.AddComponent<AudioSource>(); v.ADClip = new[] { Clip(1), Clip(2) }; });
        RunTo(2.9f);
        Assert.False(voice.ADSource.isPlaying);
        RunTo(3.2f);
        Assert.True(voice.ADSource.isPlaying);
        Assert.Same(voice.ADClip[0], voice.ADSource.clip);
        RunTo(4.3f);
        Assert.True(voice.ADSource.isPlaying);
        Assert.Same(voice.ADClip[1], voice.ADSource.clip);
        RunTo(6.3f);
        Assert.False(voice.ADSource.isPlaying);
    }

    [Fact]
    public void TheCharacterTakesItsTextureAndShowsOnlyTheChosenParts()
    {
        Texture[] textures = { new Texture2D(4, 4), new Texture2D(4, 4) };
        var dressed = Make<CharDeathStyleManager>(fill: c =>
        {
            c.CharBody = c.gameObject.AddComponent<Renderer>();
            c.CharBodyParts = new[] { Make<Renderer>(), Make<Renderer>(), Make<Renderer>(), Make<Renderer>(), Make<Renderer>() };
            // Part 0 starts disabled so the expected true at index 0 proves the script turns parts
            // on, not only off.
            c.CharBodyParts[0].enabled = false;
            (c.CharTextures, c.CharTextureNum, c.Amameh, c.Gun) = (textures, 1, true, true);
        });
        var plain = Make<CharDeathStyleManager>(fill: c =>
        {
            c.CharBody = c.gameObject.AddComponent<Renderer>();
            c.CharBody.material.mainTexture = textures[0];
            c.CharBodyParts = new[] { Make<Renderer>(), Make<Renderer>(), Make<Renderer>(), Make<Renderer>(), Make<Renderer>() };
            // With no textures to choose from, the plain character keeps the texture set just
            // above, textures[0].
            c.CharTextures = new Texture[0];
        });
        Engine.Step(1 / 60f);
        Assert.Same(textures[1], dressed.CharBody.material.mainTexture);
        Assert.Same(textures[0], plain.CharBody.material.mainTexture);
        Assert.Equal(new[] { true, false, false, false, true }, System.Array.ConvertAll(dressed.CharBodyParts, part => part.enabled));
        Assert.DoesNotContain(true, System.Array.ConvertAll(plain.CharBodyParts, part => part.enabled));
    }

    [Fact]
    public void TheMobileControlRigShowsItsControlsAndMakesOneEventSystem()
    {
        var rig = new GameObject("Rig");
        rig.SetActive(false);
        var control = new GameObject("Joystick");
        control.transform.SetParent(rig.transform);
        control.SetActive(false);
        rig.AddComponent<MobileControlRig>();
        rig.SetActive(true);
        // The child was switched off by itself, so being active in the hierarchy now means the
        // rig's script turned it on when the rig was activated.
        Assert.True(control.activeInHierarchy);
        Engine.Step(1 / 60f);
        var eventSystem = Object.FindObjectOfType<EventSystem>();
        Assert.Equal("EventSystem", eventSystem.gameObject.name);
        Assert.NotNull(eventSystem.GetComponent<StandaloneInputModule>());

        new GameObject("Rig2").AddComponent<MobileControlRig>();
        Engine.Step(1 / 60f);
        eventSystem.gameObject.SetActive(false);
        // Deactivating the first event system leaves none for FindObjectOfType, which only sees
        // active objects, so the second rig did not add another.
        Assert.Null(Object.FindObjectOfType<EventSystem>());
    }
}
