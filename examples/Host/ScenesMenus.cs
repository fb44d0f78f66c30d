using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        private static void Lobby()
        {
        }

        private static void MainMenu()
        {
        }

        private static void SkillPlayer()
        {
        }

        private static void Tutorial()
        {
        }
    }
}
