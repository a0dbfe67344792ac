// Stand-in for Unity's UnityEngine.QualitySettings (not the real engine): Unity's six default quality levels and
// the current one (the highest at start).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int current = levels.Length - 1;

        public static string[] names
        {
            get { return (string[])levels.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return current;
        }

        /// <summary>Out-of-range levels are clamped to the known ones.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            current = Mathf.Clamp(index, 0, levels.Length - 1);
        }
    }
}
