/*
 * Holds fixed tuning tables for play: HP steps, an HP recovery time, upgrade costs, time
 * thresholds, and one speed per difficulty. cBorder reads Diff_Speed indexed by the manager's
 * Difficulty.
 */
using UnityEngine;

public class GamePlaySetting {
	public int FinalMAxHP = 8;
	public int[] HP_Level = new int[] { 3, 4, 5, 6, 7, 8 };
	public float HP_Recover_Time = 7f;
	/// <summary>
	/// Nine cost rows of unequal length: the first has six entries and the others three, so each
	/// row must be indexed within its own length.
	/// </summary>
	public int[][] LevelCost = new int[][] {
		new int[] { 0, 250, 2500, 7500, 20000, 180000 },
		new int[] { 0, 12500, 150000 },
		new int[] { 1000, 12500, 150000 },
		new int[] { 1500, 12500, 150000 },
		new int[] { 0, 10000, 100000 },
		new int[] { 1500, 10000, 100000 },
		new int[] { 1000, 10000, 100000 },
		new int[] { 1000, 10000, 125000 },
		new int[] { 0, 5000, 50000 }
	};
	public float[] Time_Diff = new float[] { 0f, 45f, 250f, 450f, 600f, 800f };
	public float[] Time_Boss = new float[] { 249f, 599f, 999f };
	public Vector2[] Diff_Speed = new Vector2[] {
		new Vector2(100f, 0f),
		new Vector2(105f, 0f),
		new Vector2(110f, 0f),
		new Vector2(115f, 0f),
		new Vector2(120f, 0f),
		new Vector2(125f, 0f)
	};
}
