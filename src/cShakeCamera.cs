/*
 * Shakes the camera by moving it to a random local offset each physics step, with the radius
 * fading from the set amount to zero over the set time. Holding U triggers ShakeCamera_Min every
 * frame.
 */
using UnityEngine;

public class cShakeCamera : cBasic {

    private float m_fO_Time;
    private float m_fShakeTime;
    private float m_fShakeAmount;
    
    protected override void Awake()
    {
        base.Awake();
        cWB_GM.WB_GM_Instance.SetShakeCamera(this);
    }

    protected override void Update() {
        base.Update();

        if (Input.GetKey(KeyCode.U)) {
            cWB_GM.WB_GM_Instance.ShakeCamera_Min();
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();

        if (m_bIsFrozen)
            return;

        if (m_fShakeTime > 0)
        {
            // Example: Set_Shake(0.5, 20) with 0.25 seconds left gives a radius of 10. A time of
            // zero goes straight to the reset branch, so the division never runs with zero.
            Vector3 newP = Random.insideUnitCircle * Mathf.Lerp(0,m_fShakeAmount,m_fShakeTime/m_fO_Time);
            newP.z = -1000;
            camera.transform.localPosition = newP;
            m_fShakeTime -= Time.fixedDeltaTime;
        }
        else
        {
            m_fShakeTime = 0;
            camera.transform.localPosition = new Vector3(0,0,-1000);
        }
    }

    public void Set_Shake(float time,float amt)
    {
        m_fO_Time = time;
        m_fShakeTime = time;
        m_fShakeAmount = amt;

    }
}
