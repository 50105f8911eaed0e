#pragma warning disable CS8981 // the lower-case name is the one the game's scripts use

public class localized
{
	public enum LANGUAGE
	{
		L_ENG,
		L_KOR
	}

	public static localized.LANGUAGE local = localized.LANGUAGE.L_ENG;

	// file name suffix of a locale's own files: Font_kor.resourceFile, GameTips_kor
	public static string[] attachStr = new string[]
	{
		"",
		"_kor"
	};

	// what a localized map or dong file puts after Map and DongResources: Map_2kor_10_00
	public static string[] attachFolderNameStr = new string[]
	{
		"_",
		"_2kor_"
	};

	public static bool bIsFontLoad
	{
		get
		{
			return AssetLoader.m_LoadWWWClasses["Font" + localized.attachStr[(int)localized.local] + ".resourceFile"] != null;
		}
	}
}
