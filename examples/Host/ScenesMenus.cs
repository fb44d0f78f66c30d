// The menu scenes: Lobby (worlds and the movie gallery), MainMenu (stage select and potion shop),
// SkillPlayer (skill shop) and Tutorial. Names that the scripts compare or parse keep their layout:
// worlds "Image World" + number, skills "Image Skill" + index (both an 11-character prefix).
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The world count in Lobby comes from this array, and each entry becomes that world's
        /// stage-name label.
        /// </summary>
        private static readonly string[] WorldNames = { "MUSHROOM FOREST", "THE FORBIDDEN RUINS", "QUEER", "COMING SOON" };

        /// <summary>
        /// There is one movie entry per name, and the entry's index is its position here.
        /// </summary>
        private static readonly string[] MovieNames = { "Before Title", "Before Part One", "Before Part Two", "Before Part Three", "End Story" };

        /// <summary>
        /// Worlds 0..3 (world 3 has no stages and stays locked) in a scroll view, 400 apart, in
        /// partList by world number; the play button sits over the centred world, its line cast
        /// along +z meeting that world's collider. The movie gallery panel starts closed.
        /// </summary>
        private static void Lobby()
        {
            GameObject controller = Make("LobbyController", null);
            LobbyController lobby = controller.AddComponent<LobbyController>();
            // The worlds are children of the scroll view, so a drag that moves the view moves all
            // of them together.
            lobby.scrollView = Make("Scroll View", null, typeof(UIScrollView)).GetComponent<UIScrollView>();
            for (int i = 0; i < WorldNames.Length; i++)
            {
                GameObject world = Make("Image World" + i, lobby.scrollView.gameObject, typeof(Collider));
                // The worlds are spaced 400 apart on x, so world 2 sits at x 800. They sit at z 1,
                // ahead of the play button at z 0.
                world.transform.localPosition = new Vector3(i * 400f, 0f, 1f);
                // A box 300 wide on worlds 400 apart leaves a 100-unit gap between neighbouring
                // colliders.
                world.GetComponent<Collider>().size = new Vector3(300f, 400f, 1f);
                // One world object carries two message components, one for each function, and both
                // are aimed at the controller.
                UIButtonMessage press = world.AddComponent<UIButtonMessage>();
                press.target = controller;
                press.functionName = "OnPressWorld";
                UIButtonMessage select = world.AddComponent<UIButtonMessage>();
                select.target = controller;
                select.functionName = "SelectWorld";
                UISprite border = Make("TextureBorder", world, typeof(UISprite)).GetComponent<UISprite>();
                border.spriteName = "border";
                // The border, at depth 2, draws above the world texture at depth 1.
                border.depth = 2;
                Make("TextureWorld", world, typeof(UITexture)).GetComponent<UITexture>().depth = 1;
                Label("LabelStageName", world).text = WorldNames[i];
                Label("Label", Make("Progress Group", world));
                // Worlds are added in loop order, so partList[i] is world i.
                lobby.partList.Add(world);
            }
            // No collider: the play button's own line cast must start outside every box.
            lobby.playButton = Make("Image Button_Play", null, typeof(UISprite), typeof(UIButton), typeof(UIButtonMessage));
            // With the scroll view unmoved, world 0, at x 0, lies under the button.
            lobby.playButton.transform.localPosition = new Vector3(0f, -100f, 0f);
            lobby.playButton.GetComponent<UIButtonMessage>().target = controller;
            lobby.playButton.GetComponent<UIButtonMessage>().functionName = "PressButton";
            // With a count of 3, each unset array field gets three children, such as animat0 to
            // animat2. The back and movie buttons below use animat[0] and animat[1], so they need
            // at least two.
            Fill(lobby, 3);
            // The back button rides inside animat0, at the top left.
            Button("Image Button_Back", lobby.animat[0], controller, "PressButton").transform.localPosition = new Vector3(-400f, 250f, 0f);
            Black("TextureBlack", null);

            GameObject movies = Make("MovieController", null);
            MovieController movie = movies.AddComponent<MovieController>();
            movie.moviePanel = Make("PanelMovie", movies);
            for (int i = 0; i < MovieNames.Length; i++)
            {
                // A null target makes the message go to the entry itself, which is where its
                // MovieInfoScript sits.
                GameObject entry = Button("Movie" + i, movie.moviePanel, null, "OpenMovie");
                // x = -400 + i * 200 puts the five entries at -400, -200, 0, 200 and 400.
                entry.transform.localPosition = new Vector3(-400f + i * 200f, -300f, 0f);
                MovieInfoScript info = entry.AddComponent<MovieInfoScript>();
                info.index = i;
                info.uiTexture = Make("TextureMovie", entry, typeof(UITexture)).GetComponent<UITexture>();
                info.uiLabel = Label("LabelMovie", entry);
                info.uiLabel.text = MovieNames[i];
                // moviesList is filled in the same order as the indices, so moviesList[i].index
                // equals i.
                movie.moviesList.Add(info);
            }
            Button("Image Button_Close", movie.moviePanel, movies, "CloseMoviePanel");
            // The gallery's open button rides inside animat1, at the top right, mirroring the back
            // button.
            Button("Image Button_Movie", lobby.animat[1], movies, "OpenMoviePanel").transform.localPosition = new Vector3(400f, 250f, 0f);
            // The panel is closed only after its entries and close button are built inside it.
            movie.moviePanel.SetActive(false);
        }

        /// <summary>
        /// Stage select with its nine sliding panels, and the potion shop whose purchase panel
        /// starts closed.
        /// </summary>
        private static void MainMenu()
        {
            GameObject controller = Make("MainMenu", null);
            MainMenu menu = controller.AddComponent<MainMenu>();
            menu.buttonNext = Button("Image Button_Next", null, controller, "SelectStage").GetComponent<UIButton>();
            menu.buttonBack = Button("Image Button_Back", null, controller, "SelectStage").GetComponent<UIButton>();
            menu.bgList = Textures("bg", 3);
            // With a count of 9, each unset array field gets nine children, one for each sliding
            // panel.
            Fill(menu, 9);
            // This must follow Fill, because buttonPlayPanel is not set above and may be Fill's
            // placeholder.
            Button("Image Button_Play", menu.buttonPlayPanel, controller, "SelectStage");
            Button("Image Button_PrevScene", null, controller, "SelectStage");
            Button("Image Button_UpSkill", null, controller, "SelectStage");
            Black("TextureBlack", null);

            GameObject shop = Make("PurchaseManager", null);
            PurchaseManager purchase = shop.AddComponent<PurchaseManager>();
            // Each potion count label is a child of an object carrying an Animator.
            purchase.HpPotionAmountLabel = Label("LabelHPpotion", Make("HPpotion", shop, typeof(Animator)));
            purchase.MpPotionAmountLabel = Label("LabelMPpotion", Make("MPpotion", shop, typeof(Animator)));
            purchase.purchasePanel = Make("PanelPurchase", shop);
            purchase.beforePurchasePanel = Make("PanelBeforePurchase", purchase.purchasePanel);
            purchase.loadingPanel = Make("PanelLoading", purchase.purchasePanel);
            purchase.afterPurchasePanel = Make("PanelAfterPurchase", purchase.purchasePanel);
            purchase.potionSprite = Make("SpritePotion", purchase.beforePurchasePanel, typeof(UISprite)).GetComponent<UISprite>();
            purchase.statusPurchaseLabel = Label("LabelStatusPurchase", purchase.afterPurchasePanel);
            // All five purchase buttons send BuyPotion to the shop object; only their names
            // differ.
            Button("Image Button_HPpotion", null, shop, "BuyPotion");
            Button("Image Button_MPpotion", null, shop, "BuyPotion");
            Button("Image Button_Yes", purchase.beforePurchasePanel, shop, "BuyPotion");
            Button("Image Button_No", purchase.beforePurchasePanel, shop, "BuyPotion");
            Button("Image Button_OK", purchase.afterPurchasePanel, shop, "BuyPotion");
            // The outer panel is switched off last. Because the before-purchase panel stays active
            // inside it, opening the outer panel shows that step first.
            purchase.loadingPanel.SetActive(false);
            purchase.afterPurchasePanel.SetActive(false);
            purchase.purchasePanel.SetActive(false);
        }

        /// <summary>
        /// The skill shop: 21 skill buttons in three rows of seven, the buy button inside
        /// goUpgradeCost, map and back buttons; SkillAnimat slides its own four pieces.
        /// </summary>
        private static void SkillPlayer()
        {
            GameObject controller = Make("SkillPlayerController", null);
            SkillPlayerController shop = controller.AddComponent<SkillPlayerController>();
            // Fill skips lists, since a list is neither an array nor a component, so this one is
            // made here.
            shop.skillPlayerList = new System.Collections.Generic.List<SkillPlayer>();
            shop.bgList = Textures("bg", 3);
            // Fill runs before the buttons, so goUpgradeCost, used below, is already set or
            // filled.
            Fill(shop);
            GameObject row = null;
            // The number of buttons follows the length of DataManager's skill list, not a fixed
            // count.
            for (int i = 0; i < DataManager.playerSkill.playerSkillList.Count; i++)
            {
                // A new row starts at every seventh skill. For example, i = 8 lands in Row1, since
                // 8 / 7 = 1, at x 8 % 7 * 100 = 100.
                if (i % 7 == 0)
                {
                    row = Make("Row" + i / 7, controller);
                    // Integer division gives the rows y 150, 50 and -50 for row numbers 0, 1 and
                    // 2.
                    row.transform.localPosition = new Vector3(-300f, 150f - i / 7 * 100f, 0f);
                }
                GameObject skill = Button("Image Skill" + i, row, controller, "SkillSelected");
                skill.transform.localPosition = new Vector3(i % 7 * 100f, 0f, 0f);
                // skillPlayerList[i] belongs to the button named "Image Skill" + i.
                shop.skillPlayerList.Add(skill.AddComponent<SkillPlayer>());
            }
            Button("Image Button_UpSkill", shop.goUpgradeCost, controller, "SkillLearned");
            Button("Image Button_Map", null, controller, "SkillLearned");
            Button("Image Button_PrevScene", null, controller, "SkillLearned");
            Black("TextureBlack", null);
            // SkillAnimat gets its own root object, and Fill places its pieces under that object.
            Fill(Make("SkillAnimat", null).AddComponent<SkillAnimat>());
        }

        /// <summary>
        /// Five tutorial pages; the battle pictures (monDie, mon, hand with their Animators) sit in
        /// paneltutor, the page buttons in panelButton. Start picks Skip or Close.
        /// </summary>
        private static void Tutorial()
        {
            GameObject controller = Make("TutorialController", null);
            TutorialController tutor = controller.AddComponent<TutorialController>();
            tutor.paneltutor = Make("paneltutor", controller);
            tutor.panelButton = Make("panelButton", controller);
            // The three battle pictures get an Animator on top of the sprite that Picture gives
            // every object.
            tutor.monDie = Picture("monDie", tutor.paneltutor, typeof(Animator));
            tutor.mon = Picture("mon", tutor.paneltutor, typeof(Animator));
            tutor.hand = Picture("hand", tutor.paneltutor, typeof(Animator));
            tutor.arrow = Picture("arrow", tutor.paneltutor);
            tutor.coverDisableSkill = Picture("coverDisableSkill", tutor.paneltutor);
            tutor.coverChooseSkill = Picture("coverChooseSkill", tutor.paneltutor);
            tutor.HPEnemy = Picture("HPEnemy", tutor.paneltutor);
            tutor.HPPlayer = Picture("HPPlayer", tutor.paneltutor);
            tutor.MPPlayer = Picture("MPPlayer", tutor.paneltutor);
            tutor.target = Picture("target", tutor.paneltutor);
            tutor.backButton = Button("Image Button_Back", tutor.panelButton, controller, "TutorButton").GetComponent<UIButton>();
            tutor.nextButton = Button("Image Button_Next", tutor.panelButton, controller, "TutorButton").GetComponent<UIButton>();
            tutor.closeButton = Button("Image Button_BackToMenu", tutor.panelButton, controller, "TutorButton").GetComponent<UIButton>();
            // All four page buttons send TutorButton to the controller and are told apart only by
            // name.
            tutor.skipButton = Button("Image Button_Skip", tutor.panelButton, controller, "TutorButton").GetComponent<UIButton>();
            // Fill runs after the explicit fields, so only the remaining unset fields get
            // placeholders under the controller.
            Fill(tutor);
            // Only mon starts hidden; monDie and hand stay active.
            tutor.mon.SetActive(false);
            Black("TextureBlack", null);
        }

        /// <summary>
        /// An object showing a sprite of its own name, with these components besides.
        /// </summary>
        private static GameObject Picture(string name, GameObject parent, params System.Type[] components)
        {
            // The sprite goes on first and is named after the object, so Picture("hand", ...)
            // shows the sprite "hand". Any extra components are added after it.
            GameObject go = Make(name, parent, typeof(UISprite));
            go.GetComponent<UISprite>().spriteName = name;
            foreach (System.Type type in components)
                go.AddComponent(type);
            return go;
        }
    }
}
