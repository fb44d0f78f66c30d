using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The battle: "Controller" with its six scripts (GameController first, its Awake loads
        /// the profile), three enemy slots, the skill grid and prefab, the player's avatar,
        /// labels and potions, the intro dialog, the round banner, the pause and confirm panels.
        /// </summary>
        private static void GamePlay()
        {
            GameObject controller = Make("Controller", null);
            GameController game = controller.AddComponent<GameController>();
            controller.AddComponent<ActionController>();
            Player player = controller.AddComponent<Player>();
            FxController fx = controller.AddComponent<FxController>();
            StageAnimation stage = controller.AddComponent<StageAnimation>();
            MenuController menu = controller.AddComponent<MenuController>();

            // Intro dialog; each portrait sits under its own parent, which the script scales.
            game.dialogPanel = Make("PanelDialog", null);
            game.conversationLabel = Label("LabelConversation", game.dialogPanel);
            game.bossNameLabel = Label("LabelName", game.dialogPanel);
            GameObject alice = Make("Alice", game.dialogPanel);
            GameObject boss = Make("Boss", game.dialogPanel);
            alice.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            boss.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            game.aliceImgSpr = Make("SpriteAlice", alice, typeof(UISprite)).GetComponent<UISprite>();
            game.aliceImgSpr.spriteName = "Alice";
            game.bossImgSprite = Make("SpriteBoss", boss, typeof(UISprite)).GetComponent<UISprite>();
            game.dialogPanel.SetActive(false);

            // The round banner shows itself when activated; its alpha tween's end hands on to
            // NextStepShowRound, which reverses the tweens to hide it, then switches it off.
            UILabel banner = Label("LabelBonusRound", null);
            TweenWidth width = banner.gameObject.AddComponent<TweenWidth>();
            width.from = 0;
            width.to = 300;
            width.duration = 0.5f;
            TweenHeight height = banner.gameObject.AddComponent<TweenHeight>();
            height.from = 0;
            height.to = 60;
            height.duration = 0.5f;
            TweenAlpha alpha = banner.gameObject.AddComponent<TweenAlpha>();
            alpha.from = 0f;
            alpha.to = 1f;
            alpha.duration = 0.5f;
            alpha.eventReceiver = controller;
            alpha.callWhenFinished = "NextStepShowRoundByScript";
            banner.gameObject.SetActive(false);
            game.bonusRoundLB = banner;

            // Enemy slots: the button's name ends in the 1-based slot number (Substring(12)),
            // and its parent is the slot, where the skill effects land.
            game.enemies = new Enemy[3];
            for (int i = 0; i < game.enemies.Length; i++)
            {
                GameObject slot = Make("Enemy" + (i + 1), null);
                slot.transform.localPosition = new Vector3(0f, 150f - 150f * i, 0f);
                Enemy enemy = slot.AddComponent<Enemy>();
                enemy.button = Button("Button_Enemy" + (i + 1), slot, controller, "ClickEnemy");
                enemy.spr = enemy.button.GetComponent<UISprite>();
                Fill(enemy);
                enemy.targetEffect.transform.localPosition = new Vector3(0f, -10000f, 0f);
                enemy.restoreEffect.SetActive(false);
                game.enemies[i] = enemy;
            }

            // Skills: a grid and the button prefab the script copies into it.
            game.skillGrid = Make("SkillGrid", null, typeof(UIGrid));
            GameObject prefab = Engine.Prefab("Skill");
            Skill skill = prefab.AddComponent<Skill>();
            prefab.AddComponent<Collider>();
            prefab.AddComponent<UIButtonMessage>().functionName = "Click";
            skill.closePanel = Button("closePanel", prefab, null, "ClearSkill");
            skill.nameCloseLabel = Label("nameCloseLabel", skill.closePanel);
            skill.mpCloseLabel = Label("mpCloseLabel", skill.closePanel);
            skill.abilityCloseLabel = Label("abilityCloseLabel", skill.closePanel);
            skill.blackSprite = Make("blackSprite", prefab, typeof(UISprite));
            skill.blackSprite.GetComponent<UISprite>().spriteName = "black";
            Fill(skill);
            game.skillPrefab = prefab;

            // The player: avatar (tap target for self skills), HP/MP labels with animators,
            // potion buttons and their counts.
            player.button = Button("AvatarPlayer", null, controller, "ClickPlayer");
            player.targetEffect = Make("TargetPlayer", player.button);
            player.targetEffect.transform.localPosition = new Vector3(0f, -10000f, 0f);
            player.hpLabel = Make("LabelHP", null, typeof(UILabel), typeof(Animator)).GetComponent<UILabel>();
            player.mpLabel = Make("LabelMP", null, typeof(UILabel), typeof(Animator)).GetComponent<UILabel>();
            player.animHPLabel = Label("LabelAnimHP", player.hpLabel.gameObject);
            player.animMPLabel = Label("LabelAnimMP", player.mpLabel.gameObject);
            player.hpTG = player.hpLabel.transform;
            player.mpTG = player.mpLabel.transform;
            player.hitHPEffect = Engine.Prefab("HitHPEffect");
            player.hitMPEffect = Engine.Prefab("HitMPEffect");
            GameObject hpPotion = Button("UseHpButton", null, controller, "UsePotion");
            GameObject mpPotion = Button("UseMpButton", null, controller, "UsePotion");
            player.HpPotionButton = hpPotion.GetComponent<UIButton>();
            player.MpPotionButton = mpPotion.GetComponent<UIButton>();
            player.HpPotionLabel = Label("LabelHpPotion", hpPotion);
            player.MpPotionLabel = Label("LabelMpPotion", mpPotion);
            game.HpPotionButtonAnimator = hpPotion.AddComponent<Animator>();
            game.MpPotionButtonAnimator = mpPotion.AddComponent<Animator>();

            // Effects: one prefab per player skill; fog and fire for parts 1 and 2.
            fx.skillEffectArr = new GameObject[21];
            for (int i = 0; i < fx.skillEffectArr.Length; i++)
                fx.skillEffectArr[i] = Engine.Prefab("SkillEffect" + i);
            fx.fog = Make("Fog", null);
            fx.fire = Make("Fire", null);
            fx.fog.SetActive(false);
            fx.fire.SetActive(false);
            Fill(fx);

            // Stage animation: the side panels slide in from off-screen behind the black fade.
            stage.right = Make("PanelRight", null);
            stage.left = Make("PanelLeft", null);
            stage.right.transform.localPosition = new Vector3(1000f, 1000f, 0f);
            stage.left.transform.localPosition = new Vector3(-1000f, 0f, 0f);
            stage.fade = Black("SpriteBlack", null);

            // Pause menu and confirm popup; MenuController.Start finds the confirm labels, then
            // hides the popup.
            GameObject pause = Button("PauseButton", null, controller, "PressButton");
            game.pauseButtonAnimator = pause.AddComponent<Animator>();
            menu.panelPause = Make("PanelPause", null);
            Label("LabelStage", menu.panelPause);
            foreach (string name in new[] { "Image Button_Resume", "Image Button_Restart", "Image Button_Menu" })
                Button(name, menu.panelPause, controller, "PressButton");
            menu.panelPause.SetActive(false);
            menu.panelConfirm = Make("PanelConfirm", null, typeof(TweenScale));
            TweenScale pop = menu.panelConfirm.GetComponent<TweenScale>();
            pop.duration = 0.3f;
            pop.enabled = false;
            Label("LabelTopic", menu.panelConfirm);
            Label("LabelTextConfirm", menu.panelConfirm);
            Button("Image Button_yes", menu.panelConfirm, controller, "PressButton");
            Button("Image Button_no", menu.panelConfirm, controller, "PressButton");
            menu.bgList = Textures("bg", 3);
            Fill(menu);
        }

        /// <summary>
        /// The result: ResultController with the win and lose boxes, "PanelWin" (reward labels,
        /// next and share), the menu and replay buttons, "LabelCurrentStage" and "SpriteBlack".
        /// </summary>
        private static void Result()
        {
            GameObject controller = Make("ResultController", null);
            ResultController result = controller.AddComponent<ResultController>();
            result.panelBlock = Make("PanelBlock", null);
            result.panelBoxWin = Make("PanelBoxWin", null, typeof(UISprite));
            result.panelBoxWin.GetComponent<UISprite>().spriteName = "boxWin";
            result.panelBoxLose = Make("PanelBoxLose", null, typeof(UISprite));
            result.panelBoxLose.GetComponent<UISprite>().spriteName = "boxLose";
            result.panelBlock.SetActive(false);
            result.panelBoxWin.SetActive(false);
            result.panelBoxLose.SetActive(false);

            GameObject panelWin = Make("PanelWin", null);
            result.labelReward = Label("LabelReward", panelWin);
            result.labelBonus = Label("LabelBonus", panelWin);
            result.labelShareBonus = Label("LabelShareBonus", panelWin);
            GameObject next = Button("Image Button_Next", panelWin, controller, "ResultHandler");
            result.buttonNext = next.GetComponent<UIButton>();
            result.buttonShareBonus = Button("Image Button_Share", panelWin, controller, "ShareSocial");

            result.buttonMenu = Button("Image Button_Menu", null, controller, "ResultHandler");
            result.buttonMenu.AddComponent<UIButtonOffset>();
            result.buttonReplay = Button("Image Button_Replay", null, controller, "ResultHandler");
            result.buttonReplay.AddComponent<UIButtonOffset>();

            // animat 4 to 6 are the buttons that slide up: menu, replay and next.
            result.animat = new GameObject[9];
            for (int i = 0; i < result.animat.Length; i++)
            {
                if (i < 4 || i > 6)
                    result.animat[i] = Make("animat" + i, controller);
            }
            result.animat[4] = result.buttonMenu;
            result.animat[5] = result.buttonReplay;
            result.animat[6] = next;
            result.bgList = Textures("bg", 3);
            Fill(result);

            Label("LabelCurrentStage", null);
            Black("SpriteBlack", null);
        }
    }
}
