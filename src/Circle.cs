/*
 * A rotating wheel that knives stick into. SpawnCircle sets health and the rotation tween,
 * restores every part to its stored pose, places pre-stuck knives and coins at the given angles,
 * and starts rotating. Each TakeKnife records the knife, lowers health, spawns a hit particle and
 * pulses the scale. Above zero health it asks GamePlayCTl for the next knife; at zero it schedules
 * the break. The break drops knives and coins, hides the whole parts, throws one of two fragment
 * sets outward, stops rotation, advances the turn and recycles everything three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Circle : MonoBehaviour
{
    public int ID;
    [SerializeField]
    private ParticleSystem _EffectHit;
    [SerializeField]
    private ParticleSystem _EffectBreak;
    public string NameBoss;

    [SerializeField]
    private List<PartCircle> _partCircles;
    [SerializeField]
    private List<PartCircle> _PartBreak1;
    [SerializeField]
    private List<PartCircle> _PartBreak2;
    /// <summary>
    /// Hits left before the wheel breaks.
    /// </summary>
    public int Health = 1;
    private List<Knife> _AllKnifes = new List<Knife>();
    private List<Coin> _AllCoin = new List<Coin>();
    [SerializeField]
    private TweenRotation _tweenRotation;
    [SerializeField]
    private TweenPosition _tweenPosition;
    private bool _IsHaveData;
    /// <summary>
    /// Hit effects are kept here until Recycle returns them to the pool.
    /// </summary>
    List<ParticleSystem> _AllParticle = new List<ParticleSystem>();
    [SerializeField]
    private AudioSource AudioSource;
    [SerializeField]
    private List<AudioClip> _AllAudioClip;
    [SerializeField]
    private Color _color;
    [SerializeField]
    private TweenScale _tweenScale;

    public void TakeKnife(Knife knife, Vector3 Posi)
    {
        // The knife is added before the health check, so the break's Down loop also drops the
        // knife that broke the wheel.
        _AllKnifes.Add(knife);
        Health--;
        if (Health <= 0)
        {
            // The break waits a moment, so it runs on a later frame rather than inside this call.
            StartCoroutine(DelayBreak());
        }
        else
        {
            GamePlayCTl._instance.InstantiateKnife();
        }
        // The effect is spawned under the pool's transform at the hit point, not under the wheel.
        ParticleSystem Effect = _EffectHit.Spawn(ObjectPool._instance.transform, Posi);
        Effect.transform.localScale = Vector3.one / 2;
        Effect.startColor = _color;
        Effect.Play();
        _AllParticle.Add(Effect);

        // Resetting before enabling replays the scale pulse from its start on every hit, even
        // while an earlier pulse is still running.
        _tweenScale.ResetToBeginning();
        _tweenScale.enabled = true;

        GamePlayCTl._instance.HitEffect();
    }

    IEnumerator DelayBreak(float delay = 0.001f)
    {
        yield return new WaitForSeconds(delay);
        _BreakCircle();
    }

    /// <summary>
    /// Immediate teardown without the break animation. Knives and coins are moved under the pool
    /// before recycling so the wheel's own Recycle does not carry them along.
    /// </summary>
    public void ResetCircle()
    {
        foreach (Knife item in _AllKnifes)
        {
            item.transform.SetParent(ObjectPool.instance.transform);
            item.gameObject.Recycle();
        }
        foreach (Coin item in _AllCoin)
        {
            item.transform.SetParent(ObjectPool.instance.transform);
            item.gameObject.Recycle();
        }
        gameObject.Recycle();
        _AllKnifes.Clear();
        _AllCoin.Clear();
    }

    private void _BreakCircle()
    {
        foreach (Knife item in _AllKnifes)
        {
            item.Down();
        }
        // A Sound value of 1 is the only case that plays the break clip.
        if(Func.instance.Sound == 1)
        {
            AudioSource.PlayOneShot(_AllAudioClip[0]);
        }

        if(_EffectBreak != null)
        {
            _EffectBreak.Play();
        }
        GamePlayCTl._instance.PlaySoundKhen();
        // Clearing the target stops CameraFl.Update from following the wheel.
        GamePlayCTl._instance._cameraFl._Target = null;
        foreach (PartCircle item in _partCircles)
        {
            item._Rigi.gameObject.SetActive(false);
        }

        // The integer overload of Random.Range excludes its maximum, so this gives only 1 or 2,
        // and the default branch is never reached.
        switch (UnityEngine.Random.Range(1,3))
        {
            case 1:
                foreach (PartCircle item in _PartBreak1)
                {
                    item.part.SetActive(true);
                    item._Rigi.isKinematic = false;
                    Vector3 a = new Vector3(Random.Range(-90f, 90f), Random.Range(-90f, 90f), Random.Range(-90f, 90f));
                    item._Rigi.angularVelocity = a;

                    float Forcex = 0f;
                    float Forcez = 0f;
                    // List position sets each fragment's sideways direction: index 0 moves toward
                    // negative x and z, index 1 toward positive x and z, and index 2 toward
                    // negative x and positive z. Later indices get no sideways push. For example,
                    // Forcex = -0.5 gives an x acceleration of -400, and the upward value ranges
                    // from 150 to 300.
                    if (_PartBreak1.IndexOf(item) == 0)
                    {
                        Forcex = Forcez = Random.Range(-1f, -0.1f);
                    }
                    else if (_PartBreak1.IndexOf(item) == 1)
                    {
                        Forcex = Forcez = Random.Range(0f, 1.1f);
                    }
                    else if (_PartBreak1.IndexOf(item) == 2)
                    {
                        Forcex = Random.Range(-1f, -0.1f);
                        Forcez = Random.Range(0f, 1.1f);
                    }

                    Vector3 b = new Vector3(Forcex * 800f, Random.Range(1f, 2f) * 150f, Forcez * 800f);
                    item._Rigi.AddForce(b, ForceMode.Acceleration);            
                    item._Rigi.gameObject.layer = 20;
                }
                break;
            case 2:
                foreach (PartCircle item in _PartBreak2)
                {
                    item.part.SetActive(true);
                    item._Rigi.isKinematic = false;
                    Vector3 a = new Vector3(Random.Range(-90f, 90f), Random.Range(-90f, 90f), Random.Range(-90f, 90f));
                    item._Rigi.angularVelocity = a;

                    float Forcex = 0f;
                    float Forcez = 0f;
                    // In this set, index 0 moves toward positive x and negative z, index 1 toward
                    // positive x and z, and index 2 toward negative x and z.
                    if (_PartBreak2.IndexOf(item) == 0)
                    {
                        Forcez = Random.Range(-1f, -0.1f);
                        Forcex = Random.Range(0f, 1.1f);
                    }
                    else if (_PartBreak2.IndexOf(item) == 1)
                    {
                        Forcex = Forcez = Random.Range(0f, 1.1f);
                    }
                    else if (_PartBreak2.IndexOf(item) == 2)
                    {
                        Forcex = Forcez = Random.Range(-1f, -0.1f);
                    }

                    Vector3 b = new Vector3(Forcex * 800f, Random.Range(1f, 2f) * 150f, Forcez * 800f);
                    item._Rigi.AddForce(b, ForceMode.Acceleration);
                    item._Rigi.gameObject.layer = 20;
                }
                break;
            default:
                break;
        }

        foreach (Coin item in _AllCoin)
        {
            item.Down();
        }
        // Turning the tween off stops the wheel rotating while its fragments fly.
        _tweenRotation.enabled = false;

        // Recycle waits three seconds, but NextTurn runs at once.
        StartCoroutine(Recycle());
        GamePlayCTl._instance.NextTurn();
    }

    /// <summary>
    /// Angles are in degrees, and Func.GetPosiKnife turns each angle into a local position on the
    /// wheel. Knives are turned by -angle about y and flipped 180 degrees about z. Coins take only
    /// x and z from that position and sit at a fixed height.
    /// </summary>
    public void SpawnCircle(int Heath, AnimationCurve animationCurve, float duration, int layer, float y, List<int> angle, Knife knifePrefabs, List<int> AngleCoin, Coin coinPrefabs, UITweener.Style style)
    {
        Health = Heath;
        _tweenRotation.animationCurve = animationCurve;
        _tweenRotation.style = style;
        _tweenRotation.duration = duration;
        // Only the tween's end rotation is set here, y degrees about the vertical axis; its start
        // value is left as it was.
        _tweenRotation.to = new Vector3(0f, y, 0f);
        // The tween is disabled while parts are reset and restarted by RotateCircle at the end.
        _tweenRotation.enabled = false;

        _ResetCircle(layer);
        _AllKnifes.Clear();
        _AllCoin.Clear();

        for (int i = 0; i < angle.Count; i++)
        {
            Knife b = knifePrefabs.Spawn(transform, Func.instance.GetPosiKnife(angle[i]));
            b.transform.localPosition = new Vector3(b.transform.localPosition.x, 0.004169774f, b.transform.localPosition.z);
            b.transform.localEulerAngles = new Vector3(0f, -angle[i], 180f);
            b.SpawnWhenSetAngle();
            _AllKnifes.Add(b);
        }

        for (int i = 0; i < AngleCoin.Count; i++)
        {
            // SpawnCoin runs before positioning because it zeroes the coin's rotation, which the
            // 90 degree x rotation below then overrides.
            Coin c = coinPrefabs.Spawn(transform);
            c.SpawnCoin();
            c.transform.localPosition = new Vector3(Func.instance.GetPosiKnife(AngleCoin[i]).x, 0.00271f, Func.instance.GetPosiKnife(AngleCoin[i]).z);
            _AllCoin.Add(c);
            c.gameObject.layer = layer;
            c.transform.localEulerAngles = new Vector3(90f, 0f);
        }
        RotateCircle();
    }

    public void RotateCircle()
    {
        _tweenRotation.ResetToBeginning();
        _tweenRotation.enabled = true;
        _tweenRotation.PlayForward();
    }

    /// <summary>
    /// Puts each part back at its stored local position and rotation, makes it kinematic and gives
    /// it the wheel's layer. Whole parts are shown, both break sets are hidden, and the wheel's
    /// rotation is zeroed.
    /// </summary>
    private void _ResetCircle(int layer)
    {
        if (!_IsHaveData)
        {
            _IsHaveData = true;
        }
        foreach (PartCircle item in _partCircles)
        {
            item.part.layer = layer;
            item.part.transform.localPosition = item.Position;
            item.part.transform.localEulerAngles = item._Rotation;
            item._Rigi.isKinematic = true;
            item.part.SetActive(true);
        }

        foreach (PartCircle item in _PartBreak1)
        {
            item.part.layer = layer;
            item.part.transform.localPosition = item.Position;
            item.part.transform.localEulerAngles = item._Rotation;
            item._Rigi.isKinematic = true;
            item.part.SetActive(false);
        }

        foreach (PartCircle item in _PartBreak2)
        {
            item.part.layer = layer;
            item.part.transform.localPosition = item.Position;
            item.part.transform.localEulerAngles = item._Rotation;
            item._Rigi.isKinematic = true;
            item.part.SetActive(false);
        }

        transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Returns the hit effects, the coins and the wheel itself to the pool after three seconds, and
    /// clears both lists.
    /// </summary>
    IEnumerator Recycle()
    {
        yield return new WaitForSeconds(3f);
        foreach (ParticleSystem item in _AllParticle)
        {
            item.gameObject.Recycle();
        }
        foreach (Coin item in _AllCoin)
        {
            item.Recycle();
        }
        _AllCoin.Clear();
        _AllParticle.Clear();
        gameObject.Recycle();
    }

    public void MoveTween(Vector3 to)
    {
        _tweenPosition.from = transform.localPosition;
        _tweenPosition.to = to;
        _tweenPosition.ResetToBeginning();
        _tweenPosition.enabled = true;
    }

    /// <summary>
    /// Registers EndTween as the position tween's finish callback. EndTween removes itself, so it
    /// fires once for each SetEndTween call.
    /// </summary>
    public void SetEndTween()
    {
        _tweenPosition.SetOnFinished(EndTween);
    }

    public void EndTween()
    {
        GamePlayCTl._instance.InstantiateKnife();
        _tweenPosition.RemoveOnFinished(new EventDelegate( EndTween));
        // Sets the time scale back to 1, the physics step to 1/60 s, and the main camera's
        // orthographic size to 7.5.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.016666668f;
        Camera.main.orthographicSize = 7.5f;
    }

    [System.Serializable]
    private class PartCircle
    {
        public GameObject part;
        public Vector3 Position;
        public Rigidbody _Rigi;
        public Vector3 _Rotation;
    }
}
