// Plain stand-in for the Unity engine: Application, the data folder and frame rate settings.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        private static string DefaultDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
        }

        // A per-user folder by default (created on first read, as Unity's exists); the host and tests may point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = DefaultDataPath();
                    try { Directory.CreateDirectory(dataPath); } catch (IOException) { } catch (UnauthorizedAccessException) { }
                }
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static int targetFrameRate { get; set; } = -1;

        internal static void ResetState()
        {
            dataPath = null;
            targetFrameRate = -1;
        }
    }
}
