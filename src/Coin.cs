/*
 * A coin made of two rigid halves. SpawnCoin prepares it for reuse: it caches and enables the
 * collider as a trigger, freezes the halves and resets the children's poses. Cut splits the coin
 * when something at transf hits it, pushes the halves apart and spins them, plays a sound,
 * detaches the coin to the pool and disables the collider. Down only frees the halves and disables
 * the collider, so the coin falls apart along with a broken wheel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private List<Rigidbody> _Part;
    [SerializeField]
    private List<MeshCollider> meshColliders;

    /// <summary>
    /// This field is set on the first SpawnCoin, so Down and Cut need SpawnCoin to have run first.
    /// </summary>
    private new Collider collider;

    public void Down()
    {
        foreach (MeshCollider item in meshColliders)
        {
            item.isTrigger = true;
        }

        collider.enabled = false;

        foreach (Rigidbody item in _Part)
        {
            item.isKinematic = false;
        }
    }

    public void SpawnCoin()
    {
        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }

        transform.localEulerAngles = Vector3.zero;
        collider.enabled = true;
        collider.isTrigger = true;

        foreach (Rigidbody item in _Part)
        {
            item.isKinematic = true;
        }
        foreach (MeshCollider item in meshColliders)
        {
            item.isTrigger = true;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).transform.localPosition = Vector3.zero;
            transform.GetChild(i).transform.localEulerAngles = new Vector3(0f, -90f, 90f);
        }
    }

    public void Cut(Transform transf)
    {
        Vector3 normalDir = (transf.position - transform.position).normalized;
        transform.rotation = Quaternion.LookRotation(normalDir);

        float _TapSide = Random.Range(-1f, 1.1f);
        foreach (Rigidbody item in _Part)
        {
            item.isKinematic = false;
        }
        // z is dropped and the impulse is five times the direction. For example, a direction of
        // (0.6, 0.8, 0) gives (3, 4, 0): half 0 is pushed by (-3, -4, 0) and half 1 by (3, 4, 0).
        // _Part needs at least two entries.
        Vector3 ForceVector = new Vector3(normalDir.x * 5f, normalDir.y * 5f);
        _Part[0].AddForce(-ForceVector, ForceMode.Impulse);
        _Part[1].AddForce(ForceVector, ForceMode.Impulse);
        // The two ranges have opposite signs, so the halves spin in opposite directions about y.
        _Part[0].angularVelocity = new Vector3(0f, Random.Range(0f, 5f));
        _Part[1].angularVelocity = new Vector3(0f, Random.Range(0f, -5f));
        if(Func.instance.Sound == 1)
        {
            _audioSource.Play();
        }
        transform.SetParent(ObjectPool._instance.transform);
        collider.enabled = false;
    }
}
