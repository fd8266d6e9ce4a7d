/*
 * Runs the menu's money and shop jobs through UI steps and relaunches: the daily bonus, the timed
 * gift, paid remove-ads and knife packs, rewarded coins, knife choice, and the cross-promotion
 * banner and video. Purchases succeed only while BridgeController.instance.paid is true, and the
 * tests check that their results stay in saved state after a relaunch resets that flag. Coins,
 * owned knives and packs are read back through Func.instance.
 */
using System;
using LormeTix.Bridge;
using UnityEngine;
using Xunit;

/// <summary>Daily bonus, gift, purchases, rewarded coins, the knife shop and cross-promotion.</summary>
public class MenuShopJobTests : PlayTest
{
    [Fact]
    public void EachDayOpensTheBonusAndOneUnclaimedDayPays()
    {
        // At first launch the bonus panel is open on day 1, and only day 1 can be claimed, for 50
        // coins.
        Assert.True(Shown("PnlDailyBonus"));
        Assert.Equal(1, Func.instance.CountDaily);
        Assert.Equal(Color.white, Obj("Day1").transform.GetChild(0).GetChild(0).GetComponent<UISprite>().color);
        Assert.Contains("Day2 can't be clicked", Do("click Day2"));
        Do("click Day1");
        Assert.Equal(50, Func.instance.Coin);
        // DailyID is kept as text, and a relaunch on the same day does not reopen the panel.
        Assert.Equal("1", PlayerPrefs.GetString("DailyID"));
        Assert.False(Shown("PnlDailyBonus"));
        Relaunch();
        Assert.False(Shown("PnlDailyBonus"));
        // DayLast is a count of days from DateTime.MinValue, so writing yesterday's count makes
        // the next launch a new day.
        PlayerPrefs.SetInt("DayLast", (DateTime.Today.AddDays(-1) - DateTime.MinValue).Days);
        Relaunch();
        Assert.True(Shown("PnlDailyBonus"));
        // Day 1 is already claimed, and after the panel is closed CountDaily reads 2.
        Assert.Contains("Day1 can't be clicked", Do("click Day1"));
        Do("click MainMenu _UnActiveDailyBonus");
        Assert.False(Shown("PnlDailyBonus"));
        Assert.Equal(2, Func.instance.CountDaily);
    }

    [Fact]
    public void TheGiftPaysThenCountsDownOverARestart()
    {
        Do("click MainMenu GetGift");
        int coins = Func.instance.Coin;
        // A gift pays 100 to 199 coins and starts a five-minute countdown.
        Assert.InRange(coins, 100, 199);
        Assert.Equal("+" + coins, Text("TxtGiftCoin"));
        Assert.True(Shown("PnlGift"));
        Assert.Equal("05:00", Text("TxtTimeGift"));
        Do("wait 2.5", "click MainMenu GetGift");
        Assert.Equal(coins, Func.instance.Coin);
        // 2.5 seconds after the claim, 297.5 seconds remain and the label shows 04:58; a click in
        // the meantime pays nothing.
        Assert.Equal("04:58", Text("TxtTimeGift"));
        Assert.False(Shown("PnlGift"));
        Relaunch();
        // The countdown is kept over a relaunch and shown in TxtTimeGift2, and the gift pays again
        // only after 300 more seconds.
        Assert.Equal("04:58", Text("TxtTimeGift2"));
        Do("click MainMenu GetGift");
        Assert.Equal(coins, Func.instance.Coin);
        Do("wait 300", "click MainMenu GetGift");
        Assert.InRange(Func.instance.Coin, coins + 100, coins + 199);
    }

    [Fact]
    public void RemoveAdsHidesItsButtonsOnlyWhenPaid()
    {
        // Without payment the click only reports the product as unpaid and changes nothing.
        Assert.Contains("remove_ads_199 is not paid", Do("click MainMenu RemoveAds1"));
        Assert.True(Obj("BtnRemoveAds1").activeSelf);
        Assert.Equal(0, Func.instance.RemoveAds1);
        BridgeController.instance.paid = true;
        Do("click MainMenu RemoveAds1", "click MainMenu RemoveAds2");
        Assert.False(Obj("BtnRemoveAds1").activeSelf);
        Assert.False(Obj("BtnRemoveAds11").activeSelf);
        Assert.False(Obj("BtnRemoveAds2").activeSelf);
        // The relaunch clears the paid flag, yet the buttons stay hidden because the purchase is
        // kept in saved state.
        Relaunch();
        Assert.False(BridgeController.instance.paid);
        Assert.False(Obj("BtnRemoveAds1").activeSelf);
        Assert.False(Obj("BtnRemoveAds2").activeSelf);
    }

    [Fact]
    public void ARewardedAdGivesFiftyCoins()
    {
        Do("click MainMenu Cong50Coin");
        Assert.Equal(50, Func.instance.Coin);
        Assert.Equal("50", Text("TxtCoin"));
    }

    [Fact]
    public void TheShopShowsEveryKnifeLockedOrOwned()
    {
        // The grid holds nine knife buttons: unowned knives show their Lock sprite, only the
        // equipped knife is marked, and TxtVip shows on knife 8 but not on knife 0.
        Assert.Equal(9, Obj("Grid").transform.childCount);
        Assert.Equal("Knife0", Child("BtnKnife0", "SprKnife").GetComponent<UISprite>().spriteName);
        Assert.Equal("Knife1Lock", Child("BtnKnife1", "SprKnife").GetComponent<UISprite>().spriteName);
        Assert.True(Child("BtnKnife0", "SprSelected").activeSelf);
        Assert.False(Child("BtnKnife1", "SprSelected").activeSelf);
        Assert.False(Child("BtnKnife0", "TxtVip").activeSelf);
        Assert.True(Child("BtnKnife8", "TxtVip").activeSelf);
    }

    [Fact]
    public void AnOwnedKnifeIsEquippedAndALockedOneOnlyShown()
    {
        Func.instance.Weapon = new System.Collections.Generic.List<int> { 0, 3 };
        Relaunch();
        // Before the shop is opened, the knife buttons can't be clicked.
        Assert.Contains("BtnKnife3 can't be clicked", Do("click BtnKnife3"));
        // A locked knife is only previewed in SprInform, and CurrentWeapon changes only for an
        // owned knife.
        Do("click MainMenu ShowShopKnife", "click BtnKnife1");
        Assert.Equal(0, Func.instance.CurrentWeapon);
        Assert.Equal("Knife1Lock", Obj("SprInform").GetComponent<UISprite>().spriteName);
        Do("click BtnKnife3");
        Assert.Equal(3, Func.instance.CurrentWeapon);
        Assert.Equal("Knife3", Obj("SprInform").GetComponent<UISprite>().spriteName);
        Assert.True(Child("BtnKnife3", "SprSelected").activeSelf);
        Assert.False(Child("BtnKnife0", "SprSelected").activeSelf);
        // Equipping also updates the knife bar and the knife used in play, and the choice survives
        // a relaunch.
        Assert.Equal("Knife3", Obj("KnifeBar0").GetComponent<UISprite>().spriteName);
        Do("click MainMenu ShowShopKnife", "click MainMenu PlayGame");
        Assert.Equal(3, KnifeReady.ID);
        Relaunch();
        Assert.Equal("Knife3", Obj("KnifeBar0").GetComponent<UISprite>().spriteName);
        Assert.True(Child("BtnKnife3", "SprSelected").activeSelf);
    }

    [Fact]
    public void APackUnlocksItsKnivesOnlyWhenPaid()
    {
        Do("click MainMenu ShowShopKnife");
        // Pack 1 holds knives 1 and 2, as AllKnifePackShop(1) gives, so paying for it adds them to
        // Weapon and records 1 in Pack.
        Assert.Contains("knife_pack_1_099 is not paid", Do("click Pack1"));
        Assert.Empty(Func.instance.Pack);
        Assert.True(Child("Pack1", "SprCover").activeSelf);
        BridgeController.instance.paid = true;
        Do("click Pack1");
        Assert.Equal(new[] { 0, 1, 2 }, Func.instance.Weapon);
        Assert.Equal(new[] { 1 }, Func.instance.Pack);
        Assert.False(Child("Pack1", "SprCover").activeSelf);
        Assert.Equal("Knife2", Child("BtnKnife2", "SprKnife").GetComponent<UISprite>().spriteName);
        Assert.False(Child("BtnKnife2", "TxtVip").activeSelf);
        // Knife 3 is outside pack 1 and keeps its TxtVip label.
        Assert.True(Child("BtnKnife3", "TxtVip").activeSelf);
        Relaunch();
        Do("click MainMenu ShowShopKnife");
        // After a relaunch only the bought pack's cover is gone, and its knives can be equipped.
        Assert.False(Child("Pack1", "SprCover").activeSelf);
        Assert.True(Child("Pack2", "SprCover").activeSelf);
        Do("click BtnKnife1");
        Assert.Equal(1, Func.instance.CurrentWeapon);
    }

    [Fact]
    public void CrossPromotionShowsItsBannerAndVideo()
    {
        // The banner and video panel are up at launch with a sprite set and a video playing; the
        // promotion click opens the store page, and closing the panel stops the video.
        Assert.True(Shown("SprBanner"));
        Assert.NotNull(Obj("SprBanner").GetComponent<UI2DSprite>().sprite2D);
        Assert.True(Shown("PnlVideo"));
        UnityEngine.Video.VideoPlayer video = Obj("PnlVideo").GetComponent<UnityEngine.Video.VideoPlayer>();
        Assert.True(video.isPlaying);
        Assert.Contains("com.lormetix.knifefruit", video.url);
        Assert.Contains("Open URL: market://details?id=com.lormetix.knifefruit", Do("click Promotion clickCrossPromotionGame"));
        Do("click Promotion CloseVideo");
        Assert.False(Shown("PnlVideo"));
        Assert.False(video.isPlaying);
    }
}
