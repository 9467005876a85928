/// <summary>
/// Statistics of the current run; a new run starts with a new record, all zero and false.
/// </summary>
public class RoundRecord {
	public uint Score;
	public double Time;
	public float Amp;
	public float HighAmp;
	public uint Ore;
	public uint Kill;
	public bool IsHighScore;
	public bool IsHighTime;
	public bool IsHighAmp;
	public bool IsHighOre;
	public bool IsHighKill;
}
