using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the gameplay scene and plays the host's part. Each line of standard input
/// names the keys held (KeyCode names joined by +, or - for none) and a number of frames.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameplayScene scene = GameplayScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] names = words.Length == 2 && words[0] != "-" ? words[0].Split('+') : new string[0];
            if (words.Length != 2 || !int.TryParse(words[1], out int frames) || frames < 0 || !names.All(n => Enum.TryParse(n, out KeyCode _)))
            {
                Console.Error.WriteLine("Cannot read \"" + line + "\": expected KEYS FRAMES, such as D+Space 30 or - 60");
                continue;
            }
            KeyCode[] keys = names.Select(Enum.Parse<KeyCode>).ToArray();
            for (int i = 0; i < frames; i++)
            {
                Host.RunFrame(keys);
            }
            Print(scene);
        }
    }

    static void Print(GameplayScene scene)
    {
        GameManager manager = scene.m_GameManager;
        Console.WriteLine("time " + manager.m_TimerText.text + (manager.m_GameOverPanel.activeSelf ? "  GAME OVER" : ""));
        PrintPlayer("P1", manager.m_Player1, manager.m_P1ScoreText.text, scene.m_BeatCount1);
        PrintPlayer("P2", manager.m_Player2, manager.m_P2ScoreText.text, scene.m_BeatCount2);
        // Row by row, far side first: the tile's state, then b for a bomb on it or # for an obstacle.
        for (int z = 5; z >= 0; z--)
        {
            string row = "z=" + z + " ";
            for (int x = -6; x <= 6; x++)
            {
                TileController tile = manager.GetTileNearPosition(new Vector3(x, 0, z), 0.5f);
                row += " " + tile.m_TileState + (tile.m_PlacedBomb ? "b" : tile.m_ObstacleTile ? "#" : " ");
            }
            Console.WriteLine(row);
        }
        foreach (BombScript bomb in manager.m_BombScripts)
        {
            Console.WriteLine("bomb of " + (bomb.m_Player2 ? "P2" : "P1") + " at " + bomb.transform.position + (bomb.m_Exploded ? " exploded" : ""));
        }
    }

    static void PrintPlayer(string label, PlayerController player, string score, UI_BeatCount beatCount)
    {
        Console.WriteLine(label + " score " + score + "  bombs " + beatCount.m_BeatDisplayText.text +
            "  health " + player.m_HealthSlider.value.ToString("F2") + "  at " + player.transform.position +
            (player.gameObject.activeSelf ? "" : "  hidden"));
    }
}
