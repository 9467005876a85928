/*
 * A destructible meteorite that gets a random tint when taken from the pool and explodes once its
 * HP reaches zero. The explosion drops ore, adds score and amp, and credits a kill by its
 * Mete_Type. It shakes the camera and returns the meteorite to its pool. When Have_Sub is set, the
 * explosion also makes the sub-meteorite spawner scatter smaller pieces from the same point.
 */
using UnityEngine;

public class cMeteorite : cHitable {

    /// <summary>
    /// Selects which kill category Exp reports to the game manager: sub, mete or safe.
    /// </summary>
    public enum M_Type { sub,mete,safe }
    public M_Type Mete_Type;
    public float Shake_Time;
    public float Shake_Amt;
    public ParticleSystem Exp_Prefab;
    public bool Have_Sub;
    SpriteRenderer m_Sprite;

    protected override void  Awake()
    {
        base.Awake();
        m_Sprite = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "sprite");
    }

    public override void When_Spawned(PathologicalGames.SpawnPool pool)
    {
	    base.When_Spawned (pool);

        // set meteorite color
        if (cWB_GM.WB_GM_Instance != null)
        {
            // A value of 0 gives Meteorite_Color0, 1 gives Meteorite_Color1, and 0.5 gives the
            // midpoint of the two.
            float lerp = Random.Range(0, 1f);
            m_Sprite.color = Color.Lerp(cWB_GM.WB_GM_Instance.Meteorite_Color0, cWB_GM.WB_GM_Instance.Meteorite_Color1, lerp);
        }
    }

    public override void GetHit()
    {
        base.GetHit();

        if (m_iHP > 0)
        {
            Set_To_Hit_Color();   
        }
        else if (m_iHP <= 0)
        {
            Exp();
        }

    }

    void Exp()
    {
        cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);
        ParticleSystem ex = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
        // Sorting the effect on the sprite's own layer at order 10 keeps it drawn on the
        // meteorite's layer.
        DalnetraTool.Set_All_Sort(ex.gameObject, m_Sprite.sortingLayerName, 10);
        cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
        cWB_GM.WB_GM_Instance.Add_Amp(Amp);
        if (Have_Sub)
        {
            Spawn_Sub();
        }
        if (Mete_Type == M_Type.sub)
        {
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.sub);
        }
        else if (Mete_Type == M_Type.mete)
        {
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.mete);
        }
        else if (Mete_Type == M_Type.safe)
        {
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.safe);
        }

        cWB_GM.WB_GM_Instance.ShakeCamera(Shake_Time, Shake_Amt);
        Base_Despawn();
    }

    void Spawn_Sub()
    {
        // The cast depends on cSub_Spawner having registered itself under sub_mete in its Awake.
        // Exp_Spawn then releases 2 to 5 pieces at this position.
        cSub_Spawner script = (cSub_Spawner)cWB_GM.WB_GM_Instance.Spawner_Dic[cSpawner.SpawnerEnum.sub_mete];
        script.Exp_Spawn(transform.position);

    }

}
