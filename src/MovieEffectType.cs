/// <summary>
/// How a movie plays: normal, looping, overlaid, or overlaid and looping.
/// </summary>
public enum MovieEffectType{
	Normal,
	Loop,
	Overlay,
	OverlayLoop,
}
