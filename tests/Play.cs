using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's scene is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's commands, as a person would: reads the screen with look
/// and draws the rightmost symbol.
/// </summary>
public class Play
{
    // Screen strokes for each gesture, as the README lists them.
    public static readonly Dictionary<string, string> Strokes = new Dictionary<string, string>
    {
        { "HORIZONTAL", "400,500 800,500 1200,500" },
        { "VERTICAL", "900,200 900,500 900,800" },
        { "WEDGE", "600,300 900,600 1200,300" },
        { "LESS_THAN", "1200,800 800,500 1200,200" },
        { "GREATER_THAN", "700,800 1100,500 700,200" },
        { "U", "700,800 700,400 1100,400 1100,800" },
        { "Z", "700,800 1100,800 700,400 1100,400" },
    };

    public Game m_Game;
    // Every screen that PlayUntil and WaitUntil looked at.
    public StringBuilder m_History = new StringBuilder();
    public string m_sPrefsFile = Path.GetTempFileName();

    // Starts at sScene with these PlayerPrefs lines (key=value).
    public Play(string sScene, params string[] aPrefs)
    {
        File.WriteAllLines(m_sPrefsFile, aPrefs);
        m_Game = new Game(m_sPrefsFile, sScene);
    }

    public static Play Campaign(int nPhase, params string[] aPrefs)
    {
        return new Play("main", aPrefs.Concat(new[] { "GameMode=0", "StartPhase=" + nPhase }).ToArray());
    }

    public string Do(string sCommand)
    {
        return m_Game.Do(sCommand);
    }

    public string Look()
    {
        string sLook = Do("look");
        m_History.Append(sLook);
        return sLook;
    }

    public string Draw(string sGesture)
    {
        return Do("draw " + Strokes[sGesture]);
    }

    public string Pref(string sKey)
    {
        return File.ReadAllLines(m_sPrefsFile).Select(l => l.Split('=')).Where(p => p[0] == sKey).Select(p => p[1]).FirstOrDefault();
    }

    public static string Line(string sLook, string sStart)
    {
        return sLook.Split('\n').FirstOrDefault(l => l.StartsWith(sStart));
    }

    public static GameController Controller()
    {
        return GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    // Drops a power-up of that kind as a killed sack does, at the middle of the screen.
    public static PowerUp Drop(PowerUpEnum eType)
    {
        GameObject prefab = Controller().m_EnemyPrefabs[(int)GameController.EnemyEnum.SACK].GetComponent<SackEnemy>().m_PowerUpPrefab;
        PowerUp powerUp = UnityEngine.Object.Instantiate(prefab, new Vector3(), Quaternion.identity).GetComponent<PowerUp>();
        powerUp.SetPowerUpType(eType);
        return powerUp;
    }

    // Spawns an enemy as GameController.Update does.
    public static GameObject Spawn(GameController.EnemyEnum eEnemy, int nDifficulty)
    {
        GameObject enemy = UnityEngine.Object.Instantiate(Controller().m_EnemyPrefabs[(int)eEnemy]);
        enemy.GetComponent<IEnemy>().InitHitList(nDifficulty);
        return enemy;
    }

    public List<Enemy> Enemies()
    {
        return Look().Split('\n').Where(l => l.StartsWith("enemy ")).Select(l => new Enemy(l)).ToList();
    }

    // Draws the gesture that clears the rightmost symbol of the most enemies and returns what it
    // printed; null if no symbol shows.
    public string Hit()
    {
        List<string> targets = Enemies().Select(e => e.Target()).Where(s => s != null).ToList();
        if (targets.Count == 0)
        {
            return null;
        }
        return Draw(targets.GroupBy(s => s).OrderByDescending(g => g.Count()).First().Key);
    }

    // Plays (drawing, else waiting) until the screen shows sText, at most dSeconds of game time.
    public string PlayUntil(string sText, float dSeconds = 120.0f)
    {
        float dEnd = Time.time + dSeconds;
        string sLook = Look();
        while (!sLook.Contains(sText))
        {
            Assert.True(Time.time < dEnd, "never showed " + sText + " in\n" + sLook);
            if (Hit() == null)
            {
                Do("wait 0.2");
            }
            sLook = Look();
        }
        return sLook;
    }

    // Waits (in steps of 0.1 s) until the screen shows sText, at most dSeconds.
    public string WaitUntil(string sText, float dSeconds = 30.0f)
    {
        float dEnd = Time.time + dSeconds;
        string sLook = Look();
        while (!sLook.Contains(sText))
        {
            Assert.True(Time.time < dEnd, "never showed " + sText + " in\n" + sLook);
            Do("wait 0.1");
            sLook = Look();
        }
        return sLook;
    }

    public class Enemy
    {
        public string m_sName;
        public float m_dX;
        public float m_dY;
        public string[] m_aSymbols;
        public string[] m_aParts;

        // enemy NAME at (X, Y) [alpha A]: SYMBOLS | PARTS
        public Enemy(string sLine)
        {
            Match match = Regex.Match(sLine, @"^enemy (\S+) at \((\S+), (\S+)\)[^:]*: (.*) \| ?(.*)$");
            m_sName = match.Groups[1].Value;
            m_dX = float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            m_dY = float.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
            m_aSymbols = match.Groups[4].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            m_aParts = match.Groups[5].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        // The gesture to draw at this enemy: its rightmost symbol, or for the king ghost the
        // symbol over the king.
        public string Target()
        {
            if (m_sName.StartsWith("KingGhost"))
            {
                int nKing = Array.IndexOf(m_aParts, "KingGhost");
                return m_aSymbols.Length == 3 && m_aSymbols[nKing] != "-" ? m_aSymbols[nKing] : null;
            }
            return m_aSymbols.LastOrDefault(s => s != "-");
        }
    }
}
