using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test plays a fresh game as the host runs it: its own data folder, the game's statics
    /// back to their start, the log captured; a script exception fails the test.
    /// </summary>
    public abstract class Play : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> log = new List<string>();

        private static Dictionary<FieldInfo, object> start;
        private static Dictionary<FieldInfo, object[]> startItems;

        protected Play()
        {
            if (start == null)
                RecordStart();
            foreach (KeyValuePair<FieldInfo, object> field in start)
            {
                field.Key.SetValue(null, field.Value);
                object[] items;
                if (startItems.TryGetValue(field.Key, out items))
                {
                    System.Collections.IDictionary dictionary = field.Value as System.Collections.IDictionary;
                    System.Collections.IList list = field.Value as System.Collections.IList;
                    if (dictionary != null)
                        dictionary.Clear();
                    else
                        list.Clear();
                    foreach (object item in items)
                    {
                        if (dictionary != null)
                            dictionary.Add(((System.Collections.DictionaryEntry)item).Key, ((System.Collections.DictionaryEntry)item).Value);
                        else
                            list.Add(item);
                    }
                }
            }
            Engine.Output = log.Add;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>
        /// The game's static fields (engine aside) as they start, collections with their items, so
        /// that every test starts from them as a new run would.
        /// </summary>
        private static void RecordStart()
        {
            start = new Dictionary<FieldInfo, object>();
            startItems = new Dictionary<FieldInfo, object[]>();
            foreach (Type type in typeof(DataManager).Assembly.GetTypes())
            {
                if (type.Namespace == "UnityEngine" || type.FullName.Contains("<") || type.ContainsGenericParameters)
                    continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                        continue;
                    object value = field.GetValue(null);
                    start[field] = value;
                    if (value is System.Collections.IDictionary || (value is System.Collections.IList && !(value is Array)))
                    {
                        List<object> items = new List<object>();
                        foreach (object item in (System.Collections.IEnumerable)value)
                            items.Add(item);
                        startItems[field] = items.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Boots scene 0; a profile changed from the template is saved first when given.
        /// </summary>
        protected void Boot(Action<PlayerProfile> profile = null)
        {
            if (profile != null)
                WriteProfile(profile);
            Commands.Start(dir);
        }

        /// <summary>
        /// Saves the template profile with these changes as the player's profile.
        /// </summary>
        protected void WriteProfile(Action<PlayerProfile> profile)
        {
            PlayerProfile player = new PlayerProfile();
            player.Init(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Template", "playerprofile.xml")));
            profile(player);
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            File.WriteAllText(Path.Combine(dir, "Data", "playerprofile.xml"), player.GetXML());
        }

        /// <summary>
        /// A profile that has seen the story, with these stages cleared (Progress 1).
        /// </summary>
        protected static Action<PlayerProfile> Saved(params int[] cleared)
        {
            return p =>
            {
                p.IsNewProfile = 1;
                foreach (int id in cleared)
                    p.stageProgressList.Add(new StageProgress { ID = id, Part = id / 3, Progress = 1 });
            };
        }

        protected void BootSaved(params int[] cleared)
        {
            Boot(Saved(cleared));
        }

        /// <summary>
        /// Opens the stage's battle on a saved profile with these skills and clicks through the
        /// intro dialog until the skills are ready.
        /// </summary>
        protected GameController StartBattle(int stage, string skills = "0")
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                p.Skills = skills;
            });
            CurrentStageInfo.SettingStage(stage % 3, DataManager.stage.stageList[stage]);
            Run("load GamePlay", "wait 1.3", "tap PanelDialog", "wait 1.1", "tap PanelDialog", "wait 3.5");
            return Find<GameController>("Controller");
        }

        /// <summary>
        /// Uses the skill (by its button's place in the grid) on an enemy, or on the player for
        /// null.
        /// </summary>
        protected void Use(int skill, Enemy enemy)
        {
            Run("tap skill-" + skill.ToString("00"), "tap " + (enemy == null ? "AvatarPlayer" : enemy.button.name), "wait 0.1");
        }

        protected void Run(params string[] lines)
        {
            foreach (string line in lines)
                Commands.Run(line);
        }

        protected string Shown()
        {
            return string.Join("\n", Commands.Show());
        }

        protected static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        protected string Scene
        {
            get { return Application.loadedLevelName; }
        }

        /// <summary>
        /// Runs a coroutine of a public call on the object's script, with frames for its answers.
        /// </summary>
        protected void Await(string owner, System.Collections.IEnumerator routine)
        {
            Find<MonoBehaviour>(owner).StartCoroutine(routine);
            Engine.Run(0.5f);
        }

        protected PlayerProfile SavedProfile()
        {
            PlayerProfile player = new PlayerProfile();
            player.Init(File.ReadAllText(Path.Combine(dir, "Data", "playerprofile.xml")));
            return player;
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Assert.Empty(Engine.Errors);
        }
    }
}
