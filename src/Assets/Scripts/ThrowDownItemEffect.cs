/*
 * Turns an item into a dropped prop: ThrowDown detaches it, enlarges the first renderer, adds a
 * Rigidbody with a random upward and sideways impulse and spin, then starts a blink loop and
 * schedules destruction after 2 seconds, which also ends the blink loop.
 */
using UnityEngine;

public class ThrowDownItemEffect : MonoBehaviour
{
    private MeshRenderer[] myMeshRenderers;

   

    public void ThrowDown(MeshRenderer[] _MeshRenderers)
    {
        myMeshRenderers = _MeshRenderers;
        transform.parent = null;
        _MeshRenderers[0].transform.localScale = Vector3.one*2;
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        // Integer Random.Range excludes its max, so x and z fall in -10..9 while y is always 10.
        rb.AddForce(new Vector3(Random.Range(-10, 10), 10, Random.Range(-10, 10)), ForceMode.Impulse);
        rb.AddTorque(new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), Random.Range(-100, 100)), ForceMode.Impulse);

        Flicker();
        DestroyObj();

    }

    private void Flicker()
    {
        // Decides on the first renderer's state: visible renderers are hidden for 0.1 s, hidden
        // ones shown for 0.2 s, giving a 0.3 s blink cycle; the array needs at least one entry.
        if (myMeshRenderers[0].enabled)
        {
            for (int i = 0; i < myMeshRenderers.Length; i++)
            {
                myMeshRenderers[i].enabled = false;
            }
            
            Invoke("Flicker", 0.1f);
        }
        else
        {
            for (int i = 0; i < myMeshRenderers.Length; i++)
            {
                myMeshRenderers[i].enabled = true;
            }
            Invoke("Flicker", 0.2f);
        }
    }

    private void DestroyObj()
    {
        Destroy(gameObject, 2);
    }
}
