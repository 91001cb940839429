using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Starts the game: loads the scene and runs its frames, pressing the keys that standard input names.
// One command a line: a key or button name pressed for one frame (RightArrow, LeftArrow, Jump, 1 to 5, 8, 9, 0),
// "wait S" for S seconds of game time, "click NAME" for the screen's button or toggle of that name, or
// "swipe left" and "swipe right" for a finger's swipe. A status line is printed once a game second.
public static class Program
{
    static int chunks;
    static float nextStatus = 1;

    public static void Main()
    {
        PathGenerator.OnChunkDone += () => chunks++;
        PlayerPrefs.UseFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "blob-climber", "prefs"));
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
            else if (line.StartsWith("click "))
            {
                if (!GameScene.Click(line.Substring(6), Frame)) Console.WriteLine("No " + line.Substring(6) + " on the screen");
            }
            else if (line == "swipe left" || line == "swipe right")
            {
                Swipe(line == "swipe left" ? -100 : 100);
            }
            else if (line.Length > 0)
            {
                Input.Press(line);
                Frame();
            }
        }
    }

    // One finger: down, moved the given pixels to the side over 0.1 s, then lifted
    static void Swipe(float pixels)
    {
        Vector2 start = new Vector2(540, 960);
        Input.AddTouch(new Touch { position = start, phase = TouchPhase.Began });
        Frame();
        for (int i = 1; i < 5; i++)
        {
            Input.AddTouch(new Touch { position = start + new Vector2(pixels * i / 5, 0), phase = TouchPhase.Moved });
            Frame();
        }
        Input.AddTouch(new Touch { position = start + new Vector2(pixels, 0), phase = TouchPhase.Ended });
        Frame();
    }

    static void Frame()
    {
        Host.Frame();
        if (Time.time + 0.001f < nextStatus) return;
        nextStatus += 1;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} height={1:0.0} x={2:0.0} distance={3} points={4} lives={5} enemies={6} gun={7} chunks={8} boss={9} credits={10} best={11} sfx={12} music={13} controls={14}",
            Time.time, Player.Body.transform.position.y, Player.Body.transform.position.x, DistanceCalculator.distance,
            PointsCounter.pointsCollected, PlayerDeath.instance.lives, EnemieSpawner.instance.ActiveEnemies.Count,
            Player.Body.GetComponent<ShootingManager>().Guns[ShootingManager.activeGunIndx].name, chunks, PathGenerator.bossMode,
            PlayerPrefs.GetInt("Credits"), PlayerPrefs.GetInt("BestPoints"), SoundManager.instance.SoundFX[0].Source.mute ? "muted" : "on",
            AudioControls.instance.Music[0].mute ? "muted" : "on", PlayerControls.useButtonControls ? "buttons" : "swipes"));
    }
}
