/*
 * End-to-end xUnit tests that drive the game's scenes through the helpers imported from Host and
 * check UI, audio, login, lobby and mission results. Each test starts from cleared PlayerPrefs and
 * a time scale of 1. Parallel runs are disabled because the tests share static state such as
 * singletons, FB.cancelled and the MasterAudio volumes. Title, Login and Mission build on each
 * other to reach the title screen, a logged-in guest named Hero, and a running mission_1 stage.
 */
using System;
using System.Globalization;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using static UnityEngine.Object;
using static Xunit.Assert;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// xUnit makes a new instance for every test, so this undoes prefs and any pause left by an
    /// earlier test.
    /// </summary>
    public GameTests () {
        PlayerPrefs.DeleteAll ();
        Time.timeScale = 1;
    }

    static MainManager Title () {
        Load ("Main");
        return FindObjectOfType<MainManager> ();
    }

    static void Login () {
        // Prefs are cleared again here, not only in the constructor, because one test can call
        // Mission twice.
        PlayerPrefs.DeleteAll ();
        Title ();
        Click ("button_guestlogin");
        Type ("input_playername", "Hero");
        Click ("button_newplayer");
    }

    static PlayManager Mission () {
        Login ();
        Host.Play ("mission_1", "knight", 1);
        // Gives the mission scene a tenth of a second of game time before its PlayManager is
        // looked up.
        Wait (0.1f);
        return FindObjectOfType<PlayManager> ();
    }

    [Fact]
    public void SplashStoresTheSystemLanguageOnlyOnFirstRunThenOpensTheTitle () {
        // Both cultures run in one test: the ko-KR run stores Korean, and the en-US run must keep
        // it, as the language is stored only on the first run.
        foreach (string culture in new[] { "ko-KR", "en-US" }) {
            CultureInfo.CurrentUICulture = new CultureInfo (culture);
            Load ("Splash");
            Wait (4);
            Equal (LanguageType.korean, LanguageManager.Instance.GetLanguageTypeFromPref ());
            Equal ("Main", scene);
        }
    }

    [Fact]
    public void TitleShowsTheStoredLanguageAndTheAudioSettings () {
        LanguageManager.Instance.SetLanguageTypeToPref (LanguageType.korean);
        // Music set to 0 should appear as a playlist volume of 0 while the master level stays 1.
        PlayerPrefs.SetInt ("music", 0);
        MainManager main = Title ();
        Wait (0.1f);
        Same (main.sprite_logo_kr, main.image_logo.sprite);
        // The Korean version label is expected because Korean was stored above.
        Equal ("버전 " + Application.version, main.text_version.text);
        True (main.wrapper_login.activeSelf);
        Equal (new float[] { 1, 0 }, new[] { MasterAudio.MasterVolumeLevel, MasterAudio.PlaylistMasterVolume });
    }

    [Fact]
    public void GuestNamesANewPlayerAndIsLoggedInAgainOnTheNextStart () {
        MainManager main = Title ();
        Click ("button_guestlogin");
        // A name padded with spaces and a 21-character name both leave the new-player button
        // disabled.
        foreach (string name in new[] { " a ", new string ('a', 21) }) {
            Type ("input_playername", name);
            False (main.button_newplayer.interactable);
        }
        Type ("input_playername", "Hero");
        Equal (main.color_active, main.button_newplayer.GetComponent<Image> ().color);
        Click ("button_newplayer");
        True (main.button_startgame.interactable);
        // A second Title load, with this test's prefs kept, must show Hero again without any
        // click.
        Equal ("Hero", Title ().text_playername.text);
    }

    [Theory]
    [InlineData ("button_facebooklogin", "fb_")]
    [InlineData ("button_googlelogin", "gg_")]
    public void FacebookAndGoogleLogInAsTheirOwnPlayer (string button, string prefix) {
        MainManager main = Title ();
        // A cancelled Facebook login is tried first and must leave login usable for the next
        // button.
        FB.cancelled = true;
        Click ("button_facebooklogin");
        FB.cancelled = false;
        Click (button);
        // The players file can already hold this id from an earlier run, so a name is entered only
        // when the server answered not found.
        if (main.wrapper_newplayer.activeSelf) {
            Type ("input_playername", "Hero");
            Click ("button_newplayer");
        }
        // With the stub FB, the expected id is the prefix followed by the machine's user name.
        Equal (prefix + Environment.UserName, PlayerManager.Instance.playerData.PlayerId);
    }

    [Fact]
    public void StartGameLoadsTheLobby () {
        Login ();
        Click ("button_startgame");
        Wait (1.1f);
        Equal ("Lobby", scene);
    }

    [Fact]
    public void VersionPressedFiveTimesTogglesTheConsole () {
        Consolation.Console console = Title ().GetComponent<Consolation.Console> ();
        // Checked before each click, so the console stays hidden through the first four presses
        // and only the fifth shows it.
        for (int i = 0; i < 5; i++) {
            False (console.visible);
            Click ("button_version");
        }
        True (console.visible);
    }

    [Fact]
    public void PlayStartLoadsStageChampionWaveAndMissionLog () {
        GameManager.Instance.boostStats.attackUpgrade = 1;
        PlayManager play = Mission ();
        // Reset right after the mission starts so the boost does not reach later tests, which
        // share GameManager.
        GameManager.Instance.boostStats.attackUpgrade = 0;
        Equal ("map_field", play.map.gameObject.name);
        Equal (new[] { 120, 15, 4 }, new[] { play.champion.hp, play.champion.attack, play.enemies.Count });
        NotNull (play.champion.equipment.weapon);
        Equal (1.2f, play.sun.intensity);
        NotNull (play.missionLog.LogId);
    }

    [Fact]
    public void TimeOverStopsEnemiesAndPostsTheReward () {
        PlayManager play = Mission ();
        int coin = PlayerManager.Instance.playerData.Coin;
        // An enemy put in the ceremony state must be back to idle once time runs out.
        play.enemies[0]._state = CharacterState.ceremony;
        play.AddCoin (5);
        Wait (25);
        Equal (CharacterState.idle, play.enemies[0]._state);
        Equal ("Timeover", play.resultPanel.text_result.text);
        Equal ("+5 coin  +0 gem  +0 key", play.resultPanel.text_reward.text);
        // The mission-log update adds the reward to the player's coins, so playerData ends 5 coins
        // higher.
        Equal (coin + 5, PlayerManager.Instance.playerData.Coin);
    }

    [Fact]
    public void HurtChampionBleedsAndDeadChampionFails () {
        PlayManager play = Mission ();
        play.champion.hp = 0;
        play.OnChampionTakeDamage (play.champion, play.enemies[0]);
        True (play.pum.image_blood.color.a > 0);
        Equal ("No!", play.champion.canvasMessage.text_message.text);
        Wait (17);
        // The champion dies before time is over, so the result reads Failed, not Timeover.
        play.OnChampionDead (play.champion, play.enemies[0]);
        Wait (5);
        False (play.isTimeOver);
        Equal ("Failed", play.resultPanel.text_result.text);
        Equal (8, play.champion.spotLight.spotLight.intensity);
    }

    [Fact]
    public void ClearOpensTheResultUnlessTimeIsOver () {
        // Both cases run in one test: Clear shows only when time is not over, and ClearGame leaves
        // isTimeOver as set.
        foreach (bool isTimeOver in new[] { false, true }) {
            PlayManager play = Mission ();
            play.isTimeOver = isTimeOver;
            Wait (18);
            play.ClearGame ();
            Wait (5);
            Equal (isTimeOver ? null : "Clear", play.resultPanel.text_result.text);
            Equal (isTimeOver, play.isTimeOver);
        }
    }

    [Fact]
    public void ComboWithinComboTimeAddsToTheScore () {
        PlayManager play = Mission ();
        play.AddScore (10);
        play.AddCombo ();
        play.AddCombo ();
        Wait (2);
        // With 10 points and two combos inside the combo time, the score text reads 20.
        Equal ("20", play.pum.text_score.text);
        Equal ("2 combo", play.pum.text_combo.text);
    }

    [Fact]
    public void EnemyRewardDropsAnItemWithTheChampionsMagnet () {
        PlayManager play = Mission ();
        True (play.MakeEnemyDeadReward (30, Vector3.zero));
        // The dropped item's pickup radius must equal the champion's magnet value.
        Equal (play.champion.magnet, play.itemContainer.gameObject.GetComponentsInChildren<FieldItem> ()[0].pickupCollider.radius);
    }

    [Fact]
    public void UpgradesChangeTheChampionAndHpRestoreIsClamped () {
        PlayManager play = Mission ();
        Champion champion = play.champion;
        // Applies one level of every UpgradeType, then checks each stat those levels raise.
        foreach (UpgradeType type in Enum.GetValues<UpgradeType> ()) {
            play.UpgradeChampion (type, 1);
        }
        Equal (new float[] { 132, 132, 4.4f, 3, 15, 2.2f, 2.2f }, new float[] { champion.startingHp, champion.hp, champion.dashRange, champion.dashCount, champion.attack, champion.attackRadius, champion.magnet });
        Equal ("Come, coins!", champion.canvasMessage.text_message.text);
        champion.hp = 1;
        // A restore far beyond the maximum stops at startingHp 132, and the hp bar shows full.
        play.AddChampionHp (1000);
        Equal (132, champion.hp);
        Equal (1, champion.canvasHp.image_hp.fillAmount);
    }

    [Fact]
    public void NextStageCarriesHpAndUpgrades () {
        PlayManager play = Mission ();
        play.UpgradeChampion (UpgradeType.attack, 1);
        play.champion.hp = 50;
        // Stage 2 loads map_castle with 6 enemies while hp 50 and the attack upgrade carry over.
        play.LoadNextStage (2, 2);
        Wait (3);
        Equal ("map_castle", play.map.gameObject.name);
        Equal (new[] { 50, 1, 6 }, new[] { play.champion.hp, play.champion.attackUpgrade, play.enemies.Count });
    }

    [Fact]
    public void PauseResumeHomeAndRetry () {
        Mission ();
        // Pause sets the time scale to 0 and resume back to 1; home from pause reaches the lobby;
        // retry after a clear reloads stage 1 at normal speed.
        Click ("button_pause");
        Equal (0, Time.timeScale);
        Click ("button_resume");
        Equal (1, Time.timeScale);
        Click ("button_pause");
        Click ("button_home");
        Wait (1);
        Equal ("Lobby", scene);
        Mission ().ClearGame ();
        Wait (5);
        Click ("button_retry");
        Wait (1);
        Equal (new[] { 1, 1 }, new[] { FindObjectOfType<PlayManager> ().currentStageId, (int) Time.timeScale });
    }
}
