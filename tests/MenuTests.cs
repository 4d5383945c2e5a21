/*
 * Checks the menu scenes by starting Play in each one with preset prefs and reading Look and the
 * saved prefs. It covers main menu locks and audio, stage select, the comic intro, both summary
 * screens, the campaign end and the music object shared across scenes. One test runs the game
 * assembly as a separate dotnet process and feeds it commands on standard input, to prove that
 * escape on the main menu ends the process.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void CampaignLeadsToPhaseSelect()
    {
        Play play = new Play("MainMenu");
        Assert.Contains("scene MainMenu", play.Look());
        play.Do("click Campaign");
        Assert.Contains("scene PhaseSelect", play.Look());
    }

    [Fact]
    public void MainMenuLocksEndlessUntilUnlockedAndExitQuits()
    {
        // MuteEnabled=1 alone leaves endless locked under the smoke cover and shows the audio-off
        // image.
        string sLook = new Play("MainMenu", "MuteEnabled=1").Look();
        Assert.Contains("Endless: button locked\n", sLook);
        Assert.Contains("SmokeCover: sprite Smoke", sLook);
        Assert.Contains("Audio: button image AudioOff", sLook);
        Play play = new Play("MainMenu", "EndlessUnlocked=1");
        sLook = play.Look();
        Assert.Contains("Endless: button\n", sLook);
        Assert.DoesNotContain("SmokeCover", sLook);
        Assert.Contains("Audio: button image AudioOn", sLook);
        play.Do("click Endless");
        sLook = play.Look();
        Assert.Contains("scene main", sLook);
        Assert.Contains("Score: \"0\"", sLook);
        // Endless from the menu saves GameMode=1.
        Assert.Equal("1", play.Pref("GameMode"));
        play.Do("click Pause");
        play.Do("click MainMenu");
        // Of the clicks here, only Exit sets m_bQuit.
        Assert.False(play.m_Game.m_bQuit);
        play.Do("click Exit");
        Assert.True(play.m_Game.m_bQuit);
    }

    [Fact]
    public void EscapeOnTheMainMenuEndsTheProcess()
    {
        // Starts the game assembly with a fresh temp file path as its argument. Escape must end
        // the process before "look" can print a scene, and the exit code must be nonzero.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Game).Assembly.Location + "\" \"" + Path.GetTempFileName() + "\"");
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        Process process = Process.Start(start);
        process.StandardInput.WriteLine("key escape");
        process.StandardInput.WriteLine("look");
        process.StandardInput.Flush();
        // Fails if the process has not exited within 60 seconds.
        Assert.True(process.WaitForExit(60000));
        Assert.DoesNotContain("scene", process.StandardOutput.ReadToEnd());
        Assert.NotEqual(0, process.ExitCode);
    }

    [Fact]
    public void AudioToggleMutesMusicAndEffectsAndIsSaved()
    {
        Play play = new Play("MainMenu");
        // With sound on, a click returns a single ButtonPress line at volume 0.3.
        Assert.Equal("sound ButtonPress 0.3\n", play.Do("click Campaign"));
        play.Do("click Back");
        play.Do("click Audio");
        string sLook = play.Look();
        Assert.Contains("Audio: button image AudioOff", sLook);
        Assert.Contains("music Menu volume 0.00", sLook);
        Assert.Equal("1", play.Pref("MuteEnabled"));
        // Once muted, the same click plays no sound.
        Assert.DoesNotContain("sound", play.Do("click Campaign"));
        play.Do("click Stage1");
        // The mute setting carries over into the game scene.
        Assert.Contains("Audio: button image AudioOff", play.Look());
        play.Do("click Audio");
        sLook = play.Look();
        Assert.Contains("Audio: button image AudioOn", sLook);
        Assert.Contains("music Theme volume 1.00", sLook);
        Assert.Equal("0", play.Pref("MuteEnabled"));
    }

    [Fact]
    public void StageSelectShowsLocksAndStartsTheChosenPhase()
    {
        Play play = new Play("PhaseSelect", "Stage3Unlocked=1");
        string sLook = play.Look();
        Assert.Contains("Stage2: button locked", sLook);
        Assert.Contains("Stage2Text: \"LOCKED\"", sLook);
        Assert.Contains("Stage2Lock: image Lock", sLook);
        Assert.Contains("Stage3: button\n", sLook);
        Assert.Contains("Stage3Text: \"Stage 3\"", sLook);
        Assert.DoesNotContain("Stage3Lock", sLook);
        // A locked stage ignores the click and reports that it is not interactable.
        Assert.Equal("Stage2 is not interactable\n", play.Do("click Stage2"));
        play.Do("click Stage3");
        Assert.Contains("background Haunted_Night", play.Look());
        // Stage 3 starts at phase 7 in campaign mode, GameMode 0.
        Assert.Equal("7", play.Pref("StartPhase"));
        Assert.Equal("0", play.Pref("GameMode"));
        play.Do("click Pause");
        play.Do("click LevelSelect");
        play.Do("click Intro");
        Assert.Contains("scene Introduction", play.Look());
        play.Do("click Skip");
        play.Do("click Back");
        Assert.Contains("scene MainMenu", play.Look());
        play.Do("click Campaign");
        // Escape on stage select goes back to the main menu.
        play.Do("key escape");
        Assert.Contains("scene MainMenu", play.Look());
    }

    [Fact]
    public void ComicEndsBySkipEscapeOrItself()
    {
        Play play = new Play("Introduction");
        // The comic ends by itself between 19.5 and 20.5 seconds, then moves to stage select.
        play.Do("wait 19.5");
        Assert.Contains("scene Introduction", play.Look());
        play.Do("wait 1");
        Assert.Contains("scene PhaseSelect", play.Look());
        play.Do("click Intro");
        // Escape ends the comic at once.
        play.Do("key escape");
        Assert.Contains("scene PhaseSelect", play.Look());
        play.Do("click Intro");
        Assert.Contains("sound ButtonPress", play.Do("click Skip"));
        Assert.Contains("scene PhaseSelect", play.Look());
    }

    /// <summary>
    /// Rows map LastPhase 1, 5 and 9 to levels 1 to 3, and kills of 0, 10 and 20 to the fills shown
    /// once 3.1 seconds have passed.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "Level 1", "0.00")]
    [InlineData(5, 10, "Level 2", "0.50")]
    [InlineData(9, 20, "Level 3", "0.80")]
    public void CampaignSummaryShowsLevelAndFillsToTheRoundsProgress(int nPhase, int nKilled, string sLevel, string sFill)
    {
        Play play = new Play("CampaignSummary", "LastPhase=" + nPhase, "EnemiesKilled=" + nKilled);
        Assert.Contains("Level: \"" + sLevel + "\"", play.Look());
        play.Do("wait 3.1");
        Assert.Contains("LevelProgress: fill " + sFill, play.Look());
    }

    [Fact]
    public void CampaignSummaryRetriesOrSelects()
    {
        Play play = new Play("CampaignSummary", "LastPhase=5", "EnemiesKilled=10", "StartPhase=4");
        play.Do("wait 1.5");
        string sFill = Play.Line(play.Look(), "LevelProgress");
        // At 1.5 seconds the bar is still below 0.50 (compared as strings), so it fills over time.
        Assert.True(string.CompareOrdinal(sFill, "LevelProgress: fill 0.50") < 0, sFill);
        play.Do("click Select");
        Assert.Contains("scene PhaseSelect", play.Look());
        play = new Play("CampaignSummary", "LastPhase=5", "StartPhase=4", "GameMode=0");
        // Escape retries from StartPhase 4, whose background is Starry_Night.
        play.Do("key escape");
        Assert.Contains("background Starry_Night", play.Look());
        play.Do("click Pause");
        play.Do("click LevelSelect");
        play.Do("click Stage1");
        Assert.Contains("scene main", play.Look());
    }

    /// <summary>
    /// 500 beats the stored 300 and is saved. 200 does not, so 300 is kept.
    /// </summary>
    [Theory]
    [InlineData(500, "500", "500")]
    [InlineData(200, "500", null)]
    public void EndlessSummaryKeepsTheHighScoreUnlessStrictlyBeaten(int nScore, string sHighScore, string sSaved)
    {
        Play play = new Play("EndlessSummary", "EndlessScore=" + nScore, "EndlessHighScore=300", "EndlessLastPhase=4", "EndlessEnemiesKilled=27");
        string sLook = play.Look();
        Assert.Contains("Score: \"Score: " + nScore + "\"", sLook);
        Assert.Contains("HighScore: \"High Score: " + (sSaved ?? "300") + "\"", sLook);
        // Rounds completed is EndlessLastPhase minus one, so 4 gives 3.
        Assert.Contains("Rounds: \"Rounds Completed: 3\"", sLook);
        Assert.Contains("EnemiesKilled: \"Enemies Killed: 27\"", sLook);
        Assert.Equal(sSaved ?? "300", play.Pref("EndlessHighScore"));
    }

    [Fact]
    public void EndlessSummaryRetriesOrGoesToTheMenu()
    {
        Play play = new Play("EndlessSummary", "GameMode=1");
        // Escape with GameMode=1 retries into a new endless game that starts at score 0.
        play.Do("key escape");
        Assert.Contains("Score: \"0\"", play.Look());
        play = new Play("EndlessSummary");
        play.Do("click MainMenu");
        Assert.Contains("scene MainMenu", play.Look());
        // Without a music object, Retry still starts the game.
        play = new Play("EndlessSummary");
        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("Music"));
        play.Do("wait 0.1");
        play.Do("click Retry");
        Assert.Contains("scene main", play.Look());
    }

    [Fact]
    public void CampaignEndUnlocksEndless()
    {
        Play play = new Play("CampaignEnd");
        // Just opening this scene saves EndlessUnlocked=1.
        Assert.Equal("1", play.Pref("EndlessUnlocked"));
        play.Do("click MainMenu");
        Assert.Contains("Endless: button\n", play.Look());
        play = new Play("CampaignEnd");
        play.Do("key escape");
        Assert.Contains("scene MainMenu", play.Look());
    }

    [Fact]
    public void OneMusicPlayerAcrossScenesWithThemeInTheGame()
    {
        Play play = new Play("MainMenu");
        GameObject music = GameObject.FindGameObjectWithTag("Music");
        Assert.Contains("Music: music Menu volume 1.00", play.Look());
        play.Do("click Campaign");
        // Only one Music object exists, and it is the same object as before the scene change.
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        Assert.Same(music, GameObject.FindGameObjectWithTag("Music"));
        Assert.Contains("music Menu", play.Look());
        play.Do("click Stage2");
        play.Do("click Stage1");
        // In the game scene the same object switches to the Theme track.
        Assert.Contains("music Theme volume 1.00", play.Look());
        Assert.Same(music, GameObject.FindGameObjectWithTag("Music"));
        play.Do("wait 4");
        play.Draw("WEDGE");
        play.Draw("VERTICAL");
        play.Draw("HORIZONTAL");
        play.Do("wait 2");
        // A bomb kill plays EnemyDeath at volume 0.3.
        Assert.Contains("sound EnemyDeath 0.3", play.Do("tap Bomb"));
    }
}
