/*
 * Drives the game scenes through the Play helper and checks gameplay from the text that Look
 * returns: gesture matching, drawing, wave popups and sizes, scoring, death, pause, power-ups,
 * backgrounds, camera limits and ground scrolling. Each test builds its own Play, often through
 * Play.Campaign or EndlessRound, moves time on with Do("wait ...") and then reads Look, Pref or
 * Enemies. Two helpers are shared. BombWave clears a wave by firing the bomb event until the
 * CompleteText line changes. EndlessRound restarts an endless game until its first round has no
 * King or Dragon and enough enemies are on screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class GameTests
{
    // Bombs every enemy as it comes until the popup shows; returns the kills and the popup.
    private static int BombWave(Play play, out string sLook)
    {
        int nKills = 0;
        sLook = play.Look();
        // The popup is detected as a change in the CompleteText line, so whatever that line reads
        // at the start is only the baseline.
        string sBefore = Play.Line(sLook, "CompleteText");
        while (Play.Line(sLook, "CompleteText") == sBefore)
        {
            // Stops a wave that never ends: the test fails once game time reaches 200 seconds,
            // with the last look as the message.
            Assert.True(Time.time < 200.0f, sLook);
            // Counts the enemies on screen before each bomb; callers assert this sum as the wave
            // size, for example 20 for campaign phase 2.
            nKills += play.Enemies().Count;
            Play.Controller().OnPowerUpEvent(PowerUpEnum.BOMB);
            play.Do("wait 0.2");
            sLook = play.Look();
        }
        return nKills;
    }

    /// <summary>
    /// Each template is given as screen points in both directions. The last two rows are a looping
    /// scribble and a stroke of only a few pixels, and both must come out UNKNOWN.
    /// </summary>
    [Theory]
    [InlineData("700,800 1100,800 700,400 1100,400", GestureEnum.Z)]
    [InlineData("1100,400 700,400 1100,800 700,800", GestureEnum.Z)]
    [InlineData("700,800 700,400 1100,400 1100,800", GestureEnum.U)]
    [InlineData("1100,800 1100,400 700,400 700,800", GestureEnum.U)]
    [InlineData("600,300 900,600 1200,300", GestureEnum.WEDGE)]
    [InlineData("1200,300 900,600 600,300", GestureEnum.WEDGE)]
    [InlineData("1200,800 800,500 1200,200", GestureEnum.LESS_THAN)]
    [InlineData("1200,200 800,500 1200,800", GestureEnum.LESS_THAN)]
    [InlineData("700,800 1100,500 700,200", GestureEnum.GREATER_THAN)]
    [InlineData("700,200 1100,500 700,800", GestureEnum.GREATER_THAN)]
    [InlineData("400,500 800,500 1200,500", GestureEnum.HORIZONTAL)]
    [InlineData("1200,500 800,500 400,500", GestureEnum.HORIZONTAL)]
    [InlineData("900,200 900,500 900,800", GestureEnum.VERTICAL)]
    [InlineData("900,800 900,500 900,200", GestureEnum.VERTICAL)]
    [InlineData("500,500 900,900 1300,500 900,100 500,500 900,900 1300,500", GestureEnum.UNKNOWN)]
    [InlineData("900,500 905,502", GestureEnum.UNKNOWN)]
    public void BrushRecognisesEachTemplateEitherWayAndRejectsScribbles(string sStroke, GestureEnum eGesture)
    {
        new Play("main", "GameMode=1");
        // Turns each "x,y" screen pair into a world point through the main camera, so the path
        // given to HashGesture is in world coordinates.
        List<Vector3> path = sStroke.Split(' ').Select(p => p.Split(','))
            .Select(p => Camera.main.ScreenToWorldPoint(new Vector3(float.Parse(p[0]), float.Parse(p[1]), 0.0f))).ToList();
        Brush brush = Play.Controller().m_Brush.GetComponent<Brush>();
        Assert.Equal(eGesture, brush.MatchGesture(brush.HashGesture(path)));
    }

    [Fact]
    public void DrawingShowsALineAndSendsTheGestureEitherWay()
    {
        Play play = Play.Campaign(0);
        play.Do("wait 4");
        // Campaign phase 0 holds one enemy with three symbols, and a stroke removes the rightmost
        // one, WEDGE.
        Assert.Equal("HORIZONTAL VERTICAL WEDGE", string.Join(" ", play.Enemies().Single().m_aSymbols));
        // Each pointer event runs in its own frame of Game.FRAME_TIME, so the brush sees the
        // begin, each drag and the end separately.
        Engine.Frame(Game.FRAME_TIME, () => Engine.Pointer(EventTriggerType.BeginDrag, new Vector2(1200, 300)));
        Engine.Frame(Game.FRAME_TIME, () => Engine.Pointer(EventTriggerType.Drag, new Vector2(900, 600)));
        // After one drag the line already has two points, the begin point and the drag point.
        Assert.Contains("Brush: line of 2 points", play.Look());
        Engine.Frame(Game.FRAME_TIME, () => Engine.Pointer(EventTriggerType.Drag, new Vector2(600, 300)));
        Engine.Frame(Game.FRAME_TIME, () => Engine.Pointer(EventTriggerType.EndDrag, new Vector2(600, 300)));
        // Ending the drag removes the brush line and sends the wedge, which takes the last symbol
        // off the enemy.
        Assert.DoesNotContain("Brush", play.Look());
        Assert.Equal("HORIZONTAL VERTICAL", string.Join(" ", play.Enemies().Single().m_aSymbols));
        // A scribble is UNKNOWN and HORIZONTAL is not the current last symbol, so neither stroke
        // changes the enemy.
        play.Do("draw 500,500 900,900 1300,500 900,100 500,500 900,900 1300,500");
        play.Draw("HORIZONTAL");
        Assert.Equal("HORIZONTAL VERTICAL", string.Join(" ", play.Enemies().Single().m_aSymbols));
        play.Do("draw 900,800 900,500 900,200");
        Assert.Equal("HORIZONTAL", play.Enemies().Single().m_aSymbols.Single());
    }

    [Fact]
    public void CampaignWaveEndsWithItsPopupAndTheNextWaveFollows()
    {
        // Phase 1 is played until its completion popup shows; that popup names the next round as
        // well.
        Play play = Play.Campaign(1);
        string sLook = play.PlayUntil("CompleteText");
        Assert.Contains("CompleteText: \"Round 1 Complete!\"", sLook);
        Assert.Contains("RoundStartText: \"Round 2 Start!\"", sLook);
        Assert.Contains("WaveProgress: fill 1.00", sLook);
        // Checks the whole history: no phase 1 enemy ever showed the LESS_THAN, GREATER_THAN, U or
        // Z symbols.
        Assert.DoesNotMatch("enemy .*(LESS_THAN|GREATER_THAN| U | Z )", play.m_History.ToString());
        // Three seconds after the popup the next wave has begun and its progress bar is back to
        // zero.
        play.Do("wait 3");
        Assert.Contains("WaveProgress: fill 0.00", play.Look());
        play.WaitUntil("enemy ");
        play.Hit();
        play.Hit();
        play.Hit();
        // The next wave is phase 2, which the theory below sizes at 20, so each kill adds 0.05;
        // three hits finish one or two enemies.
        Assert.Matches("WaveProgress: fill 0.(05|10)", play.Look());
    }

    /// <summary>
    /// Each row pairs a campaign phase with its two popups, its wave size and the pref its
    /// completion unlocks. Phase 2 leads into the boss and has 20 enemies.
    /// </summary>
    [Theory]
    [InlineData(0, "Tutorial Complete!", "Stage 1 Start!", 1, null)]
    [InlineData(2, "Round 2 Complete!", "Boss Start!", 20, null)]
    [InlineData(3, "Stage 1 Complete!", "Stage 2 Start!", 1, "Stage2Unlocked")]
    [InlineData(6, "Stage 2 Complete!", "Stage 3 Start!", 1, "Stage3Unlocked")]
    [InlineData(9, "Stage 3 Complete!", "Stage 4 Start!", 1, "Stage4Unlocked")]
    public void CampaignPopupWaveSizeAndUnlockFollowThePhase(int nPhase, string sComplete, string sStart, int nSize, string sUnlock)
    {
        Play play = Play.Campaign(nPhase);
        Assert.Equal(nSize, BombWave(play, out string sLook));
        Assert.Contains("CompleteText: \"" + sComplete + "\"", sLook);
        Assert.Contains("RoundStartText: \"" + sStart + "\"", sLook);
        // Waits past the popup so that the next phase starts and its prefs are written.
        play.Do("wait 4.1");
        // When the row has an unlock key, that pref must read 1; when it has none, the assert
        // compares null with null and always passes.
        Assert.Equal(sUnlock == null ? null : "1", sUnlock == null ? null : play.Pref(sUnlock));
        // StartPhase moves on only at a stage end (the rows with an unlock). Elsewhere it stays at
        // the completed phase, for example 2 before the boss.
        Assert.Equal(sUnlock == null ? nPhase.ToString() : (nPhase + 1).ToString(), play.Pref("StartPhase"));
    }

    [Fact]
    public void TutorialTeachesTheShapesThenTheBombAndIsSkippedLater()
    {
        // Enters through stage select with no TutorialComplete pref, so stage 1 opens with the
        // tutorial enemy.
        Play play = new Play("PhaseSelect");
        play.Do("click Stage1");
        play.Do("wait 4");
        Play.Enemy tutorial = play.Enemies().Single();
        Assert.Equal("HORIZONTAL VERTICAL WEDGE", string.Join(" ", tutorial.m_aSymbols));
        Assert.Contains("\"How To Play:\" \"Draw the rightmost shape\"", play.Look());
        // Shapes are drawn from the right end of the symbol list, as the hint asks.
        play.Draw("WEDGE");
        Assert.Contains("\"Keep drawing the next shape to vanquish the monster\"", play.Look());
        play.Draw("VERTICAL");
        play.Draw("HORIZONTAL");
        // Killing the tutorial enemy drops a bomb power-up, and the hint switches to the text
        // about bags.
        play.Do("wait 2");
        string sLook = play.Look();
        Assert.Contains("\"Bags drop items\\nTap on an item to use it\"", sLook);
        Assert.Contains("power-up Bomb(Clone)", sLook);
        // Unlike the sack drop in the power-up test, which is gone within five seconds, the
        // tutorial bomb can still be tapped after ten.
        play.Do("wait 10");
        play.Do("tap Bomb");
        // Tapping the bomb finishes the tutorial and saves TutorialComplete=1.
        Assert.Equal("1", play.Pref("TutorialComplete"));
        Assert.Contains("CompleteText: \"Tutorial Complete!\"", play.Look());
        play.Do("wait 4.1");
        Assert.DoesNotContain("enemy Tutorial", play.WaitUntil("enemy "));
        // With TutorialComplete already set, stage 1 goes straight to ordinary enemies.
        play = new Play("PhaseSelect", "TutorialComplete=1");
        play.Do("click Stage1");
        Assert.DoesNotContain("enemy Tutorial", play.WaitUntil("enemy "));
    }

    // An endless game whose first round is not a boss round, once nEnemies show.
    private static Play EndlessRound(int nEnemies)
    {
        Play play = new Play("main", "GameMode=1");
        while (true)
        {
            string sLook = play.Look();
            // A King or Dragon on screen marks a boss round. That game is thrown away and a new
            // one started, so the returned game always opens on a normal round.
            if (sLook.Contains("enemy King") || sLook.Contains("enemy Dragon"))
            {
                play = new Play("main", "GameMode=1");
            }
            else if (play.Enemies().Count >= nEnemies)
            {
                return play;
            }
            // Polls every half second, with no time limit, until at least nEnemies are present.
            play.Do("wait 0.5");
        }
    }

    [Fact]
    public void EndlessScoresEachStrokeAndShowsTheAddedPoints()
    {
        // Endless can be entered from the menu only with EndlessUnlocked set, and its score starts
        // at 0.
        Play play = new Play("MainMenu", "EndlessUnlocked=1");
        play.Do("click Endless");
        Assert.Contains("Score: \"0\"", play.Look());
        play = EndlessRound(1);
        string sLook = play.Look();
        // Keeps hitting until a stroke kills something and the added-score text appears.
        while (!sLook.Contains("AddScoreText(Clone)"))
        {
            Assert.NotNull(play.Hit());
            sLook = play.Look();
        }
        // A stroke that kills k enemies scores 10·k², so one, two or three kills give 10, 40 or
        // 90, with the multiplier shown from two kills on.
        Assert.Matches("Score: \"(10|40|90)\"", sLook);
        Assert.Matches("AddScoreText\\(Clone\\): \"\\+(10|40 \\(2X\\)|90 \\(3X\\))\"", sLook);
        // The added-score text removes itself within 1.1 seconds.
        play.Do("wait 1.1");
        Assert.DoesNotContain("AddScoreText", play.Look());
    }

    [Fact]
    public void EndlessScoreGrowsWithTheSquareOfKillsAndRoundsAddABonus()
    {
        Play play = EndlessRound(3);
        // Sets every live HitSymbol to U, so one stroke hits all three enemies at once.
        foreach (HitSymbol symbol in Engine.Live().Select(o => o.GetComponent<HitSymbol>()).Where(s => s != null))
        {
            symbol.SetHitType(GestureEnum.U);
        }
        play.Draw("U");
        play.Draw("U");
        // Two U strokes kill nothing yet, so the score is still 0.
        Assert.Contains("Score: \"0\"", play.Look());
        // The third stroke kills all three together: 10 × 3² = 90, shown as "+90 (3X)".
        string sLook = play.Draw("U") + play.Look();
        Assert.Contains("AddScoreText(Clone): \"+90 (3X)\"", sLook);
        Assert.Contains("Score: \"90\"", sLook);
        // Bombed kills add no score, but finishing round 1 adds a 100 point bonus, so 90 becomes
        // 190.
        BombWave(play, out sLook);
        Assert.Contains("CompleteText: \"Round 1 Complete!\"", sLook);
        Assert.Contains("RoundStartText: \"Round 2 Start!\"", sLook);
        Assert.Contains("BonusText: \"+100 Points\"", sLook);
        Assert.Contains("Score: \"190\"", sLook);
    }

    [Fact]
    public void EndlessRoundsGrowEveryTwoRounds()
    {
        List<int> sizes = new List<int>();
        Play play = new Play("main", "GameMode=1");
        // Records the sizes of three rounds in a row and starts over whenever a boss round
        // appears.
        while (sizes.Count < 3)
        {
            string sLook = play.WaitUntil("enemy ");
            if (sLook.Contains("enemy King") || sLook.Contains("enemy Dragon"))
            {
                play = new Play("main", "GameMode=1");
                sizes.Clear();
                continue;
            }
            sizes.Add(BombWave(play, out sLook));
            // Waits out the popup so that the next round has begun before the next WaitUntil.
            play.Do("wait 3");
        }
        // The sizes read 10, 11, 11: a step of one from round 2, held for two rounds.
        Assert.Equal(new[] { 10, 11, 11 }, sizes);
    }

    [Fact]
    public void DeathStopsAllSavesAndOpensTheSummary()
    {
        Play play = Play.Campaign(1);
        string sLook = play.Look();
        string sGround = Play.Line(sLook, "Ground1");
        // Samples every 0.1 seconds until Ground1 has stopped moving while an enemy is on screen.
        // This is the moment of death, since dying stops the scrolling.
        while (Play.Line(sLook, "Ground1") != sGround || !sLook.Contains("enemy "))
        {
            sGround = Play.Line(sLook, "Ground1");
            play.Do("wait 0.1");
            sLook = play.Look();
        }
        // Death saves the phase and the kill count straight away.
        Assert.Equal("1", play.Pref("LastPhase"));
        Assert.NotNull(play.Pref("EnemiesKilled"));
        string sEnemies = string.Join(" ", play.Enemies().Select(e => e.m_dX + "," + e.m_dY));
        play.Do("wait 1.5");
        // For 1.5 seconds after death, the enemies stay exactly where they were.
        Assert.Equal(sEnemies, string.Join(" ", play.Enemies().Select(e => e.m_dX + "," + e.m_dY)));
        play.Do("wait 0.6");
        // The summary scene opens about two seconds after death (1.5 + 0.6).
        Assert.Contains("scene CampaignSummary", play.Look());
        play = EndlessRound(1);
        play.WaitUntil("scene EndlessSummary");
        // In endless mode the saved keys carry the Endless prefix, and the score is 0 because no
        // stroke was drawn.
        Assert.Equal("1", play.Pref("EndlessLastPhase"));
        Assert.Equal("0", play.Pref("EndlessScore"));
        Assert.NotNull(play.Pref("EndlessEnemiesKilled"));
    }

    [Fact]
    public void PauseStopsTimeAndResumesTheSlowDown()
    {
        Play play = Play.Campaign(1);
        play.WaitUntil("enemy ");
        play.Do("click Pause");
        string sLook = play.Look();
        Assert.Contains("LevelSelect: button", sLook);
        Assert.Contains("MainMenu: button", sLook);
        Assert.Contains("Pause: button image Resume", sLook);
        play.Do("wait 1");
        // While paused, a whole second of waiting changes nothing in the look.
        Assert.Equal(sLook, play.Look());
        play.Do("key escape");
        sLook = play.Look();
        Assert.DoesNotContain("LevelSelect", sLook);
        Assert.Contains("Pause: button image Pause", sLook);
        play.Do("wait 0.5");
        // After resuming, the enemy line changes within half a second, so enemies move again.
        Assert.NotEqual(Play.Line(sLook, "enemy "), Play.Line(play.Look(), "enemy "));
        Play.Drop(PowerUpEnum.TIME);
        play.Do("tap PowerUp");
        play.Do("key escape");
        // Pausing during the TIME power-up sets timeScale to 0, and resuming returns it to the 0.5
        // slowdown, not to 1.
        Assert.Equal(0.0f, Time.timeScale);
        play.Do("click Pause");
        Assert.Equal(0.5f, Time.timeScale);
        play.Do("click Pause");
        play.Do("click MainMenu");
        Assert.Contains("scene MainMenu", play.Look());
        // Leaving for the main menu puts timeScale back to 1.
        Assert.Equal(1.0f, Time.timeScale);
        play = Play.Campaign(1);
        // Escape opens the pause menu, just as the Pause button does.
        play.Do("key escape");
        play.Do("click LevelSelect");
        Assert.Contains("scene PhaseSelect", play.Look());
    }

    [Fact]
    public void SacksCrossOrDropAPowerUpThatWorksWhenTapped()
    {
        Play play = Play.Campaign(0);
        // An untouched sack crosses the screen in just over six seconds and drops nothing.
        GameObject sack = Play.Spawn(GameController.EnemyEnum.SACK, 1);
        play.Do("wait 3");
        Assert.Matches("enemy SackEnemy\\(Clone\\) at \\(-?[0-9]\\.", play.Look());
        play.Do("wait 3.1");
        Assert.DoesNotContain("SackEnemy", play.Look());
        Assert.DoesNotContain("power-up", play.Look());
        sack = Play.Spawn(GameController.EnemyEnum.SACK, 1);
        play.Do("wait 1");
        // Three HORIZONTAL gestures sent straight to the sack make it drop a power-up, which
        // disappears within five seconds.
        for (int i = 0; i < 3; i++)
        {
            sack.GetComponent<IEnemy>().OnGestureEvent(GestureEnum.HORIZONTAL);
        }
        play.Do("wait 0.1");
        Assert.Contains("power-up PowerUp(Clone)", play.Look());
        play.Do("wait 5");
        Assert.DoesNotContain("power-up", play.Look());

        // After the shield is tapped, a blob reaches it. The shield, the blob and a smoke effect
        // all go, and the tutorial enemy remains.
        Play.Drop(PowerUpEnum.SHIELD);
        play.Do("tap PowerUp");
        Assert.Contains("Shield: sprite Shield", play.Look());
        Play.Spawn(GameController.EnemyEnum.BLOB, 1);
        play.WaitUntil("Smoke(Clone)", 20);
        string sLook = play.Look();
        Assert.DoesNotContain("Shield", sLook);
        Assert.DoesNotContain("BlobEnemy", sLook);
        Assert.Contains("enemy TutorialEnemy", sLook);
        // The bomb removes every enemy, the tutorial enemy included, and leaves an explosion.
        Play.Drop(PowerUpEnum.BOMB);
        play.Do("tap PowerUp");
        sLook = play.Look();
        Assert.DoesNotContain("enemy ", sLook);
        Assert.Contains("Explosion(Clone): particles", sLook);
        // The TIME power-up halves timeScale for about ten seconds, then returns it to 1.
        Play.Drop(PowerUpEnum.TIME);
        play.Do("tap PowerUp");
        Assert.Contains("ClockParticles: particles", play.Look());
        Assert.Equal(0.5f, Time.timeScale);
        play.Do("wait 10.1");
        Assert.DoesNotContain("ClockParticles", play.Look());
        Assert.Equal(1.0f, Time.timeScale);
    }

    [Fact]
    public void RagePowerUpDropsAndAddsTenEnemiesToTheWave()
    {
        Play play = Play.Campaign(1);
        HashSet<PowerUpEnum> dropped = new HashSet<PowerUpEnum>();
        // Kills forty sacks and records the type of each drop. Each drop is destroyed so the next
        // one is seen on its own, and RAGE must appear among them.
        for (int i = 0; i < 40; i++)
        {
            Play.Spawn(GameController.EnemyEnum.SACK, 1).GetComponent<IEnemy>().KillEnemy();
            play.Do("wait 0.05");
            foreach (GameObject obj in Engine.Live().Where(o => o.GetComponent<PowerUp>() != null).ToList())
            {
                dropped.Add(obj.GetComponent<PowerUp>().GetPowerUpType());
                UnityEngine.Object.Destroy(obj);
            }
        }
        Assert.Contains(PowerUpEnum.RAGE, dropped);
        play = Play.Campaign(1);
        Play.Drop(PowerUpEnum.RAGE);
        play.Do("tap PowerUp");
        Assert.Contains("RageParticles(Clone): particles", play.Look());
        // With rage active, BombWave counts 30 kills in phase 1.
        Assert.Equal(30, BombWave(play, out string sLook));
    }

    [Theory]
    [InlineData(1, "Normal")]
    [InlineData(4, "Starry_Night")]
    [InlineData(7, "Haunted_Night")]
    [InlineData(10, "Blossom")]
    [InlineData(12, "Boss")]
    public void BackgroundFollowsThePhase(int nPhase, string sBackground)
    {
        // Stages start at phases 1, 4, 7 and 10, and 12 is the boss.
        Assert.Contains("background " + sBackground, Play.Campaign(nPhase).Look());
    }

    /// <summary>
    /// A size of 5 is kept as it is, while 3 and 10 are moved to 4.89 and 7.31 to keep the
    /// half-width between its limits.
    /// </summary>
    [Theory]
    [InlineData(3.0f, "4.89")]
    [InlineData(5.0f, "5.00")]
    [InlineData(10.0f, "7.31")]
    public void CameraKeepsItsHalfWidthBetweenLimits(float dSize, string sSize)
    {
        // PhaseSelect is built with the default builder. The new builder then sets the camera size
        // after each scene is built, so the stage starts with dSize.
        Engine.SceneBuilder = null;
        Play play = new Play("PhaseSelect");
        Engine.SceneBuilder = sScene =>
        {
            Scenes.Build(sScene);
            Camera.main.orthographicSize = dSize;
        };
        play.Do("click Stage1");
        Assert.Contains("camera size " + sSize, play.Look());
    }

    [Fact]
    public void GroundScrollsAndWrapsAndEffectsRemoveThemselves()
    {
        Play play = Play.Campaign(0);
        play.Do("wait 1");
        // One second in, Ground1 sits at x = -4.13.
        Assert.Contains("Ground1: sprite Ground at (-4.13, -5.00)", play.Look());
        play.Do("wait 5");
        string sLook = play.Look();
        // Five seconds later Ground1 is 20 units to the right, having wrapped, and Ground2 has
        // taken the old spot.
        Assert.Contains("Ground1: sprite Ground at (15.87, -5.00)", sLook);
        Assert.Contains("Ground2: sprite Ground at (-4.13, -5.00)", sLook);
        play.Draw("WEDGE");
        play.Draw("VERTICAL");
        play.Draw("HORIZONTAL");
        sLook = play.Look();
        Assert.Contains("Smoke(Clone)", sLook);
        Assert.Contains("Spirit(Clone)", sLook);
        // Smoke removes itself within 1.1 seconds, and the spirit within a further 4.1.
        play.Do("wait 1.1");
        Assert.DoesNotContain("Smoke(Clone)", play.Look());
        play.Do("wait 4.1");
        Assert.DoesNotContain("Spirit(Clone)", play.Look());
    }
}
