/*
 * Boots a game profile, drives each screen with scripted host commands, and checks the labels,
 * scene names and saved profile each one leaves behind. Each test starts from Boot, which takes a
 * callback that edits the fresh profile, or from BootSaved, whose arguments list stage IDs. Run
 * then plays its commands in order: taps and GUI presses are followed by waits so that scene loads
 * and timed steps finish before the asserts read the scene. SavedProfile reads back what was
 * written, which separates persisted state from what is only shown on screen.
 */
using System.IO;
using Host;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The jobs a player reaches on screen, played with the host's taps and waits on the scenes as
    /// the host builds them.
    /// </summary>
    public class ScreenJobTests : Play
    {
        [Fact]
        public void NewProfileBootsIntoTheOpeningStory()
        {
            // A fresh profile with no changes is expected to go straight into the opening story
            // rather than the title.
            Boot();
            Assert.Equal("Story_0BeforeTitle", Scene);
        }

        [Fact]
        public void NewGameOnASavedProfileAsksThenResetsIt()
        {
            // The profile is saved with stages 0 and 1, so New Game has progress to wipe and asks
            // for confirmation first.
            BootSaved(0, 1);
            Run("tap Image Button_NewGame");
            Assert.Equal("NEW GAME ?", Find<UILabel>("LabelTopic").text);
            Run("tap Image Button_yes", "wait 0.5");
            Assert.Equal("Story_0BeforeTitle", Scene);
            Assert.True(MainStory.goToTutor);
            Assert.Empty(DataManager.player.stageProgressList);
            // Resetting must remove the profile file under the data folder, as well as clearing
            // the progress list in memory.
            Assert.False(File.Exists(Path.Combine(dir, "Data", "playerprofile.xml")));
        }

        [Fact]
        public void OpeningStoryStepsByTapToTitle()
        {
            Boot();
            // The waits let each dialog line finish before the next tap; a tap sent too early
            // would not move the story on at the expected point.
            Run("wait 9.5", "tap Collider", "wait 2.1", "tap Collider", "wait 4.1", "tap Collider", "wait 4.1");
            Assert.Equal(DataManager.dialog.dialogList[87].Say, Find<UILabel>("dialogLabel").text);
            Run("tap Collider", "wait 4.5");
            Assert.Equal("Nooooooooooooo!!!", Find<UILabel>("dialogLabel").text);
            Run("wait 5.5");
            Assert.Equal("Title", Scene);
        }

        /// <summary>
        /// Part equals id / 3 and Progress is 1 only for ids below 4. Ids 0 to 2 fall in part 0,
        /// all cleared, so it shows 3/3. Ids 3 and 4 fall in part 1, where only id 3 is cleared, so
        /// it shows 1/3.
        /// </summary>
        [Fact]
        public void LobbyShowsProgressAndPlaysTheCentredWorld()
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                for (int id = 0; id <= 4; id++)
                    p.stageProgressList.Add(new StageProgress { ID = id, Part = id / 3, Progress = id < 4 ? 1 : 0 });
            });
            Run("tap Image Button_Continue", "wait 2");
            Assert.Equal("Lobby", Scene);
            Assert.Contains("Label: 3/3", Shown());
            Assert.Contains("Label: 1/3", Shown());
            // World2 has no stage progress in this profile, so its name is expected to be masked.
            Assert.Equal("??????", GameObject.Find("Image World2").transform.FindChild("LabelStageName").GetComponent<UILabel>().text);
            Run("tap Image Button_Play", "wait 0.5");
            Assert.Equal("MainMenu", Scene);
            // Play opens the part the lobby has centred, which is part 1 with this progress.
            Assert.Equal(1, MainMenu.partSelected);
        }

        [Fact]
        public void GalleryPlaysAnOpenStoryAndReturnsToTheLobby()
        {
            BootSaved();
            // Movie3 is tapped first to show that a story not yet opened keeps the player in the
            // lobby.
            Run("tap Image Button_Continue", "wait 2", "tap Image Button_Movie", "tap Movie3");
            Assert.Equal("Lobby", Scene);
            Run("tap Movie1", "wait 0.1");
            Assert.Equal("Story_1BeforePartOne", Scene);
            // Each wait is paired with the tap that follows it, so the story moves one line per
            // entry.
            foreach (string wait in new[] { "4.1", "1.1", "8.1", "1.1", "1.1", "1.1", "3.1" })
                Run("wait " + wait, "tap Collider");
            Run("wait 7.5");
            Assert.Equal("Lobby", Scene);
            // On return, the lobby is expected to show the movie panel again rather than the world
            // view.
            Assert.True(GameObject.Find("PanelMovie").activeInHierarchy);
        }

        [Fact]
        public void StageSelectShowsTheCurrentStageAndATenthOnReplays()
        {
            BootSaved(0, 1, 2, 3);
            // The static part selection is set before the load, so MainMenu opens on part 1 with
            // stages 0 to 3 cleared.
            MainMenu.partSelected = 1;
            Run("load MainMenu", "wait 1");
            Assert.Equal("2 - 2", Find<UILabel>("labelStage").text);
            Assert.Equal("Reward : 300", Find<UILabel>("labelReward").text);
            Assert.Equal("Gargoyle", Find<UILabel>("labelBossName").text);
            // Next is disabled because the shown stage is the furthest one reached.
            Assert.False(Find<UIButton>("Image Button_Next").isEnabled);
            Run("tap Image Button_Back");
            // Back moves to a stage that has already been cleared, and its reward drops from 300
            // to 25.
            Assert.Equal("Reward : 25", Find<UILabel>("labelReward").text);
            Run("tap Image Button_Play", "wait 0.5");
            Assert.Equal("GamePlay", Scene);
            // Play starts the stage selected after Back, whose ID is 3.
            Assert.Equal(3, CurrentStageInfo.currentStageInfo.ID);
        }

        [Fact]
        public void SkillShopSellsTheNextSkillForMoney()
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                p.Money = 700;
            });
            // With 700 money, the first skill costs 100, so after buying it 600 is expected both
            // on screen and in the saved profile.
            Run("load SkillPlayer", "wait 1", "tap Image Skill1");
            Assert.Equal("$ 100", Find<UILabel>("labelSkillCost").text);
            Run("tap Image Button_UpSkill");
            Assert.Equal("600", Find<UILabel>("labelMoney").text);
            Assert.Equal("Flame-unlock", Find<UIButton>("Image Skill1").normalSprite);
            // Skills are saved as a comma-separated list of IDs, and the bought skill 1 is
            // appended after 0.
            Assert.Equal("0,1", SavedProfile().Skills);
            Assert.Equal(600, SavedProfile().Money);
        }

        [Fact]
        public void TutorialPagesThroughAndSkipsIntoBattle()
        {
            Boot();
            // A fresh profile reaches the tutorial from the second Play tap, which follows the
            // lobby and the menu.
            Run("load Lobby", "wait 2", "tap Image Button_Play", "wait 0.5", "tap Image Button_Play", "wait 0.5");
            Assert.Equal("Tutorial", Scene);
            Assert.False(Find<UIButton>("Image Button_Back").isEnabled);
            foreach (string wait in new[] { "1", "4.5", "5" })
                Run("tap Image Button_Next", "wait " + wait);
            Run("tap Image Button_Next", "wait 1.5");
            Assert.Equal("Let's help Alice to defeat all monsters before her HPs are exhausted", Find<UILabel>("tutorLabel").text);
            // Next is disabled on the last page, so Skip is the only way into battle from here.
            Assert.False(Find<UIButton>("Image Button_Next").isEnabled);
            Run("tap Image Button_Skip");
            Assert.Equal("GamePlay", Scene);
            Assert.Equal(1, SavedProfile().IsNewProfile);
        }

        [Fact]
        public void PotionShopFailsUnpaidAndAddsFiveWhenPaid()
        {
            BootSaved();
            // The first purchase is made while the IAB stub does not pay, so the shop must report
            // failure and leave the stock unchanged.
            Run("load MainMenu", "wait 1", "tap Image Button_MPpotion", "tap Image Button_Yes", "wait 1.2");
            Assert.Equal("Purchase Fail!!", Find<UILabel>("LabelStatusPurchase").text);
            Run("tap Image Button_OK");
            GoogleIAB.PurchasesPay = true;
            Run("tap Image Button_MPpotion", "tap Image Button_Yes", "wait 1.2");
            Assert.Equal("Purchase Successfully!!", Find<UILabel>("LabelStatusPurchase").text);
            // The count of 8 is checked both on the label and in the saved profile, which shows
            // the purchase was persisted.
            Assert.Equal("8", Find<UILabel>("LabelMPpotion").text);
            Assert.Equal(8, SavedProfile().MpPotionAmount);
        }

        [Fact]
        public void CreditsTakeATapOnlyAfterTwentySeconds()
        {
            BootSaved();
            // The tap at 5 seconds is too early and is ignored. The tap at about 20.6 seconds is
            // accepted.
            Run("load Credits", "wait 5", "tap Collider", "wait 0.1");
            Assert.Equal("Credits", Scene);
            Run("wait 15.5", "tap Collider", "wait 0.1");
            Assert.Equal("Title", Scene);
        }

        [Fact]
        public void TestPanelsConnectShareAndScheduleNotifications()
        {
            BootSaved();
            // Each gui command presses the GUILayout button carrying that text. The short waits
            // let the asynchronous callbacks write their results to the log.
            Run("load TestShare", "wait 0.1", "gui Connect", "wait 0.2", "gui Share score", "wait 0.2", "gui Invite", "wait 0.2");
            Assert.Contains("Did connect", GUILayout.Labels);
            Assert.Contains("Login succeeded", log);
            Assert.Contains("succeeded", log);
            Assert.Contains("succeeded=True, totalInvite=0", log);

            Run("load TestNotification", "wait 0.1", "gui Schedule type1", "gui Schedule type2", "gui Cancel type1");
            Assert.Contains("Cancel type1", GUILayout.Labels);
            // Two notifications are scheduled and the first is then cancelled, so exactly one
            // remains pending, with the second one's title.
            Assert.Equal("Title2", Assert.Single(ELANManager.Pending).Title);
            // The gift handler is called directly with a refusal and 5 seconds, to check the
            // message it puts on the GUI.
            Find<TestNotification>("TestNotification").SendGiftHandler(false, 5);
            Run("wait 0.1");
            Assert.Contains("You need to wait for 5 seconds", GUILayout.Labels);
        }

        [Fact]
        public void EffectSpawnerPlacesTheChosenEffectUnderTheMouse()
        {
            BootSaved();
            // Holding the mouse for 0.3 seconds spawns effects repeatedly under the cursor. The
            // exact count depends on frame timing, so only a range is asserted.
            Run("load Effects", "wait 0.1", "mouse 300 200", "hold", "wait 0.3", "release");
            int spawned = 0;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name == "EffectRise(Clone)")
                    spawned++;
            }
            Assert.InRange(spawned, 3, 5);
            Run("key space");
            Assert.Equal("1", Find<GUIText>("writeThis").text);
            Run("wait 3");
            // The spawned effects are expected to remove themselves within 3 seconds.
            Assert.Null(GameObject.Find("EffectRise(Clone)"));

            scaleThisTimed grow = new GameObject("Grow").AddComponent<scaleThisTimed>();
            grow.scale = 2f;
            grow.delayBeforeBegin = 0.5f;
            grow.scaleUpTime = 1f;
            grow.remainScaled = 1f;
            grow.scaleDownTime = 1f;
            // After a 0.5 second delay and a 1 second scale-up to 2, the scale at t=1 is halfway,
            // about 1. At t=2 it is held at 2. At t=4 the 1 second scale-down has ended at 0.
            Run("wait 1");
            Assert.InRange(grow.transform.localScale.x, 0.9f, 1.1f);
            Run("wait 1");
            Assert.Equal(2f, grow.transform.localScale.y);
            Run("wait 2");
            Assert.Equal(0f, grow.transform.localScale.z);
        }

        [Fact]
        public void EverySoundNameAndMusicIndexPlaysItsClip()
        {
            BootSaved();
            AudioController audio = Find<AudioController>("BGM");
            string[] sounds = { "tapskill", "button0", "confirm", "button1", "upgrade", "button2", "tapbutton", "button3", "potion", "button4",
                "hitHP", "enemy0", "hitMP", "enemy1", "incMonHP", "enemy2", "restoreHP", "enemy3", "damage001", "damage0", "damage002", "damage1",
                "damage003", "damage2", "enhance001", "enhance0", "enhance002", "enhance1", "enhance003", "enhance2", "enhance004", "enhance3",
                "reduced001", "reduced0", "reduced002", "reduced1", "reduced003", "reduced2", "win", "music5", "lose", "music6",
                "scream", "story0", "footstep", "story1", "goodBook", "story2", "badBook", "story3", "kick", "story4", "recovery", "story5",
                "inWhiteCastle", "story6", "bedroom", "story7", "startStory", "story8", "talkWithHat", "story9", "thunder", "story10" };
            // Entries alternate between a sound name passed to PlaySound and the clip name
            // expected to play, so i steps by 2.
            for (int i = 0; i < sounds.Length; i += 2)
            {
                audio.PlaySound(sounds[i]);
                Assert.Equal(sounds[i + 1], audio.audio.lastOneShot.name);
            }
            // Only these indices are checked, and each is expected to load the clip named music
            // plus the index and to report it as playing.
            foreach (int index in new[] { 0, 1, 2, 3, 4, 8, 10, 12, 13, 14, 17 })
            {
                audio.PlayMusic(index);
                Assert.Equal("music" + index, audio.audio.clip.name);
                Assert.True(audio.IsPlaying(index));
            }
        }
    }
}
