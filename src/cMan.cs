/*
 * Kills the man on any hit: there is no HP check, so every GetHit spawns the meat effect, adds
 * score and amp, reports the kill and despawns him.
 */
using UnityEngine;

public class cMan : cHitable {
    
    public ParticleSystem Meat;
    
    public override void GetHit ()
        {
            base.GetHit ();
            
            cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Meat,transform.position,Quaternion.identity);
            
            cWB_GM.WB_GM_Instance.Add_Score(Score,transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.man);
            
            Base_Despawn();
            
        }
}
