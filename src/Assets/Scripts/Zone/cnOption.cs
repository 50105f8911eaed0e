using UnityEngine;

public class cnOption
{
	// the graphics quality the player chose on the options screen
	public static QualityLevel m_QualityLevel = QualityLevel.Good;

	public static void Apply()
	{
		QualitySettings.currentLevel = cnOption.m_QualityLevel;
	}
}
