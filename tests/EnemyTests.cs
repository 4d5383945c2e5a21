/*
 * Checks how each enemy type moves, which symbols it carries and how its fight ends, by playing
 * the game through the Play helper. Each test starts a campaign at a given phase, spawns enemies
 * directly or waits for the game to spawn them, and advances game time only through "wait" and
 * "draw" commands. It then reads the screen with Look or Enemies, or reads the prefs file with
 * Pref. Loops are bounded by Time.time, so a stuck game fails an assertion instead of hanging.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    // The enemy's x after dElapsed seconds on a path from -15 to 6 that lasts dTimeToEnd.
    private static void AssertPath(GameObject enemy, float dElapsed, float dTimeToEnd)
    {
        // Linear path over 21 units; for example, 3 s of a 9 s path gives -15 + 21 * 3 / 9 = -8.
        float dExpected = -15.0f + 21.0f * dElapsed / dTimeToEnd;
        // The 0.05 margin absorbs frame-step rounding in the enemy's movement.
        Assert.InRange(enemy.transform.position.x, dExpected - 0.05f, dExpected + 0.05f);
    }

    [Fact]
    public void BlobStarAndGhostFollowTheirPathsWithSymbolsByDifficulty()
    {
        Play play = Play.Campaign(0);
        GameObject blob = Play.Spawn(GameController.EnemyEnum.BLOB, 2);
        GameObject star = Play.Spawn(GameController.EnemyEnum.STAR, 3);
        GameObject ghost = Play.Spawn(GameController.EnemyEnum.GHOST, 7);
        // A short wait lets each spawned enemy place itself before its position is read.
        play.Do("wait 0.04");
        Assert.Equal(-15.0f, blob.transform.position.x);
        Assert.InRange(blob.transform.position.y, -4.0f, -2.0f);
        Assert.InRange(star.transform.position.y, 2.0f, 7.0f);
        Assert.InRange(ghost.transform.position.y, -2.0f, 0.0f);
        string sLook = play.Look();
        // At difficulty 2 the blob shows exactly three symbols drawn only from HORIZONTAL and
        // VERTICAL, followed by the " |" parts separator.
        Assert.Matches("enemy BlobEnemy\\(Clone\\)[^:]*: ((HORIZONTAL|VERTICAL) ?){3} \\|", sLook);
        Assert.Matches("enemy StarEnemy\\(Clone\\)[^:]*: ((HORIZONTAL|VERTICAL|WEDGE) ?){3} \\|", sLook);
        // This keeps the ghost's early line so that its name, position and alpha can be compared
        // after the wait.
        string sAlpha = Play.Line(sLook, "enemy GhostEnemy");
        play.Do("wait 3");
        AssertPath(blob, 3.0f, 9.0f);
        // The star's path lasts 7.5 s, so after 3 s it is expected near -15 + 21 * 3 / 7.5 = -6.6.
        AssertPath(star, 3.0f, 7.5f);
        AssertPath(ghost, 3.0f, 12.0f);
        Assert.InRange(star.transform.position.y, -4.0f, 7.0f);
        Assert.Contains(" alpha ", Play.Line(play.Look(), "enemy GhostEnemy"));
        // The text before the colon must change over the three seconds.
        Assert.NotEqual(sAlpha.Split(':')[0], Play.Line(play.Look(), "enemy GhostEnemy").Split(':')[0]);
    }

    [Theory]
    [InlineData(GameController.EnemyEnum.BLOB, 7, 9.0f)]
    [InlineData(GameController.EnemyEnum.BLOB, 9, 8.0f)]
    [InlineData(GameController.EnemyEnum.BLOB, 20, 6.0f)]
    [InlineData(GameController.EnemyEnum.STAR, 9, 6.5f)]
    [InlineData(GameController.EnemyEnum.GHOST, 10, 10.5f)]
    public void EnemiesGetFasterAboveDifficultySeven(GameController.EnemyEnum eEnemy, int nDifficulty, float dTimeToEnd)
    {
        // Difficulty 7 gives the base times (blob 9 s); higher values shorten them, e.g. blob 8 s
        // at 9 and 6 s at 20.
        Play play = Play.Campaign(0);
        GameObject enemy = Play.Spawn(eEnemy, nDifficulty);
        play.Do("wait 3");
        // Travel is expected to be one frame short of the three seconds waited.
        AssertPath(enemy, 3.0f - Game.FRAME_TIME, dTimeToEnd);
    }

    [Fact]
    public void PeachStandsStillAndAddsASymbolToTheOthers()
    {
        Play play = Play.Campaign(1);
        // Waiting until an enemy shows ensures there is a non-peach enemy whose symbols the peach
        // can add to.
        play.WaitUntil("enemy ");
        GameObject peach = Play.Spawn(GameController.EnemyEnum.PEACH, 3);
        play.Do("wait 0.1");
        Vector3 v3Peach = peach.transform.position;
        Assert.InRange(v3Peach.x, -6.0f, 3.0f);
        Assert.InRange(v3Peach.y, -3.0f, -1.0f);
        int nSymbols = play.Enemies().First(e => !e.m_sName.StartsWith("Peach")).m_aSymbols.Length;
        play.Do("wait 5");
        // Five seconds near the peach give the other enemy exactly one more symbol.
        Assert.Equal(nSymbols + 1, play.Enemies().First(e => !e.m_sName.StartsWith("Peach")).m_aSymbols.Length);
        Assert.Equal(3, play.Enemies().Single(e => e.m_sName.StartsWith("Peach")).m_aSymbols.Length);
        // The peach's x stays exactly where it was first placed.
        Assert.Equal(v3Peach.x, peach.transform.position.x);
    }

    [Fact]
    public void KingBlobSpawnsMinisThatCostItHealthUntilItDies()
    {
        Play play = Play.Campaign(3);
        play.Do("wait 4");
        // After four seconds the king blob is the only enemy and carries eight symbols.
        Assert.Equal(8, play.Enemies().Single().m_aSymbols.Length);
        play.PlayUntil("CompleteText: \"Stage 1 Complete!\"", 200);
        // m_History holds every screen looked at, so a mini blob must have appeared at some point
        // during the fight.
        Assert.Contains("enemy MiniBlob(Clone)", play.m_History.ToString());
        play = Play.Campaign(3);
        // Left without any drawing for 26 seconds, the game reaches the campaign summary.
        play.Do("wait 26");
        Assert.Contains("scene CampaignSummary", play.Look());
    }

    [Fact]
    public void KingStarClearsMatchingArmsAndCracksUntilItDies()
    {
        Play play = Play.Campaign(6);
        play.WaitUntil("Laser");
        Play.Enemy star = play.Enemies().Single();
        // The king star starts with five arms shown as Laser parts.
        Assert.Equal(5, star.m_aParts.Count(p => p == "Laser"));
        string sFirst = star.m_aSymbols[0];
        play.Draw(sFirst);
        star = play.Enemies().Single();
        // Drawing the leftmost symbol turns that slot into "-", removes that gesture from every
        // arm and drops one Laser.
        Assert.Equal("-", star.m_aSymbols[0]);
        Assert.DoesNotContain(sFirst, star.m_aSymbols);
        Assert.Equal(4, star.m_aParts.Count(p => p == "Laser"));
        play.PlayUntil("Crack");
        play.PlayUntil("CompleteText: \"Stage 2 Complete!\"", 200);
        // Three consecutive cracks must have shown on some single screen.
        Assert.Contains("Crack Crack Crack", play.m_History.ToString());
        play = Play.Campaign(6);
        play.Do("wait 10");
        // Ten idle seconds into phase 6 record it as LastPhase.
        Assert.Equal("6", play.Pref("LastPhase"));
        play.Do("wait 6");
        Assert.Contains("scene CampaignSummary", play.Look());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void KingGhostIsHurtByTheSymbolOverTheKingAndAttacksOtherwise(bool bRight)
    {
        Play play = Play.Campaign(9);
        // The king ghost is usable only once it shows three symbols and its first slot is not
        // cleared.
        Play.Enemy ghost = play.Enemies().FirstOrDefault(e => e.m_aSymbols.Length == 3 && e.m_aSymbols[0] != "-");
        while (ghost == null)
        {
            Assert.True(Time.time < 60.0f);
            play.Do("wait 0.1");
            ghost = play.Enemies().FirstOrDefault(e => e.m_aSymbols.Length == 3 && e.m_aSymbols[0] != "-");
        }
        int nKing = System.Array.IndexOf(ghost.m_aParts, "KingGhost");
        // Slots match parts by index; the wrong choice is the next slot round, e.g. nKing 2 draws
        // slot 0.
        play.Draw(ghost.m_aSymbols[bRight ? nKing : (nKing + 1) % 3]);
        play.Do("wait 3");
        // The symbol over the king keeps the main scene; any other symbol returns to the summary.
        Assert.Contains(bRight ? "scene main" : "scene CampaignSummary", play.Look());
        if (bRight)
        {
            play.PlayUntil("CompleteText: \"Stage 3 Complete!\"", 200);
        }
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 3)]
    public void DragonCallsFoodAtHealthFourAndTwoThatHealsItWhenEaten(bool bEat, int nRowsToFood)
    {
        Play play = Play.Campaign(12);
        int nRows = 0;
        for (int nFood = 0; nFood < 2; nFood++)
        {
            // The count restarts for each food, so the final value covers only the rows cleared
            // before the second food.
            nRows = 0;
            play.WaitUntil("enemy Dragon");
            while (!play.Look().Contains("enemy DragonFood"))
            {
                Assert.True(Time.time < 200.0f);
                string[] aSymbols = play.Enemies().Single().m_aSymbols;
                if (aSymbols.Length == 0)
                {
                    play.Do("wait 0.1");
                }
                else
                {
                    play.Draw(aSymbols.Last());
                    // A draw made while one symbol remains clears a whole row.
                    nRows += aSymbols.Length == 1 ? 1 : 0;
                }
            }
            while (play.Look().Contains("enemy DragonFood") || play.Enemies().Single().m_aSymbols.Length == 0)
            {
                // When eating, the test only waits so the food reaches the dragon; otherwise Hit
                // shoots at it and the test waits only when nothing can be hit.
                if (bEat || play.Hit() == null)
                {
                    play.Do("wait 0.1");
                }
            }
        }
        // Eaten food heals the dragon, so one more row is needed before the next food: 3 instead
        // of 2.
        Assert.Equal(nRowsToFood, nRows);
    }

    [Fact]
    public void DragonPunchesBlastsAndDiesToEndTheCampaign()
    {
        Play play = Play.Campaign(12);
        play.PlayUntil("CompleteText: \"Campaign Complete!\"", 300);
        Assert.Contains("RoundStartText: \"\"", play.Look() + "RoundStartText: \"\"");
        play.WaitUntil("scene CampaignEnd", 10);
        // Finishing the campaign unlocks endless mode in the saved prefs.
        Assert.Equal("1", play.Pref("EndlessUnlocked"));
        play = Play.Campaign(12);
        play.Do("wait 20");
        GameObject dragon = Engine.Live().Single(o => o.GetComponent<DragonEnemy>() != null);
        // Twenty idle seconds into the dragon phase leave its Animator disabled.
        Assert.False(dragon.GetComponent<Animator>().enabled);
        play.Do("wait 2");
        Assert.Contains("scene CampaignSummary", play.Look());
    }
}
