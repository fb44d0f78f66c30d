// The story scenes (the five chapters of MainStory, the Story1/Story2 animations), the credits and
// the effects test scene.
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// A chapter: MainStory starting at dialogID, its dialog panel, portraits, backgrounds,
        /// black overlay and effects, the book panel and the "Collider" that moves the dialog on,
        /// which sits under nextDialog so it takes taps only once a step has ended.
        /// </summary>
        private static void Story(int dialogID)
        {
            GameObject story = Make("MainStory", null);
            MainStory main = story.AddComponent<MainStory>();
            main.dialogID = dialogID;
            main.dialogPanel = Make("dialogPanel", story, typeof(UIPanel));
            main.dialogLabel = Label("dialogLabel", main.dialogPanel);
            main.aliceSprite = Make("aliceSprite", main.dialogPanel, typeof(UISprite)).GetComponent<UISprite>();
            main.aliceSprite.spriteName = "alice";
            main.enemySprite = Make("enemySprite", main.dialogPanel, typeof(UISprite)).GetComponent<UISprite>();
            main.enemySprite.spriteName = "enemy";
            // Only the chapter before part two (99) uses four backgrounds; the others use two.
            main.BGgameObject = new GameObject[dialogID == 99 ? 4 : 2];
            for (int i = 0; i < main.BGgameObject.Length; i++)
            {
                main.BGgameObject[i] = Make("BGgameObject" + i, story, typeof(UISprite));
                main.BGgameObject[i].GetComponent<UISprite>().spriteName = "bg" + i;
            }
            main.black = Make("black", story, typeof(UISprite));
            main.firstText = Make("firstText", story, typeof(UILabel));
            main.firstText.GetComponent<UILabel>().alpha = 0f;
            main.clock = Make("clock", story, typeof(UISprite));
            main.clock.GetComponent<UISprite>().alpha = 0f;
            main.nextDialog = Make("nextDialog", story, typeof(UISprite));
            main.nextDialog.GetComponent<UISprite>().spriteName = "next";
            Button("Collider", main.nextDialog, story, "NextStepHandler");
            Fill(main);
            // The effects that the steps switch on start hidden.
            foreach (GameObject fx in new[] { main.bookFX, main.clockFX, main.flyingBookFX, main.fogFX, main.rainFX, main.leafFX, main.lavaFX, main.thunderFlash })
                fx.SetActive(false);
            Make("PanelBook", null, typeof(UIPanel)).GetComponent<UIPanel>().alpha = 0f;
        }

        /// <summary>
        /// The opening animation: StoryAnimat slides its picture in and out, then loads Story2.
        /// </summary>
        private static void Story1()
        {
            Fill(Make("StoryAnimat", null, typeof(StoryAnimat)).GetComponent<StoryAnimat>(), 1);
        }

        /// <summary>
        /// The camera zooms out on the book, the magic appears at FxPoint, the last page shows,
        /// then Lobby loads.
        /// </summary>
        private static void Story2()
        {
            GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(StoryCamera));
            StoryCamera story = camera.GetComponent<StoryCamera>();
            story.bMagic = Engine.Prefab("bMagic");
            story.alice = Make("alice", null, typeof(UISprite));
            story.alice.GetComponent<UISprite>().spriteName = "alice";
            story.lastPage = Make("lastPage", null, typeof(UISprite));
            story.lastPage.GetComponent<UISprite>().spriteName = "lastPage";
            Make("FxPoint", null).transform.position = new Vector3(0f, 0.2f, 0f);
            Black("TextureBlack", null);
        }

        /// <summary>
        /// The scrolling credits; a tap on the screen ("Collider") sends Tap.
        /// </summary>
        private static void Credits()
        {
            CreditsText credits = Make("CreditsText", null, typeof(CreditsText)).GetComponent<CreditsText>();
            Fill(credits);
            Black("TextureBlack", null);
            Button("Collider", null, credits.gameObject, "Tap");
        }

        /// <summary>
        /// The effects test: a camera looking along +z at a ground collider covering the screen,
        /// Raycast with its marker and number text, and four effect prefabs that between them
        /// carry every effect script.
        /// </summary>
        private static void Effects()
        {
            Make("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0f, 0f, -10f);
            GameObject ground = Make("Ground", null, typeof(Collider));
            ground.transform.position = new Vector3(480f, 320f, 0f);
            ground.GetComponent<Collider>().size = new Vector3(960f, 640f, 1f);

            GameObject rise = Effect("EffectRise", typeof(moveThis), typeof(rotateThis), typeof(destroyThisTimed));
            rise.GetComponent<destroyThisTimed>().destroyTime = 2f;

            GameObject burst = Effect("EffectBurst", typeof(moveThisAdvanced), typeof(scaleThisTimed), typeof(destroyThisTimed), typeof(SetQueueParticleScript));
            moveThisAdvanced thrown = burst.GetComponent<moveThisAdvanced>();
            thrown.translationSpeedY = 5f;
            thrown.translationSpeedXRnd = 4f;
            scaleThisTimed grow = burst.GetComponent<scaleThisTimed>();
            grow.scale = 2f;
            grow.scaleUpTime = 0.5f;
            grow.remainScaled = 0.5f;
            grow.scaleDownTime = 0.5f;
            burst.GetComponent<destroyThisTimed>().destroyTime = 1.5f;
            Make("Particles0", burst, typeof(ParticleSystem), typeof(Renderer));
            Make("Particles1", burst, typeof(ParticleSystem), typeof(Renderer));

            GameObject smoke = Effect("EffectSmoke", typeof(ParticleEmitter), typeof(ParticleScale), typeof(destroyThisTimed));
            smoke.GetComponent<ParticleScale>().particleScale = 2f;

            GameObject flash = Effect("EffectFlash", typeof(Renderer), typeof(UvAnimTileFps), typeof(activateWithDelay), typeof(destroyThisTimed));
            activateWithDelay delayed = flash.GetComponent<activateWithDelay>();
            delayed.delay = 0.5f;
            delayed.activateThis = Make("Flash", flash);
            delayed.activateThis.SetActive(false);
            flash.GetComponent<destroyThisTimed>().destroyTime = 2f;

            Raycast raycast = Make("Raycast", null, typeof(Raycast)).GetComponent<Raycast>();
            raycast.createThis = new[] { rise, burst, smoke, flash };
            Fill(raycast);
        }

        private static GameObject Effect(string name, params Type[] components)
        {
            GameObject prefab = Engine.Prefab(name);
            foreach (Type type in components)
                prefab.AddComponent(type);
            return prefab;
        }
    }
}
