/*
 * A hitable stone that calls Set_To_Hit_Color while HP remains. Once HP is gone, it spawns an
 * explosion sorted via "enemy_S", calls ShakeCamera_S and despawns, with no ore or score.
 */
using UnityEngine;

public class cStone : cHitable {
    
    public ParticleSystem Exp_Prefab;
    
    public override void GetHit ()
        {
            base.GetHit ();
            
            if (m_iHP>0)
                Set_To_Hit_Color();
        else
        {
            ParticleSystem _part =cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab,transform.position,Quaternion.identity);
            DalnetraTool.Set_All_Sort(_part.gameObject,  "enemy_S",10);
            
            cWB_GM.WB_GM_Instance.ShakeCamera_S();
            
            Base_Despawn();
        }
        
    }
}
