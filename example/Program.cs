using System;

/// <summary>
/// Starts the game at its main menu and reads commands from standard input until it ends or the
/// game quits. The first argument names the PlayerPrefs file.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Game game = new Game(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
        string sLine;
        while (!game.m_bQuit && (sLine = Console.ReadLine()) != null)
        {
            Console.Write(game.Do(sLine));
        }
    }
}
