// Stand-in for the Anti-Cheat Toolkit's obscured types and prefs: the values are held and saved
// plainly, since nothing here needs the encryption.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
		public static implicit operator int(ObscuredInt obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredFloat
	{
		float value;

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { value = value }; }
		public static implicit operator float(ObscuredFloat obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}

	/// <summary>PlayerPrefs under the same keys; a bool is kept as 1 or 0.</summary>
	public static class ObscuredPrefs
	{
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	}
}
