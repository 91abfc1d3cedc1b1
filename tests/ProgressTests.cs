/*
 * Checks that progress written by Save comes back in a newly made controller, and that Load leaves
 * the fields as they are when the file is broken. It also checks that after a scene load only the
 * first controller remains, and that it is the static control.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : World
{
    [Fact]
    public void ProgressFileIsSavedAndLoadedBackAndTheFirstControllerIsKept()
    {
        var first = Make<GlobalController>("GlobalController");
        first.coinCount = 750;
        first.purchasedVehicle3 = true;
        first.purchasedHealth2 = true;
        first.Level4StarsHard = 2;
        first.selectedHealthIndex = 4;
        first.EffectVolume = 0.25f;
        first.NewGame = true;
        first.Save();

        // The new controller reads the file when it is created, so its fields match what the first
        // one saved.
        var copy = Make<GlobalController>("GlobalController");
        Assert.Equal((750, true, true, 2, 4, 0.25f, true),
            (copy.coinCount, copy.purchasedVehicle3, copy.purchasedHealth2, copy.Level4StarsHard, copy.selectedHealthIndex, copy.EffectVolume, copy.NewGame));

        // The file is cut off partway through, so Load fails and coinCount stays at 5.
        File.WriteAllText(Path.Combine(dataPath, "playerInfo.dat"), "{\"coinCount\": oops");
        first.coinCount = 5;
        first.Load();
        Assert.Equal(5, first.coinCount);

        Engine.Step(1 / 60f);
        SceneManager.LoadScene("Level1");
        Assert.True(first);
        Assert.False(copy);
        Assert.Same(first, GlobalController.control);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }
}
