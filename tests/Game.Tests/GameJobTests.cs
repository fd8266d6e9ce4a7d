/*
 * Drives the menu and gameplay through scripted UI steps and timed waits, then checks labels,
 * panel visibility, saved values and the live circle and knife objects. Relaunch reruns start-up
 * over whatever PlayerPrefs hold, and that is how saved state is made to reach the menu. Circles
 * are cleared throw by throw, each landed throw costing the current circle one health, and the tap
 * knife step produces a lost throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu and play jobs, run as the start runs them.</summary>
public class GameJobTests : PlayTest
{
    [Fact]
    public void LaunchShowsTheSavedStateOnTheMenu()
    {
        // With nothing saved, coins read 0, the best level reads 1 and the gift is ready.
        Assert.Equal("0", Text("TxtCoin"));
        Assert.Equal("Level:1", Text("TxtBestLevel"));
        Assert.Equal("Ready", Text("TxtTimeGift"));
        Assert.True(Shown("BtnRemoveAds1"));
        Assert.False(Obj("BtnShopKnife").GetComponent<TweenScale>().enabled);
        PlayerPrefs.SetInt("Coin", 250);
        PlayerPrefs.SetInt("StageBest", 7);
        PlayerPrefs.SetInt("RemoveAds1", 1);
        // Relaunch makes start-up read the values just written to PlayerPrefs, and its returned
        // output is where the ad message is checked.
        string output = Relaunch();
        Assert.Contains("Ads: a banner ad would show", output);
        Assert.Equal("250", Text("TxtCoin"));
        Assert.Equal("Stage:7", Text("TxtBestStage"));
        // A saved RemoveAds1 of 1 hides both first remove-ads buttons but leaves BtnRemoveAds2
        // visible.
        Assert.False(Obj("BtnRemoveAds1").activeSelf);
        Assert.False(Obj("BtnRemoveAds11").activeSelf);
        Assert.True(Obj("BtnRemoveAds2").activeSelf);
        // With these saved values the shop button's TweenScale runs, while at the first launch
        // with nothing saved it was off.
        Assert.True(Obj("BtnShopKnife").GetComponent<TweenScale>().enabled);
    }

    [Fact]
    public void SettingPanelOpensAndCloses()
    {
        Do("click MainMenu Setting");
        Assert.True(Shown("PnlSetting"));
        Assert.False(Shown("EffectUnderText"));
        // The same Setting click toggles, so a second click closes the panel.
        Do("click MainMenu Setting");
        Assert.False(Shown("PnlSetting"));
    }

    [Fact]
    public void ShopPanelOpensAndCloses()
    {
        Do("click MainMenu ShowShopKnife");
        Assert.True(Shown("PnlShopKnife"));
        Do("click MainMenu ShowShopKnife");
        Assert.False(Shown("PnlShopKnife"));
    }

    [Fact]
    public void VipPanelSlidesInAndOut()
    {
        Assert.False(Shown("PnlVip"));
        // The waits give the slide time to finish: when shown, the panel rests at y 0, and when
        // hidden, at y -1454.
        Do("click MainMenu ShowPnlVip", "wait 0.5");
        Assert.True(Shown("PnlVip"));
        Assert.Equal(0f, Obj("PnlVip").transform.localPosition.y);
        Do("click MainMenu UnShowPnlVip", "wait 0.5");
        Assert.Equal(-1454f, Obj("PnlVip").transform.localPosition.y);
    }

    [Fact]
    public void RateFacebookTermsPolicyAndTopUpDoTheirPart()
    {
        Assert.Contains("rating page would open", Do("click MainMenu Rate"));
        Assert.Contains("Facebook", Do("click MainMenu Fb"));
        Assert.Contains("Open URL: http://studio.example/terms-of-service/", Do("click MainMenu Termofservices"));
        Assert.Contains("Open URL: http://studio.example/privacy-policy/", Do("click MainMenu Policy"));
        // TopUp is checked only for the absence of receiver in its output, not for any effect.
        Assert.DoesNotContain("receiver", Do("click MainMenu TopUp"));
    }

    [Fact]
    public void PlayStartsANormalGame()
    {
        Do("click MainMenu PlayGame");
        Assert.True(Shown("PnlUIGamePlay"));
        Assert.False(Shown("PnlUIMainMenu"));
        // Stage 1 is expected with two spaces, while later stages such as Stage 2 have one, and
        // the match is exact.
        Assert.Equal("Stage  1", Text("TxtStage"));
        // Play builds a stack of six circles, read through the private AllCircles field.
        Assert.Equal(6, Field<List<Circle>>(GamePlayCTl._instance, "AllCircles").Count);
        Assert.Equal(0, KnifeReady.ID);
        // Both knife bars hold as many knives as the current circle has health, so a circle with
        // health 5 shows five in each.
        Assert.Equal(Current.Health, KnivesInBar());
        Assert.Equal(Current.Health, KnivesInBar("KnifeBarDF"));
        Assert.Equal("Knife0", Obj("KnifeBar9").GetComponent<UISprite>().spriteName);
        Assert.Equal(674f, Obj("KnifeBar").transform.localPosition.x);
        // A LeftHand of -1 takes effect only after a relaunch and a new game, and it moves the
        // knife bar from x 674 to about 51.
        PlayerPrefs.SetInt("LeftHand", -1);
        Relaunch();
        Do("click MainMenu PlayGame");
        Assert.Equal(51.00006f, Obj("KnifeBar").transform.localPosition.x);
    }

    [Fact]
    public void AThrowLandsInTheRim()
    {
        Do("click MainMenu PlayGame");
        Knife first = KnifeReady;
        int health = Current.Health;
        // One landed throw lowers the circle's health and the bar by one, scores 1, re-parents the
        // knife under the circle and readies a new knife object.
        Do("tap");
        Assert.Equal(health - 1, Current.Health);
        Assert.Equal(health - 1, KnivesInBar());
        Assert.Equal("1", Text("TxtScore"));
        Assert.Equal(Current.transform, first.transform.parent);
        Assert.NotNull(KnifeReady);
        Assert.NotSame(first, KnifeReady);
    }

    [Fact]
    public void ClearingACircleMovesTheStackAndStageOn()
    {
        Do("click MainMenu PlayGame");
        Circle first = Current;
        Circle second = Field<List<Circle>>(GamePlayCTl._instance, "AllCircles")[1];
        // The loop relies on each tap lowering Health by one, and the tap after it, at health 1,
        // clears the circle.
        while (first.Health > 1)
        {
            Do("tap");
        }
        Do("tap");
        Assert.Same(second, Current);
        Assert.Equal("Stage 2", Text("TxtStage"));
        Assert.Equal("DotDone", Obj("Dot1").GetComponent<UISprite>().spriteName);
        // Right after a clear no knife is ready; one appears within 0.3 seconds, by which time the
        // next circle has moved to y 1.
        Assert.Null(KnifeReady);
        Do("wait 0.3");
        Assert.NotNull(KnifeReady);
        Assert.Equal(1f, second.transform.localPosition.y);
        // The stack is topped back up to six circles, and the cleared circle is deactivated within
        // three more seconds.
        Assert.Equal(6, Field<List<Circle>>(GamePlayCTl._instance, "AllCircles").Count);
        Assert.Equal(Current.Health, KnivesInBar());
        Do("wait 3");
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void TheFifthCircleIsABossWithAReward()
    {
        Do("click MainMenu PlayGame");
        // Four clears reach the fifth circle, which is a boss: its label reads Boss: plus NameBoss
        // in red, and it has health 6 and a five-second rotation.
        for (int i = 0; i < 4; i++)
        {
            ClearCircle();
        }
        Assert.StartsWith("Boss:", Text("TxtStage"));
        // Substring(5) drops the five characters of Boss:, so the rest must match the boss name.
        Assert.Equal(Current.NameBoss, Text("TxtStage").Substring(5));
        Assert.Equal(Color.red, Obj("TxtStage").GetComponent<UILabel>().color);
        Assert.Equal(6, Current.Health);
        Assert.Equal(5f, Field<TweenRotation>(Current, "_tweenRotation").duration);
        ClearCircle();
        Assert.True(Shown("SprKnifeDefeated"));
        Do("wait 2");
        Assert.True(Shown("PnlBossDF"));
        // The first eight characters of the coin label are a prefix, and the number after them is
        // the reward, from 5 to 8, which has already been added to Coin.
        int reward = int.Parse(Text("TxtCoinUGet").Substring(8));
        Assert.InRange(reward, 5, 8);
        Assert.Equal(reward, Func.instance.Coin);
        // Only the second character of the multiplier label is read, so a one-digit multiplier
        // from 2 to 4 is expected.
        int times = int.Parse(Text("TxtXCoin").Substring(1, 1));
        Assert.InRange(times, 2, 4);
        Do("click GamePlay XCoinWatchVideo", "wait 1");
        // Watching the video adds reward times the multiplier on top of the reward already paid,
        // so a reward of 6 with multiplier 3 ends at 6 * 4 = 24.
        Assert.Equal(reward * (times + 1), Func.instance.Coin);
        Assert.False(Shown("PnlBossDF"));
        Assert.Equal("Stage 6", Text("TxtStage"));
        Assert.NotNull(KnifeReady);
    }

    [Fact]
    public void ContinueAfterABossGoesOnWithoutTheVideo()
    {
        Do("click MainMenu PlayGame");
        for (int i = 0; i < 5; i++)
        {
            ClearCircle();
        }
        Do("wait 2");
        int coins = Func.instance.Coin;
        // Continuing without the video shows an interstitial, pays nothing extra and still moves
        // on to stage 6.
        Assert.Contains("interstitial", Do("click GamePlay ContinueBossDF", "wait 1"));
        Assert.Equal(coins, Func.instance.Coin);
        Assert.Equal("Stage 6", Text("TxtStage"));
        Assert.NotNull(KnifeReady);
    }

    [Fact]
    public void CuttingAnAppleGivesTwoCoins()
    {
        Do("click MainMenu PlayGame");
        // Apples appear only on some circles, so the game is replayed up to 100 times until the
        // current circle has an active Coin child; if none appears, Apple() returns null and the
        // test fails.
        for (int i = 0; i < 100 && Apple() == null; i++)
        {
            Do("click MainMenu ReplayGame");
        }
        Coin apple = Apple();
        // Cutting the apple pays 2 coins, turns off its collider and detaches it from the circle,
        // and the score still reads 1.
        Do("tap coin");
        Assert.Equal(2, Func.instance.Coin);
        Assert.Equal("2", Text("TxtCoin"));
        Assert.False(apple.GetComponent<Collider>().enabled);
        Assert.NotSame(Current.transform, apple.transform.parent);
        Assert.Equal("1", Text("TxtScore"));
    }

    /// <summary>
    /// Scans only the direct children of the current circle and returns the first active one that
    /// has a Coin component, or null if there is none.
    /// </summary>
    private static Coin Apple()
    {
        Transform circle = Current.transform;
        return Enumerable.Range(0, circle.childCount).Select(i => circle.GetChild(i).GetComponent<Coin>()).FirstOrDefault(c => c != null && c.gameObject.activeSelf);
    }

    [Fact]
    public void ALossOffersOneContinueByVideo()
    {
        // After the tap knife step the continue panel opens within 0.5 seconds with no knife
        // ready, and its NoThank button stays hidden for the first 2 seconds.
        Do("click MainMenu PlayGame", "tap", "tap knife", "wait 0.5");
        Assert.True(Shown("PnlContinue"));
        Assert.False(Shown("BtnNoThank"));
        Assert.Null(KnifeReady);
        Do("wait 2");
        Assert.True(Shown("BtnNoThank"));
        int bar = KnivesInBar();
        // Continuing by video puts one knife back in the bar and readies a knife.
        Do("click GamePlay WacthVideoToContinue");
        Assert.False(Shown("PnlContinue"));
        Assert.Equal(bar + 1, KnivesInBar());
        Assert.NotNull(KnifeReady);
        // After that continue, 13 seconds of play bring up no end screen, and the next loss goes
        // straight to PnlEndGame with no second offer.
        Do("wait 13");
        Assert.False(Shown("PnlEndGame"));
        Do("tap knife", "wait 0.5");
        Assert.False(Shown("PnlContinue"));
        Assert.True(Shown("PnlEndGame"));
        Assert.Equal("1", Text("TxtScoreEndGame"));
    }

    [Fact]
    public void NoThanksEndsTheRunAndHomeShowsTheBests()
    {
        // Two landed throws give a score of 2, which is saved as ScoreBest along with stage 1 once
        // NoThank ends the run.
        Do("click MainMenu PlayGame", "tap", "tap", "tap knife", "wait 2.5", "click GamePlay NoThank");
        Assert.True(Shown("PnlEndGame"));
        Assert.False(Shown("PnlContinue"));
        Assert.Equal("Stage 1", Text("TxtStageEndGame"));
        Assert.Equal(2, Func.instance.ScoreBest);
        Assert.Equal(1, Func.instance.StageBest);
        Do("click MainMenu BackHome");
        Assert.True(Shown("PnlUIMainMenu"));
        Assert.False(Shown("PnlUIGamePlay"));
        Assert.Equal("Best:2", Text("TxtBestScore"));
        Assert.Equal("Stage:1", Text("TxtBestStage"));
    }

    [Fact]
    public void TheContinueTimesOutAndReplayStartsAfresh()
    {
        // The continue panel is still up after 13 seconds and gone by 14, when the end screen
        // takes over and the score of 1 is saved.
        Do("click MainMenu PlayGame", "tap", "tap knife", "wait 13");
        Assert.True(Shown("PnlContinue"));
        Do("wait 1");
        Assert.False(Shown("PnlContinue"));
        Assert.True(Shown("PnlEndGame"));
        Assert.Equal(1, Func.instance.ScoreBest);
        // Replay resets score and stage and offers a fresh continue on the next loss.
        Do("click MainMenu ReplayGame");
        Assert.False(Shown("PnlEndGame"));
        Assert.Equal("0", Text("TxtScore"));
        Assert.Equal("Stage  1", Text("TxtStage"));
        Assert.NotNull(KnifeReady);
        Do("tap knife", "wait 0.5");
        Assert.True(Shown("PnlContinue"));
    }

    [Fact]
    public void ChallengesCountLevelsAndKeepTheirBestScore()
    {
        // Challenges label rounds as Level and keep their own best score, so the normal ScoreBest
        // stays 0.
        Do("click MainMenu PlayGameChallenges");
        Assert.Equal("Level 1", Text("TxtStage"));
        for (int i = 0; i < 5; i++)
        {
            ClearCircle();
        }
        Do("wait 2", "click GamePlay ContinueBossDF", "wait 1");
        // Clearing the five circles of level 1, boss included, moves the challenge on to level 2.
        Assert.Equal(2, Func.instance.LevelCurrentModeChallenges);
        Assert.Equal("Level 2", Text("TxtStage"));
        int score = int.Parse(Text("TxtScore"));
        Do("tap knife", "wait 2.5", "click GamePlay NoThank");
        Assert.Equal("Level 2", Text("TxtStageEndGame"));
        Assert.Equal(score, Func.instance.ScoreBestChallenges);
        Assert.Equal(0, Func.instance.ScoreBest);
        Do("click MainMenu BackHome");
        Assert.Equal("Level:2", Text("TxtBestLevel"));
        Assert.Equal("Score:" + score, Text("TxtBestScoreChallenges"));
    }

    [Fact]
    public void TheCameraFollowsItsTargetAndPlaysItsMoves()
    {
        CameraFl camera = Obj("Main Camera").GetComponent<CameraFl>();
        // After Set with a 0.5 duration and 0.6 seconds of waiting, the camera holds y 3 and x
        // rotation 30, taken from the second and fourth arguments.
        camera.Set(Vector3.zero, new Vector3(0f, 3f, -2f), Vector3.zero, new Vector3(30f, 0f, 0f), 0.5f);
        Do("wait 0.6");
        Assert.Equal(3f, camera.transform.localPosition.y);
        Assert.Equal(30f, camera.transform.localEulerAngles.x);
        // Once _Target is set, five seconds bring the camera to the target's x and to y -10
        // against the target's -20, with z near -1.9.
        camera._Target = Obj("Light").transform;
        Obj("Light").transform.localPosition = new Vector3(2f, -20f, 5f);
        Do("wait 5");
        Assert.Equal(2f, camera.transform.position.x, 1);
        Assert.Equal(-10f, camera.transform.position.y, 1);
        Assert.Equal(-1.9f, camera.transform.position.z, 3);
    }
}
