/*
 * Checks scoring and credits, saved settings and their analytics events, and the object pool in a
 * running scene, reading results back through PlayerPrefs, UI text and component fields. Calling
 * Start() again begins a fresh scene, and the tests then check what it restores from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class ServiceTests : SceneTest
{
    [Fact]
    public void ScoreAddsDistanceAndPointsKeepsTheBestAndCountsCredits()
    {
        Run(1);
        ScoreManager score = ScoreManager.instance;
        // One kill without and one with the flag make 100 kill points; SetScore stores the
        // distance as RunDistance, adds the collected points for RunPoints and saves that as the
        // best while no higher best is stored.
        PointsCounter.instance.UpdateKills(false);
        PointsCounter.instance.UpdateKills(true);
        Assert.Equal(100, PointsCounter.killPoints);
        score.SetScore();
        Assert.Equal(DistanceCalculator.distance, ScoreManager.RunDistance);
        Assert.Equal(DistanceCalculator.distance + PointsCounter.pointsCollected, ScoreManager.RunPoints);
        Assert.Equal(ScoreManager.RunPoints, PlayerPrefs.GetInt("BestPoints"));

        // A higher stored best is kept as it is and shown through bestPointsValue.
        PlayerPrefs.SetInt("BestPoints", 100000);
        score.SetScore();
        Assert.Equal(100000, PlayerPrefs.GetInt("BestPoints"));
        Assert.Equal(100000, ScoreManager.bestPointsValue);

        PlayerPrefs.SetInt("Credits", 5);
        // The ad reward adds 20 to 49 credits to the 5 stored; the big label shows the amount
        // added, the small one the new total, and buying in the shop lowers the total by ShopCost.
        Click("AdReward");
        int credits = PlayerPrefs.GetInt("Credits");
        Assert.InRange(credits, 25, 54);
        Assert.Equal((credits - 5).ToString(), score.BigCreditsValue.text);
        Assert.Equal(credits.ToString(), score.CreditsValue.text);
        Assert.True(score.AdRewardDisplay.activeSelf);
        Click("Shop");
        string left = (credits - GameScene.ShopCost).ToString();
        Assert.Equal(left, score.CreditsValue.text);
        // the next start shows the credits and keeps the best
        Start();
        Assert.Equal(left, ScoreManager.instance.CreditsValue.text);
        Assert.Equal(100000, PlayerPrefs.GetInt("BestPoints"));
    }

    [Fact]
    public void TogglesSaveTheSettingsWhichTheNextStartSetsBackAndTheyApplyThem()
    {
        // Turning effects off and swipes on is saved, and the next start sets the toggles back and
        // applies them: every effect source is muted, music plays and swipes are in use. Flipping
        // the toggles afterwards saves and applies at once, and turning buttons on turns swipes
        // off, so those two toggles exclude each other.
        Click("SFXToggle");
        Click("SwipesToggle");
        Start();
        PlayerPreferences preferences = Object.FindObjectOfType<PlayerPreferences>();
        Assert.False(preferences.sfxToggle.isOn);
        Assert.True(preferences.musicToggle.isOn);
        Assert.False(preferences.buttonsToggle.isOn);
        Assert.True(preferences.swipesToggle.isOn);
        Assert.False(PlayerControls.useButtonControls);
        Assert.All(SoundManager.instance.SoundFX, sound => Assert.True(sound.Source.mute));
        Assert.False(AudioControls.instance.Music[0].mute);

        Click("SFXToggle");
        Click("MusicToggle");
        Click("ButtonsToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("SFX_ON"));
        Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_ON"));
        Assert.Equal(0, PlayerPrefs.GetInt("BUTTONS_OFF"));
        Assert.All(SoundManager.instance.SoundFX, sound => Assert.False(sound.Source.mute));
        Assert.True(AudioControls.instance.Music[0].mute);
        Assert.True(PlayerControls.useButtonControls);
        Assert.False(preferences.swipesToggle.isOn);
        // Analytics.Events holds every click's event in order, including the clicks made before
        // the restart.
        var sent = Analytics.Events.Select(e => e.name + "=" + string.Join(",", e.data.Values)).ToList();
        Assert.Equal(new[] { "ToggleSFXClick=1", "ControlsOptionsSwitch=False", "ToggleSFXClick=0", "ToggleMusicClick=1", "ControlsOptionsSwitch=True" }, sent);
    }

    /// <summary>
    /// Counts OnEnable calls and OnObjectReuse calls, so the pool test can see how often each copy
    /// was handed out.
    /// </summary>
    class Counter : PoolObject
    {
        public int enables, reused;
        void OnEnable() => enables++;
        public override void OnObjectReuse() => reused++;
    }

    [Fact]
    public void PoolHandsItsCopiesOutInTurnAndReenablesThem()
    {
        GameObject prefab = Host.MakeAsset(new GameObject("Counter"));
        prefab.AddComponent<Counter>();
        // A pool of 3 hands its copies out in turn, so the fourth request returns the first copy,
        // moved to (3, 0, 0) and active; that copy ends with 3 enables and 2 reuses.
        PoolManager.instance.CreatePool(prefab, 3);
        var copies = Enumerable.Range(0, 4).Select(i => PoolManager.instance.ReuseObject(prefab, new Vector3(i, 0, 0), Quaternion.identity)).ToList();
        Assert.Equal(3, copies.Distinct().Count());
        Assert.Same(copies[0], copies[3]);
        Assert.Equal(new Vector3(3, 0, 0), copies[3].transform.position);
        Assert.True(copies[3].activeSelf);
        Assert.Equal(3, copies[0].GetComponent<Counter>().enables);
        Assert.Equal(2, copies[0].GetComponent<Counter>().reused);
    }
}
