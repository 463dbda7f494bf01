using UnityEngine;

public static class QualityManager
{
	public enum QualityLevel
	{
		Low,
		Medium,
		High
	}

	/// <summary>
	/// The engine's current quality level, by its index in the quality settings.
	/// </summary>
	public static QualityLevel levelOfDetail
	{
		get { return (QualityLevel) QualitySettings.GetQualityLevel(); }
	}
}
