/*
 * Shotgun pellet that flies straight along its spawn rotation at Speed. On any trigger hit, it
 * puts five sparkles at its position and plays the hit sound.
 */
using UnityEngine;

public class cSG_Bullet : cBullet
{
    public float Speed;

    public override void When_Spawned(PathologicalGames.SpawnPool pool)
    {
        base.When_Spawned(pool);

        rigidbody2D.velocity = transform.up * Speed;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        cWB_GM.WB_GM_Instance.Spakle_S.transform.position = transform.position;
        cWB_GM.WB_GM_Instance.Spakle_S.Emit(5);
        cWB_GM.WB_GM_Instance.Play_MG_Hit_Sound();
    }
}
