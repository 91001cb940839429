using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Starts the game: loads the scene and runs its frames, pressing the keys that standard input names.
// One command a line: a key or button name pressed for one frame (RightArrow, LeftArrow, Jump, 1 to 5, 8, 9, 0)
// or "wait S" for S seconds of game time. A status line is printed once a game second.
public static class Program
{
    static int chunks;
    static float nextStatus = 1;

    public static void Main()
    {
        PathGenerator.OnChunkDone += () => chunks++;
        PlayerPrefs.UseFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "blob-climber", "prefs"));
        GameScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.StartsWith("wait "))
            {
                int frames = (int)Math.Round(float.Parse(line.Substring(5), CultureInfo.InvariantCulture) / Time.fixedDeltaTime);
                for (int i = 0; i < frames; i++) Frame();
            }
            else if (line.Length > 0)
            {
                Input.Press(line);
                Frame();
            }
        }
    }

    static void Frame()
    {
        Host.Frame();
        if (Time.time + 0.001f < nextStatus) return;
        nextStatus += 1;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} height={1:0.0} distance={2} points={3} lives={4} enemies={5} gun={6} chunks={7} boss={8}",
            Time.time, Player.Body.transform.position.y, DistanceCalculator.distance, PointsCounter.pointsCollected,
            PlayerDeath.instance.lives, EnemieSpawner.instance.ActiveEnemies.Count,
            Player.Body.GetComponent<ShootingManager>().Guns[ShootingManager.activeGunIndx].name, chunks,
            PathGenerator.bossMode));
    }
}
