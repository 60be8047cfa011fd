/// <summary>
/// One character's part of the save.
/// </summary>
[System.Serializable]
public class UnicornData
{
	public int index;
	public bool bDevilUnlocked;
	public int _experience;

	public int experience
	{
		get { return _experience; }
		set { _experience = value; }
	}
}
