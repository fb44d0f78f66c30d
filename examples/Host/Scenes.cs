// The scenes, registered by name in build order (FirstScenes is scene 0). Each builder makes the
// objects its scripts use, by field or by the names they look up; textures and clips are blank
// placeholders.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Commands.Start calls this after Engine.Reset and before Application.LoadLevel(0), so the
        /// list is rebuilt on each start; the order of these calls sets each scene's build index.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("FirstScenes", FirstScenes);
            Engine.RegisterScene("Title", Title);
            // The five Story scenes share one builder, and each lambda passes it its own number.
            Engine.RegisterScene("Story_0BeforeTitle", () => Story(84));
            Engine.RegisterScene("Story_1BeforePartOne", () => Story(91));
            Engine.RegisterScene("Story_2BeforePartTwo", () => Story(99));
            Engine.RegisterScene("Story_3BeforePartThree", () => Story(114));
            Engine.RegisterScene("Story_4EndStoryTitle", () => Story(122));
            Engine.RegisterScene("Story1", Story1);
            Engine.RegisterScene("Story2", Story2);
            Engine.RegisterScene("Lobby", Lobby);
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("SkillPlayer", SkillPlayer);
            Engine.RegisterScene("Tutorial", Tutorial);
            Engine.RegisterScene("GamePlay", GamePlay);
            Engine.RegisterScene("Result", Result);
            Engine.RegisterScene("Credits", Credits);
            Engine.RegisterScene("Effects", Effects);
            // These two test scenes are a single root object named after the script it carries.
            Engine.RegisterScene("TestShare", () => Make("TestShare", null, typeof(TestShare)));
            Engine.RegisterScene("TestNotification", () => Make("TestNotification", null, typeof(TestNotification)));
        }

        /// <summary>
        /// The persistent managers, pointed at the game server stand-in, and the music player.
        /// </summary>
        private static void FirstScenes()
        {
            Make("DataManager", null, typeof(DataManager));
            // Commands.Start creates Server before it registers and loads scenes, so Server is set
            // here, and the data manager's requests go to that server's URL.
            DataManager.app.serverURL = Commands.Server.Url;
            GameObject share = Make("ShareManager", null, typeof(ShareManager), typeof(Leaderboard));
            // The leaderboard's web address is the same server's URL plus "/leaderboard".
            share.GetComponent<Leaderboard>().webURL = Commands.Server.Url + "/leaderboard";
            Make("SocialManager", null, typeof(SocialManager));
            Make("IAPManager", null, typeof(IAPManager));
            Make("PushManager", null, typeof(PushManager));
            Make("RewardManager", null, typeof(RewardManager));
            Make("AdManager", null, typeof(AdManager));
            // Make adds components in the order given, so the AudioSource is already on the object
            // when AudioController is added.
            AudioController audio = Make("BGM", null, typeof(AudioSource), typeof(AudioController)).GetComponent<AudioController>();
            // Each array holds blank clips named after the prefix plus an index; for example,
            // "music" with 18 gives music0 to music17.
            audio.bgAudio = Clips("music", 18);
            audio.buttonAudio = Clips("button", 5);
            audio.damageAudio = Clips("damage", 3);
            audio.enhanceAudio = Clips("enhance", 4);
            audio.reducedAudio = Clips("reduced", 3);
            audio.enemyAudio = Clips("enemy", 4);
            audio.storyAudio = Clips("story", 11);
            // The FirstScenes script object is made last, once every manager object above exists.
            Make("FirstScenes", null, typeof(FirstScenes));
        }

        private static void Title()
        {
            GameObject controller = Make("TitleController", null);
            // TitleController is added on its own, not through Make, so the reference is kept for
            // setting its fields below.
            TitleController title = controller.AddComponent<TitleController>();
            title.newGameTopic = "NEW GAME ?";
            title.newGameDesc = "Your saved game will be deleted. Start a new game?";
            title.settingPanel = Make("PanelSetting", controller);
            title.menuPopupPanel = Make("PanelPopup", controller);
            // The continue button sits at the root, but its message, like those of the other title
            // buttons, goes to the controller object.
            title.continueButton = Button("Image Button_Continue", null, controller, "TitleScene");
            title.soundButton = Button("Image Button_Mute", title.settingPanel, controller, "TitleScene").GetComponent<UIButton>();
            title.soundButton.normalSprite = "buttonSound";
            // Fill runs after the fields set above, so only the fields still null or empty get
            // placeholder children under the controller.
            Fill(title);
            foreach (string name in new[] { "Image Button_NewGame", "Image Button_Credit", "Image Button_Setting", "Image Button_Tutorial" })
                Button(name, null, controller, "TitleScene");
            Button("Image Button_Share", null, controller, "Share");
            Button("Image Button_Invite", null, controller, "Invite");
            Button("Image Button_Like", null, controller, "Like");
            Button("Image Button_Resume", title.settingPanel, controller, "TitleScene");
            Button("Image Button_yes", title.menuPopupPanel, controller, "TitleScene");
            Button("Image Button_no", title.menuPopupPanel, controller, "TitleScene");
            Label("LabelTopic", title.menuPopupPanel);
            Label("LabelTextConfirm", title.menuPopupPanel);
            // The panels are switched off only after their buttons and labels exist under them.
            // PanelBGPopup is not assigned here, so unless the script gives it a value, this
            // switches off Fill's placeholder.
            title.settingPanel.SetActive(false);
            title.menuPopupPanel.SetActive(false);
            title.PanelBGPopup.SetActive(false);
            // The black overlay sits at the root, outside every panel.
            Black("TextureBlack", null);
        }
    }
}
