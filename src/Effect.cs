/*
 * Removes its whole GameObject when DestroyEvent is called.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public void DestroyEvent()
    {
        Destroy(gameObject);
    }
}
