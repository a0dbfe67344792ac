// Stand-in for Unity's UnityEngine.SystemInfo (not the real engine): the machine's real values where .NET knows
// them; there is no graphics device, so its values are plain stand-in ones.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + " (" + RuntimeInformation.OSArchitecture + ")"; }
        }

        /// <summary>Physical memory in megabytes, as far as .NET can see it.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture + ", " + Environment.ProcessorCount + " logical processors"; }
        }

        /// <summary>MHz; .NET does not know it, so 0 (Unity too gives 0 where the platform does not tell).</summary>
        public static int processorFrequency
        {
            get { return 0; }
        }

        public static string graphicsDeviceName
        {
            get { return "stand-in (no graphics device)"; }
        }

        /// <summary>Megabytes of video memory: none.</summary>
        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }
    }
}
