/*
 * Destroys its own GameObject destorytime seconds after Awake runs.
 */
using UnityEngine;

public class ParticleDestroy : MonoBehaviour
{
    public float destorytime;

    private void Awake()
    {
        Destroy(this.gameObject, destorytime);
    }
}
