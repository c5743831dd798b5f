/// <summary>
/// 効果音の番号（def/sounddef の SE 行の番号）
/// </summary>
public enum SoundTable
{
	Decide = 1,
}
