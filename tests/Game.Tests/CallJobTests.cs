/*
 * Calls the game's managers directly, outside any scene, to check saving, cloud storage, daily
 * rewards and notifications, push registration, social login and posts, the leaderboard and
 * localised text. Each test boots a saved profile, makes the manager's call, then lets Engine.Run
 * or Await advance frames so callbacks and coroutines finish before anything is asserted. Results
 * are read from the game's statics, PlayerPrefs, the saved profile file, the captured log and the
 * host's Commands.Server and platform classes such as FacebookAndroid and ELANManager. Skipping
 * the frame steps would leave callbacks unfired and the assertions would see the old state.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The managers' work that no scene calls (profile, cloud, rewards, push, Facebook, sharing,
    /// leaderboard, text): each through its public call, as the game's managers stand after boot.
    /// </summary>
    public class CallJobTests : Play
    {
        [Fact]
        public void ProfileSaveIsCheckedByItsIntegrityHash()
        {
            BootSaved();
            DataManager.player.Money = 70;
            DataManager.SaveProfile();
            Assert.True(AppManager.IsIntegrityValid());
            Assert.Equal(70, SavedProfile().Money);

            // Even one appended space makes the integrity check fail against the saved file.
            File.AppendAllText(Path.Combine(dir, "Data", "playerprofile.xml"), " ");
            Assert.False(AppManager.IsIntegrityValid());

            // Resetting and loading writes a profile that passes the check again, with
            // IsNewProfile at 0 where the booted profile had 1.
            DataManager.ResetProfile();
            DataManager.LoadProfile();
            Assert.True(AppManager.IsIntegrityValid());
            Assert.Equal(0, DataManager.player.IsNewProfile);
        }

        [Fact]
        public void CloudSaveLoadAndResetGoThroughTheServer()
        {
            BootSaved();
            // Keyed on the per-test folder so cloud entries from different tests do not share a
            // server slot.
            DataManager.fbId = "cloud-" + dir.GetHashCode();
            DataManager.player.Money = 321;
            Await("DataManager", DataManager.SaveToCloud(null));
            Assert.Contains("<Money>321</Money>", Commands.Server.Storage[DataManager.fbId]);

            DataManager.player.Money = 0;
            // Loading back overwrites the local money with the stored 321.
            Await("DataManager", DataManager.LoadFromCloud(null));
            Assert.Equal(321, DataManager.player.Money);

            DataManager.player.Money = 5;
            bool called = false;
            // The reset calls back, and afterwards the server holds the current local profile with
            // money 5.
            Await("DataManager", DataManager.ResetCloudData(new ActionCallable(() => called = true)));
            Assert.True(called);
            Assert.Contains("<Money>5</Money>", Commands.Server.Storage[DataManager.fbId]);

            // No server answers: the load keeps the profile and still calls back.
            DataManager.app.serverURL = "http://127.0.0.1:1";
            called = false;
            Await("DataManager", DataManager.LoadFromCloud(new ActionCallable(() => called = true)));
            Assert.True(called);
            Assert.Equal(5, DataManager.player.Money);
        }

        [Fact]
        public void DailyRewardComesOnceADayWithItsNotification()
        {
            BootSaved();
            Assert.Equal(1, RewardManager.GetDailyReward());
            // A second claim the same day gives 0, and only one notification is pending after both
            // calls.
            Assert.Equal(0, RewardManager.GetDailyReward());
            ELANNotification notification = Assert.Single(ELANManager.Pending);
            Assert.Equal("Daily Reward", notification.Title);
            // The delay is in seconds, between one second and two days.
            Assert.InRange(notification.Delay, 1, 48 * 3600);
        }

        [Fact]
        public void PushRegistrationReachesTheServer()
        {
            BootSaved();
            PushManager.Register();
            // Registration finishes over frames; 0.2 s lets the pref and the log line appear.
            Engine.Run(0.2f);
            Assert.Equal(1, PlayerPrefs.GetInt("PushRegistered"));
            Assert.Contains(log, line => line.StartsWith("Urban Airship Registered succeeded: APID = "));
            // The log prefix checked above is 43 characters long, so Substring(43) leaves just the
            // id sent to the server.
            string apid = log.Find(line => line.StartsWith("Urban Airship")).Substring(43);
            Assert.Contains(Commands.Server.Devices, device => device.Apid == apid && device.Os == "android");
        }

        [Fact]
        public void FacebookConnectThenMeAndFriends()
        {
            BootSaved();
            bool connected = false;
            Assert.True(SocialManager.Connect(new ActionCallable(() => connected = true), new ActionCallable((string e) => { })));
            // Connect returns true at once, but its callback only fires once frames run.
            Assert.False(connected);
            Engine.Run(0.2f);
            Assert.True(connected);
            Assert.Equal(1, PlayerPrefs.GetInt("FacebookConnected"));

            bool ready = false;
            SocialManager.GetMeAndFriends(new ActionCallable(() => ready = true));
            Engine.Run(0.2f);
            Assert.True(ready);
            Assert.Equal(FacebookAndroid.UserId, SocialManager.meId);
            Assert.Equal(FacebookAndroid.UserId, DataManager.fbId);
            Assert.Equal(new object[] { "Friend Two", "Friend Three" }, SocialManager.friendNames.ToArray());

            // The connection drops after the player's own answer, before the friends are asked.
            ready = false;
            SocialManager.GetMeAndFriends(new ActionCallable(() => ready = true));
            Application.internetReachability = NetworkReachability.NotReachable;
            Engine.Run(0.2f);
            // The callback still fires after the drop, with the friend list left empty.
            Assert.True(ready);
            Assert.Empty(SocialManager.friendNames);
        }

        [Fact]
        public void ScorePostFillsInTheScoreAndReportsSuccess()
        {
            BootSaved();
            SocialManager.Connect(new ActionCallable(() => { }), null);
            Engine.Run(0.2f);
            // Nullable so a callback that never fires stays distinct from a failed post.
            bool? posted = null;
            System.Collections.Hashtable data = new System.Collections.Hashtable();
            // The "[score]" key is filled into the score entry's text, giving the post checked
            // below.
            data["[score]"] = 250;
            ShareManager.Post("score", false, data, new ActionCallable((bool ok) => posted = ok));
            Engine.Run(0.1f);
            Assert.True(posted);
            Assert.Equal("I scored 250. Can you beat it?", FacebookAndroid.Posts[FacebookAndroid.Posts.Count - 1]);
        }

        [Fact]
        public void TitleReportsTheMoneyAsTheSignedInPlayersScore()
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                p.Money = 4321;
            });
            Run("load Title", "wait 0.2");
            // With no signed-in player, loading Title submits nothing under an empty id.
            Assert.False(Commands.Server.Scores.ContainsKey(""));

            FacebookAndroid.UserId = "title-" + dir.GetHashCode();
            SocialManager.Connect(new ActionCallable(() => { }), null);
            SocialManager.GetMeAndFriends(new ActionCallable(() => { }));
            Engine.Run(0.2f);
            Run("load Title", "wait 0.2");
            // Title submits the money, 4321, as the score under the signed-in id, with the name
            // from the player's own request.
            Assert.Equal(4321, Commands.Server.Scores[FacebookAndroid.UserId].Value);
            Assert.Equal("Player One", Commands.Server.Scores[FacebookAndroid.UserId].Name);
        }

        [Fact]
        public void LeaderboardSubmitsAndGetsScores()
        {
            BootSaved();
            Leaderboard board = Find<Leaderboard>("ShareManager");
            string me = "lb-" + dir.GetHashCode();
            Await("ShareManager", board.SubmitScore(me, "Me", 900000));
            Await("ShareManager", board.SubmitScore(me + "x", "Other", 900001));
            bool called = false;
            Await("ShareManager", board.GetScores(5, new List<string> { me, me + "x" }, new ActionCallable(() => called = true)));
            Assert.True(called);
            // Scores come back highest first, so the "x" id with 900001 leads, and scores are
            // returned as strings.
            Assert.Equal(new[] { me + "x", me }, board.ids.ToArray());
            Assert.Equal(new[] { "Other", "Me" }, board.names.ToArray());
            Assert.Equal(new[] { "900001", "900000" }, board.scores.ToArray());
        }

        [Fact]
        public void LocalisedTextFollowsTheLanguage()
        {
            BootSaved();
            TextManager.Init();
            string english = TextManager.GetText("play");
            // Switching currentLang changes what GetText returns without a second Init.
            TextManager.currentLang = "TH";
            Assert.NotEqual(english, TextManager.GetText("play"));
            Assert.False(string.IsNullOrEmpty(english));
        }
    }
}
