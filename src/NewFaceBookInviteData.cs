/// <summary>
/// Data holder with two long and two int public fields and no logic.
/// </summary>
public class NewFaceBookInviteData
{
	public long total;

	public long each;

	public int max;

	public int invite;
}
