/*
 * Checks, through the test host's frames and captured console output, that a unit's audio
 * component plays clips from its sets on its first or second AudioSource and that a hurt animation
 * event plays the hit clip. It also checks that the scene loader and the timeout print their scene
 * loads. Each test starts with Host.Reset, so objects from earlier tests are gone.
 */
using UnityEngine;
using Xunit;

public class AudioAndSceneTests
{
    [Fact]
    public void UnitAudioPlaysOneClipOfTheSetOnItsSource()
    {
        Host.Reset();
        GameObject unit = new GameObject("Unit");
        Audio_UnitData audio = unit.AddComponent<Audio_UnitData>();
        audio.Attack = new[] { new AudioClip("Chomp1"), new AudioClip("Chomp2") };
        audio.Hit = new[] { new AudioClip("Ouch") };
        AudioSource source1 = unit.AddComponent<AudioSource>();
        AudioSource source2 = unit.AddComponent<AudioSource>();
        unit.AddComponent<Animator>().AddEvent("Hurt", "StartHitAudio", 0.5f);
        // One frame lets the new components start before any clip is played.
        Play.Frames(1);

        // Twenty tries check that whichever clip of the set is chosen, it is one of the set and
        // lands on the first source.
        for (int i = 0; i < 20; i++)
        {
            audio.PlayAudio1(audio.Attack);
            Assert.Contains(source1.clip, audio.Attack);
        }
        Assert.True(audio.IsAudioSource1Playing());
        audio.PlayAudio2(new AudioClip[0]);
        Assert.False(audio.IsAudioSource2Playing());

        // The hurt clip's animation event reaches the private StartHitAudio, on source 2.
        unit.GetComponent<Animator>().SetTrigger("Hurt");
        // Twenty-five frames stay before the event at 0.5 s (30 frames at 60 a second), so the hit
        // clip has not started; the next ten frames pass it.
        Play.Frames(25);
        Assert.False(audio.IsAudioSource2Playing());
        Assert.Equal("[sound] Unit: Ouch", Play.Output(() => Play.Frames(10)).Trim());
        Assert.Same(audio.Hit[0], source2.clip);
    }

    [Fact]
    public void WithOneAudioSourcePlayAudio2WarnsAndPlaysNothing()
    {
        Host.Reset();
        GameObject unit = new GameObject("Unit");
        Audio_UnitData audio = unit.AddComponent<Audio_UnitData>();
        audio.Death2 = new[] { new AudioClip("Death") };
        AudioSource only = unit.AddComponent<AudioSource>();
        Play.Frames(1);

        Assert.Contains("no audio source", Play.Output(() => audio.PlayAudio2(audio.Death2), true));
        Assert.Null(only.clip);
    }

    [Fact]
    public void SceneLoaderLoadsItsScenes()
    {
        Host.Reset();
        SceneLoader loader = new GameObject("Buttons").AddComponent<SceneLoader>();
        string output = Play.Output(() =>
        {
            loader.LoadVictoryScene();
            loader.LoadDefeatScene();
            loader.LoadGameplayScene();
        });
        Assert.Equal(new[] { "[scene] VICTORYSCENE", "[scene] DEFEATSCENE", "[scene] GAMEPLAYSCENE" }, output.Trim().Split('\n'));
        // Unity's == reports a destroyed object as null, so the loader is expected to be gone
        // after the loads.
        Assert.True(loader == null);
    }

    [Fact]
    public void TimeoutGoesToTheMainMenuAfterThreeSeconds()
    {
        Host.Reset();
        new GameObject("Victory").AddComponent<TimeoutToMainMenu>();
        // Three seconds are 180 frames: nothing prints up to then, and the main-menu load comes
        // within the next 60.
        Assert.Equal("", Play.Output(() => Play.Frames(180)));
        Assert.Equal("[scene] MAINMENUSCENE", Play.Output(() => Play.Frames(60)).Trim());
    }
}
