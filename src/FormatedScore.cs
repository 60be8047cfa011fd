/// <summary>
/// One leaderboard row.
/// </summary>
public class FormatedScore
{
	public int Place;
	public string Name;
	public long Value;
}
