/*
 * Drives the achievement pages end to end. Build puts achievement assets, their container, the
 * Game Jolt system and a paged card grid into one scene, then steps a frame. Each test feeds
 * trophies through Trophies, moves pages and reads back the cards the grid created. Shown reports
 * each card as clone name, title and description, so one assertion checks both which prefab was
 * chosen and what text it got.
 */
using System.Linq;
using GameJolt.API;
using GameJolt.API.Objects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : World
{
    AchievementGUIContainer gui;
    Achievement[] all;

    /// <summary>
    /// Achievement i is named A{i} and gets trophy ID 100 + i, so trophy 102 belongs to A2 and 103
    /// to A3; one 0.02 s frame is stepped before the test acts.
    /// </summary>
    void Build(int count, int perPage)
    {
        Host.BeginScene();
        all = new Achievement[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = Asset<Achievement>();
            all[i].name = "A" + i;
            all[i].GamejoltThrophyID = 100 + i;
        }
        new GameObject("Achievements").AddComponent<AchievementContainer>().AllAchievements = all;
        new GameObject("Game Jolt").AddComponent<GamejoltAchievementSystem>();
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        var page = new GameObject("Page");
        page.transform.SetParent(canvas.transform, false);
        page.AddComponent<RectTransform>();
        page.AddComponent<GridLayoutGroup>();
        gui = page.AddComponent<AchievementGUIContainer>();
        gui.AchievedPrefab = Card("Achieved");
        gui.NotAchievedPrefab = Card("Locked");
        gui.PerPage = perPage;
        Host.EndScene();
        Host.Step(0.02f);
    }

    static AchievementGUICard Card(string name)
    {
        var card = new GameObject(name).AddComponent<AchievementGUICard>();
        card.Title = new GameObject("Title", typeof(Text)).GetComponent<Text>();
        card.Description = new GameObject("Description", typeof(Text)).GetComponent<Text>();
        card.Title.transform.SetParent(card.transform, false);
        card.Description.transform.SetParent(card.transform, false);
        Host.MakeAsset(card.gameObject);
        return card;
    }

    string[] Shown()
    {
        return gui.GetComponentsInChildren<AchievementGUICard>().Select(c => c.name + ":" + c.Title.text + ":" + c.Description.text).ToArray();
    }

    [Fact]
    public void TrophiesLoadIntoAchievementsAndTheSecondPageShowsThem()
    {
        Trophies.AddTrophy(new Trophy { ID = 102, Title = "Gatekeeper", Description = "Open the gate", Unlocked = true });
        Trophies.AddTrophy(new Trophy { ID = 103, Title = "Hoarder", Description = "Find ten chests" });
        Build(5, 2);
        GamejoltAchievementSystem.Instance.LoadAchievements();
        gui.GoForwardPage();
        Host.Step(0.02f);
        Assert.Equal(new[] { "Achieved(Clone):Gatekeeper:Open the gate", "Locked(Clone):Hoarder:Find ten chests" }, Shown());
        Assert.Equal(1, gui.Achieved);
        Assert.Equal(1, gui.NotAchieved);
        Assert.Equal(1, AchievementContainer.Instance.CompletedAchievements());
        Assert.True(AchievementContainer.Instance.GetAchivement("A3").Updated);
        Assert.False(AchievementContainer.Instance.GetAchivement("A0").Updated);
        Assert.Null(AchievementContainer.Instance.GetAchivement("Gatekeeper"));
    }

    [Fact]
    public void PagesRunFromZeroToMaxPages()
    {
        Build(5, 2);
        Assert.Equal(2, gui.MaxPages);
        for (int i = 0; i < 3; i++)
        {
            gui.GoForwardPage();
        }
        Host.Step(0.02f);
        Assert.Equal(2, gui.Page);
        Assert.Single(Shown());
        for (int i = 0; i < 3; i++)
        {
            gui.GoBackwardsPage();
        }
        Host.Step(0.02f);
        Assert.Equal(0, gui.Page);
        Assert.Equal(2, Shown().Length);
    }

    [Fact]
    public void NextFromTheLastFullPageStaysOnIt()
    {
        // Page 1 is both full and last, so the second forward step is expected to leave the page
        // at 1 rather than open an empty page 2.
        Build(2, 1);
        gui.GoForwardPage();
        gui.GoForwardPage();
        Host.Step(0.02f);
        Assert.Equal((1, 1), (gui.Page, Shown().Length));
    }

    [Fact]
    public void UnlockIsSkippedOnlyWhenTheServerConfirmedIt()
    {
        Build(3, 2);
        for (int i = 0; i < 3; i++)
        {
            Trophies.AddTrophy(new Trophy { ID = 100 + i });
        }
        // Only A0, with both Achieved and Updated set, is expected to be skipped, leaving its
        // trophy locked, while A1 and A2 get unlocked.
        all[0].Achieved = all[0].Updated = true;
        all[1].Achieved = true;
        all[2].Updated = true;
        foreach (var a in all)
        {
            GamejoltAchievementSystem.Instance.UnlockAchievement(a);
        }
        Assert.Equal(new[] { false, true, true }, all.Select(a => Trophies.Table[a.GamejoltThrophyID].Unlocked));
    }

    [Fact]
    public void ALaterGameJoltSystemDestroysItself()
    {
        Build(0, 1);
        var first = GamejoltAchievementSystem.Instance;
        // The second system is expected to be gone after 0.1 s, comparing false as a destroyed
        // Unity object, while the first stays as Instance.
        var later = Activate(Make("Game Jolt again")).AddComponent<GamejoltAchievementSystem>();
        Run(0.1f);
        Assert.False(later);
        Assert.True(first);
        Assert.Same(first, GamejoltAchievementSystem.Instance);
    }
}
