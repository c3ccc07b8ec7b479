// Stand-in for Unity's UnityEngine.QualitySettings: stored values over Unity's default quality level names.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_Level = 5;

		public static string[] names { get { return (string[])s_Names.Clone(); } }
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }

		public static int GetQualityLevel() { return s_Level; }

		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

		/// <summary>
		/// Only the stored index changes here, and applyExpensiveChanges is ignored. Unity also
		/// applies that level's settings, such as antiAliasing.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
		}
	}
}
