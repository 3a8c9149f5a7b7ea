/*
 * Drives the menu's ball carousel: sliding left and right, the buy prompt, paying in gems,
 * selecting a ball and saving each change, plus the two ways of earning gems. Item reads a
 * carousel entry by ball index. Its children hold the price text (0), the ball image (2) and the
 * selected mark (3).
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static Transform Item(int ball) => Scene.Find("lstBall").transform.GetChild(ball);

    [Fact]
    public void J7_TheCarouselSlidesSelectsAndBuysBalls()
    {
        Game.Start(prefs: "Gem=300");
        Game.Do("wait 3");
        // There are 22 balls. Ball 0 is owned and selected, so its price is hidden and its mark is
        // on; ball 1 costs 200.
        Assert.Equal(22, Scene.Find("lstBall").transform.childCount);
        Assert.False(Item(0).GetChild(0).gameObject.activeSelf);
        Assert.True(Item(0).GetChild(3).gameObject.activeSelf);
        Assert.Equal("200", Item(1).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("lstSprBall1", Item(1).GetChild(2).GetComponent<Image>().sprite.name);
        Assert.Equal("lstSprBallHightColor11", Item(11).GetChild(2).GetComponent<Image>().sprite.name);

        // Sliding left centres ball 1. Selecting a ball that is not owned opens the buy prompt
        // instead of choosing it.
        Game.Do("click StaticScript.ButtonSelectBallLeft", "wait 0.5", "click StaticScript.ButtonSelectBall");
        Assert.Equal(Position("middle"), Item(1).position);
        Assert.True(Game.Active("cvGameAskBuyBall"));
        // Buying pays 200 of the 300 gems, selects ball 1, moves the mark and saves everything.
        // The saved ball list now starts 0-0, so ball 1's entry matches owned ball 0.
        string output = Game.Do("click StaticScript.ButtonAskBuyBallYes");
        Assert.Contains("[Firebase] LogEvent Buy1Ball", output);
        Assert.Equal(100, StaticScript.gem);
        Assert.Equal(1, StaticScript.selectedBall);
        Assert.True(Item(1).GetChild(3).gameObject.activeSelf);
        Assert.False(Item(0).GetChild(3).gameObject.activeSelf);
        Assert.StartsWith("0-0-250-250-300", PlayerPrefs.GetString("ListBall"));
        Assert.Equal(100, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedBall"));
        Assert.Equal("sprBall1", Game.Get<SpriteRenderer>("Ball").sprite.name);

        // Sliding back right and selecting owned ball 0 switches to it straight away, with no
        // prompt.
        Game.Do("click StaticScript.ButtonSelectBallRight", "wait 0.5", "click StaticScript.ButtonSelectBall");
        Assert.Equal(0, StaticScript.selectedBall);
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedBall"));
        Assert.Equal("sprBall0", Game.Get<SpriteRenderer>("Ball").sprite.name);
    }

    /// <summary>
    /// Anchor x positions of the carousel slots: left -2, middle 0, right 2.
    /// </summary>
    static Vector3 Position(string anchor)
    {
        return new Vector3(anchor == "left" ? -2 : anchor == "right" ? 2 : 0, 0);
    }

    [Fact]
    public void TheCarouselWrapsRoundAndIgnoresClicksWhileItSlides()
    {
        Game.Start();
        // The second right click comes while the first slide is still running and is ignored.
        // Index 0 therefore wraps once, to 21, not twice.
        Game.Do("wait 3", "click StaticScript.ButtonSelectBallRight", "click StaticScript.ButtonSelectBallRight");
        Assert.Equal(21, StaticScript.selectBall);
        Game.Do("wait 0.5");
        Assert.Equal(Position("middle").x, Item(21).position.x, 3);
        Assert.Equal(Position("left").x, Item(20).position.x, 3);
        // Two left slides, each given time to finish, wrap 21 to 0 and then to 1.
        Game.Do("click StaticScript.ButtonSelectBallLeft", "wait 0.5", "click StaticScript.ButtonSelectBallLeft", "wait 0.5");
        Assert.Equal(1, StaticScript.selectBall);
    }

    [Fact]
    public void BuyingWithTooFewGemsOpensTheShopWhereAVideoGivesFiftyGems()
    {
        Game.Start(prefs: "Gem=150");
        // With 150 gems the 200 price is refused: the shop opens, and nothing is paid or selected.
        Game.Do("wait 3", "click StaticScript.ButtonSelectBallLeft", "wait 0.5", "click StaticScript.ButtonSelectBall", "click StaticScript.ButtonAskBuyBallYes");
        Assert.True(Game.Active("cvGameShop"));
        Assert.Equal(150, StaticScript.gem);
        Assert.Equal(0, StaticScript.selectedBall);
        // A video pays 50 gems. A second video straight after pays nothing and shows the reward
        // warning, but 3 s later a video pays again.
        Game.Do("click StaticScript.ButtonShopAds");
        Assert.Equal(200, StaticScript.gem);
        Assert.Equal(200, PlayerPrefs.GetInt("Gem"));
        Assert.Equal("lstSprBall1", Item(1).GetChild(2).GetComponent<Image>().sprite.name);
        Game.Do("click StaticScript.ButtonShopAds");
        Assert.Equal(200, StaticScript.gem);
        Assert.True(Game.Active("objWarningReward"));
        Game.Do("wait 3", "click StaticScript.ButtonShopAds");
        Assert.Equal(250, StaticScript.gem);
    }

    [Fact]
    public void TheGameOverRewardButtonGivesFiftyGems()
    {
        // With the AllBall=1 and Continue=1 prefs, a miss ends the game and shows the reward
        // button, which pays 50 once and then hides.
        Game.Play("AllBall=1", "Continue=1");
        Game.Shoot("hit OutSide");
        Assert.True(Game.Active("objBtnRewardOver"));
        Game.Do("click StaticScript.ButtonOverReward objBtnRewardOver");
        Assert.False(Game.Active("objBtnRewardOver"));
        Assert.Equal(50, StaticScript.gem);
    }
}
