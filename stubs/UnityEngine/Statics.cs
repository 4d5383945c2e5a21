// Stand-in for the Unity engine: Time, Input, Screen, PlayerPrefs (ints in a key=value text file)
// and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        // Advances by each frame's time times timeScale.
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1.0f;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        // True during the one frame after Engine.PressEscape.
        public static bool GetKeyUp(KeyCode eKey)
        {
            return eKey == KeyCode.Escape && Engine.m_bEscapeUp;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is always 1920 by 1080 here, whatever the window, whereas Unity reports the
        /// real screen or window size.
        /// </summary>
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class PlayerPrefs
    {
        private static string m_sFile;
        private static Dictionary<string, int> m_Values = new Dictionary<string, int>();

        internal static void Load(string sFile)
        {
            m_sFile = sFile;
            m_Values.Clear();
            if (File.Exists(sFile))
            {
                foreach (string[] pair in File.ReadAllLines(sFile).Select(l => l.Split('=')).Where(p => p.Length == 2))
                {
                    m_Values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }

        public static int GetInt(string sKey, int nDefault)
        {
            return m_Values.TryGetValue(sKey, out int nValue) ? nValue : nDefault;
        }

        public static void SetInt(string sKey, int nValue)
        {
            m_Values[sKey] = nValue;
        }

        public static void Save()
        {
            File.WriteAllLines(m_sFile, m_Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static event Action quitting;

        internal static void ClearHandlers()
        {
            quitting = null;
        }

        public static void Quit()
        {
            // Only raises quitting, and the program keeps running, unlike a Unity player, which
            // exits.
            quitting?.Invoke();
        }
    }
}
