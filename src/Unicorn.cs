using UnityEngine;

/// <summary>
/// A character's level, level bar figures and stats, worked out from its experience.
/// </summary>
public class Unicorn
{
	// Experience needed for each level: level 1 at 0, up to the top level 10.
	static readonly int[] levels = { 0, 10000, 30000, 60000, 100000, 150000, 210000, 280000, 360000, 450000 };

	public UnicornData data;
	public UnicornStats stats;
	public int level;
	public int experienceOnCurrentlevel;
	public int experienceToCurrentLevel;
	public int experienceToNextLevel;
	public int sliderCurrent;
	public int sliderToNext;
	public int experienceLeftNextLevel;

	public Unicorn(UnicornData data)
	{
		this.data = data;
		Refresh();
	}

	public void Refresh()
	{
		level = 1;
		while (level < levels.Length && data.experience >= levels[level])
		{
			level++;
		}
		// The top level keeps the last level's span and holds its experience at that span's end, so
		// its bar reads full and never divides by zero.
		int step = Mathf.Min(level, levels.Length - 1);
		experienceOnCurrentlevel = Mathf.Min(data.experience, levels[step]);
		experienceToCurrentLevel = levels[step - 1];
		experienceToNextLevel = levels[step];
		experienceLeftNextLevel = Mathf.Max(0, experienceToNextLevel - data.experience);
		sliderCurrent = experienceOnCurrentlevel - experienceToCurrentLevel;
		sliderToNext = experienceToNextLevel - experienceToCurrentLevel;
		stats = new UnicornStats(data.index, level);
	}
}
