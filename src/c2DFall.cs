/*
 * Moves a 2D rigidbody every physics step from arrow-key input, at Speed units per second.
 */
using UnityEngine;

public class c2DFall : MonoBehaviour
{
    public float Speed = 100.0f;

    void FixedUpdate()
    {
        // Each axis stays 0 unless a key is held; right wins over left and up over down.
        Vector2 _tDirection = new Vector2();
        if (Input.GetKey(KeyCode.RightArrow))
        {
            _tDirection.x = 1;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            _tDirection.x = -1;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            _tDirection.y = 1;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            _tDirection.y = -1;
        }

        // Normalizing keeps diagonal speed equal to straight speed: (1,1) becomes about
        // (0.707,0.707).
        _tDirection = _tDirection.normalized;

        // Scaling by fixedDeltaTime makes Speed a distance per second; for example, 100 × 0.02 s
        // moves 2 units per step.
        rigidbody2D.MovePosition(rigidbody2D.position + _tDirection * this.Speed * Time.fixedDeltaTime);
    }
}
