/*
 * Shows or hides this prop with even odds at each setup, since Random.Range(0, 2) yields 0 or 1.
 */
using UnityEngine;

public class cTop : cFixObj
{
    public override void FixObjInit()
    {
        base.FixObjInit();

        int int_Rand = Random.Range(0, 2);

        if (int_Rand == 1)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
