// Stand-in for Unity's UnityEngine.Application (not the real engine): persistentDataPath is a real folder,
// UNITY_PERSISTENT_DATA_PATH (read at every call) points it elsewhere.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "DefaultCompany", "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
