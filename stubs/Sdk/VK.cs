// Stand-in for the VK sign-in SDK that VKHandler calls: a login that a later frame answers as
// the real login page does, log out, and a wall post that is reported as posted.
using System;
using UnityEngine;

namespace VK
{
    public static class VKSdk
    {
        public static bool IsLoggedIn { get; private set; }

        public static void Login(string[] scope, Action<bool> answered)
        {
            Console.WriteLine("[vk] login page for " + string.Join(",", scope));
            Engine.Later(() =>
            {
                IsLoggedIn = true;
                Console.WriteLine("[vk] logged in");
                answered(true);
            });
        }

        public static void Logout()
        {
            IsLoggedIn = false;
            Console.WriteLine("[vk] logged out");
        }

        public static void WallPost(string message, Action<bool> answered)
        {
            Console.WriteLine(IsLoggedIn ? "[vk] post shared: " + message : "[vk] post refused: not logged in");
            answered(IsLoggedIn);
        }
    }
}
