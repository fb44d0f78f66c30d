using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        private static void GamePlay()
        {
        }

        private static void Result()
        {
        }
    }
}
