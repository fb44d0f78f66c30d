using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        private static void Story(int dialogID)
        {
        }

        private static void Story1()
        {
        }

        private static void Story2()
        {
        }

        private static void Credits()
        {
        }

        private static void Effects()
        {
        }
    }
}
