/// <summary>
/// Zone kinds; DongLoader.IsReadyForPlay maps each one to an AssetLoader mode.
/// </summary>
public enum ZoneType
{
	TutorialZone,
	FreeZone,
	PaidZone
}
