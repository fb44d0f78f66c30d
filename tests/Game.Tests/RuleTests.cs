/*
 * Checks the progress and manager rules that the lobby, stage select, result and reward screens
 * depend on, calling their methods directly rather than through taps. ProgressRuleTests builds
 * profiles with chosen cleared stages, then queries LobbyController, CurrentStageInfo and
 * PlayerProfile. ManagerRuleTests drives daily rewards, purchases, posts, achievements and text
 * loading, advancing frames where callbacks are involved. Stages come three to a part, as Part =
 * id / 3 in the saved helper, so stage 4 falls in part 1 and stage 8 ends part 2.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of progress that the lobby, stage select and result screens rest on.
    /// </summary>
    public class ProgressRuleTests : Play
    {
        [Fact]
        public void WorldsOpenAsThePreviousWorldIsCleared()
        {
            BootSaved(0, 1, 2);
            // A component on a bare GameObject is enough; no scene is loaded.
            LobbyController lobby = new GameObject("Lobby").AddComponent<LobbyController>();
            // 0 means playable and 1 locked: clearing stages 0 to 2 opens worlds 0 and 1 but not 2
            // or 3.
            Assert.Equal(0, lobby.CheckCanPlayLobby(0));
            Assert.Equal(0, lobby.CheckCanPlayLobby(1));
            Assert.Equal(1, lobby.CheckCanPlayLobby(2));
            Assert.Equal(1, lobby.CheckCanPlayLobby(3));
            // Cleared stages over the three in the part.
            Assert.Equal("3/3", lobby.GetProgressString(0));
            Assert.Equal("0/3", lobby.GetProgressString(1));
        }

        [Fact]
        public void AnUnclearedStageLocksTheNextWorld()
        {
            BootSaved(0, 1);
            // A stage entry with Progress 0 counts as uncleared, so world 1 stays locked and world
            // 0 shows 2/3.
            DataManager.player.stageProgressList.Add(new StageProgress { ID = 2, Part = 0, Progress = 0 });
            LobbyController lobby = new GameObject("Lobby").AddComponent<LobbyController>();
            Assert.Equal(1, lobby.CheckCanPlayLobby(1));
            Assert.Equal("2/3", lobby.GetProgressString(0));
        }

        [Fact]
        public void NextStageStaysInItsPartUntilThePartEnds()
        {
            BootSaved();
            CurrentStageInfo.SettingStage(1, DataManager.stage.stageList[1]);
            Assert.False(CurrentStageInfo.CheckLastStageInThisPart());
            // Within a part the ID and the place both step to 2; past the part's last stage the ID
            // goes on to 3 while the place resets to 0.
            CurrentStageInfo.GoToNextStage();
            Assert.Equal(2, CurrentStageInfo.currentStageInfo.ID);
            Assert.Equal(2, CurrentStageInfo.currentStage);
            Assert.True(CurrentStageInfo.CheckLastStageInThisPart());
            CurrentStageInfo.GoToNextStage();
            Assert.Equal(3, CurrentStageInfo.currentStageInfo.ID);
            Assert.Equal(0, CurrentStageInfo.currentStage);

            // Stage 8 at place 2 is likewise the last of its part.
            CurrentStageInfo.SettingStage(2, DataManager.stage.stageList[8]);
            Assert.True(CurrentStageInfo.CheckLastStageInThisPart());
        }

        [Fact]
        public void ProgressLookupAddsAMissingStageOnceAndFindsTheFurthest()
        {
            BootSaved();
            Assert.Equal(0, DataManager.player.GetLastStage().ID);
            // A missing stage is added with Progress 0 and Part 1, as 4 / 3.
            StageProgress progress = DataManager.player.GetStageProgressByID(DataManager.stage.stageList[4]);
            Assert.Equal(0, progress.Progress);
            Assert.Equal(1, progress.Part);
            // Asking again returns the same entry instead of adding a duplicate.
            Assert.Same(progress, DataManager.player.GetStageProgressByID(DataManager.stage.stageList[4]));
            DataManager.player.GetStageProgressByID(DataManager.stage.stageList[2]);
            // The furthest stage is found by ID, so adding stage 2 leaves 4 as the last and the
            // list holds just two entries.
            Assert.Equal(4, DataManager.player.GetLastStage().ID);
            Assert.Equal(2, DataManager.player.stageProgressList.Count);
        }
    }

    /// <summary>
    /// Rules of the managers behind rewards, purchases, sharing and text.
    /// </summary>
    public class ManagerRuleTests : Play
    {
        [Fact]
        public void DailyCountRestartsAfterADayAway()
        {
            BootSaved();
            // Whole hours since 1970, the same unit NextDaily is written in below.
            int hour = (int)((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds) / 3600;
            PlayerPrefs.SetInt("DailyCount", 3);
            PlayerPrefs.SetInt("NextDaily", hour - 1);
            // One hour past NextDaily continues the streak, so a count of 3 becomes 4.
            Assert.Equal(4, RewardManager.GetDailyReward());
            PlayerPrefs.SetInt("NextDaily", hour - 24);
            // A full day past restarts the count at 1.
            Assert.Equal(1, RewardManager.GetDailyReward());
            Assert.Single(ELANManager.Pending);
        }

        [Fact]
        public void UnpaidPurchaseFailsAndPaidConsumableSucceedsOnce()
        {
            BootSaved();
            List<string> results = new List<string>();
            ActionCallable success = new ActionCallable((int index, int quantity) => results.Add("paid " + index + " x" + quantity));
            ActionCallable fail = new ActionCallable((string reason) => results.Add(reason));
            IAPManager.Purchase(1, 1, success, fail);
            Engine.Run(0.2f);
            // Until payment is enabled the purchase fails with "failed"; afterwards the same
            // consumable succeeds on each of the two purchases, quantity 1.
            GoogleIAB.PurchasesPay = true;
            IAPManager.Purchase(1, 1, success, fail);
            Engine.Run(0.2f);
            IAPManager.Purchase(1, 1, success, fail);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "failed", "paid 1 x1", "paid 1 x1" }, results.ToArray());
        }

        [Fact]
        public void PostFallsBackToTheDefaultEntryAndSkipsUnknownIds()
        {
            BootSaved();
            SocialManager.Connect(new ActionCallable(() => { }), null);
            Engine.Run(0.2f);
            DataManager.share.objects.Add(new ShareObject { ID = "bare" });
            int posts = FacebookAndroid.Posts.Count;
            // An entry with only an ID falls back to the default text, while an unknown ID returns
            // false and posts nothing, so only one post is added.
            ShareManager.Post("bare", false, null, new ActionCallable(() => { }));
            Assert.False(ShareManager.Post("unknown", false, null, new ActionCallable(() => { })));
            Engine.Run(0.1f);
            Assert.Equal(posts + 1, FacebookAndroid.Posts.Count);
            Assert.Equal("Come and play with me!", FacebookAndroid.Posts[posts]);

            Application.internetReachability = NetworkReachability.NotReachable;
            bool called = false;
            ShareManager.PostRecommend(new ActionCallable(() => called = true));
            Engine.Run(0.1f);
            // Offline, the recommend post never calls back.
            Assert.False(called);
        }

        [Fact]
        public void AnAchievementIsKeptOnce()
        {
            BootSaved();
            ShareManager.PostAchievement("th.co.dralano.proengine.firsttime", 100);
            // Posting the same achievement twice still saves it just once.
            ShareManager.PostAchievement("th.co.dralano.proengine.firsttime", 100);
            Engine.Run(0.1f);
            Assert.Equal(new[] { "th.co.dralano.proengine.firsttime" }, SavedProfile().achievements.ToArray());
            Assert.True(ShareManager.isAchievementUnlocked("th.co.dralano.proengine.firsttime"));
        }

        [Fact]
        public void TextLoadedTwiceKeepsTheFirstEntries()
        {
            BootSaved();
            TextManager.Init();
            TextManager.Init();
            // Loading twice logs the duplicate-key message five times and keeps the first loaded
            // entries.
            Assert.Equal(5, log.FindAll(line => line == "TextManager: Init: Duplicate key").Count);
            Assert.Equal("Play", TextManager.GetText("play"));
            TextManager.currentLang = "FR";
            // An unknown language gives null rather than falling back to English.
            Assert.Null(TextManager.GetText("play"));
        }
    }
}
