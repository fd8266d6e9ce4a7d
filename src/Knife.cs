/*
 * Drives one thrown knife. ResetKnife or SpawnWhenSetAngle readies it, and Shot launches it
 * downward. The first collision after the throw does one of two things. On a wall, the knife
 * sticks to the wall's parent and is reported to GamePlayCTl. On another knife, it is knocked
 * away, recycled and reported through GamePlayCTl.Lose. The _IsHitWall flag gates this: only Shot
 * clears it, so each throw reacts to a single collision.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LormeTix.Bridge;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class Knife : MonoBehaviour {
    public int ID;
    private Rigidbody _rigi;
    private Collider _collider;
    [SerializeField]
    private TrailRenderer _Trail;
    private bool _isHit;
    /// <summary>
    /// OnCollisionEnter sets this before handling a collision, and only Shot clears it.
    /// SpawnWhenSetAngle and Stop also set it, so a held or stuck knife ignores contacts.
    /// </summary>
    private bool _IsHitWall;
    private bool _IsHitKnife;
    
    private AudioSource _audioSource;
    /// <summary>
    /// The code indexes these clips: 0 plays on Shot, 1 when the knife sticks and 2 on a
    /// knife-to-knife hit, so at least three clips are needed.
    /// </summary>
    [SerializeField]
    private List<AudioClip> AllAudioClip = new List<AudioClip>();

    [SerializeField]
    private ParticleSystem _EffectHitKnife;

    public TweenPosition _tweenPositionThisKnife;
    [SerializeField]
    private GameObject _Knife;


    //Anim Knife
    private TweenScale _tweenScaleKnife;
    private TweenRotation _tweenRotationKnife;
    private TweenPosition _tweenPositionKnife;
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Coin") {
            MainMenu._instance.SetCoin(2);
            Coin coin = other.GetComponent<Coin>();
            coin.Cut(transform);
        }

    }
    void OnCollisionEnter(Collision collision) {
        if (_IsHitWall) {
            return;
        }
        _IsHitWall = true;
        if (collision.gameObject.tag == "Knife") {
            ContactPoint contact = collision.contacts[0];
            _IsHitKnife = true;
            _rigi.constraints = RigidbodyConstraints.None;
            // The random spin uses x in [0,180), with y and z sharing one value in [180,360], so
            // the knife tumbles about every axis.
            float forceSpin = Random.Range(180f, 360f);
            Vector3 up = new Vector3(Random.Range(0f, 180f), forceSpin, forceSpin);
            _rigi.angularVelocity = up;
            // The vector is scaled by 10, then by 2. So x lies in [-20,22] and y in [-20,20],
            // while z is -20 on every hit, pushing the knife back along -Z.
            Vector3 hit = new Vector3(Random.Range(-1f, 1.1f), Random.Range(-1f, 1f), -1) * 10;
            _rigi.AddForce(hit * 2, ForceMode.Impulse);
            // With the collider off, the knocked knife falls through everything instead of raising
            // more collisions.
            _collider.enabled = false;
            _rigi.useGravity = true;

            if (Func.instance.Sound == 1) {
                _audioSource.PlayOneShot(AllAudioClip[2]);
            }
            ParticleSystem Effect = _EffectHitKnife.Spawn(ObjectPool._instance.transform, contact.point);
            Effect.Play();
            StartCoroutine(RecycleEffect(Effect.duration, Effect.gameObject));
            Recycle();
            //---set SoundCHe
            GamePlayCTl._instance.PlaySoundChe();
            //---thua cuộc
            GamePlayCTl._instance.Lose();
            if (Func.instance.Vibration == 1) {
                Handheld.Vibrate();
            }
        } else if (collision.gameObject.tag == "Wall" && !_IsHitKnife) {

            ContactPoint contact = collision.contacts[0];
            // Parenting to the wall's parent makes the stuck knife follow that object's motion;
            // TakeKnife then receives the contact point.
            Stop(collision.transform.parent);
            GamePlayCTl._instance.TakeKnife(this, contact.point);
            if (_Trail != null) {
                _Trail.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator RecycleEffect(float time, GameObject effect) {
        yield return new WaitForSeconds(time);
        effect.Recycle();
    }
    /// <summary>
    /// The first call caches the components. Physics is then made kinematic without gravity, and
    /// _IsHitWall is set so contacts are ignored until Shot.
    /// </summary>
    public void SpawnWhenSetAngle() {
        if (_rigi == null) {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
        }
        _rigi.isKinematic = true;
        _rigi.useGravity = false;
        _IsHitWall = true;
        _collider.enabled = true;
        if (_Trail != null) {
            _Trail.gameObject.SetActive(false);
        }
    }
    //Hàm tạo lực bắn dao
    public void Shot(float Force) {
        _IsHitWall = false;
        _IsHitKnife = false;
        _rigi.isKinematic = false;
        _rigi.AddForce(new Vector3(0, -1, 0) * Force, ForceMode.Impulse);
        GamePlayCTl._instance.SetHeathBar();
        if (Func.instance.Sound == 1) {
            _audioSource.PlayOneShot(AllAudioClip[0]);
        }
        if (_Trail != null) {
            _Trail.gameObject.SetActive(true);
            _Trail.Clear();
        }
    }
    void Stop(Transform parent) {
        _rigi.isKinematic = true;
        transform.SetParent(parent);
        _rigi.useGravity = true;
        _IsHitWall = true;
        if (Func.instance.Sound == 1) {
            _audioSource.PlayOneShot(AllAudioClip[1]);
        }
    }
    //Hàm cho dao rớt
    public void Down() {
        _rigi.isKinematic = false;
        float forceSpin = Random.Range(-45f, 45f);
        Vector3 up = new Vector3(forceSpin, 0f, forceSpin);
        _rigi.constraints = RigidbodyConstraints.None;
        _rigi.angularVelocity = up;
        Vector3 hit = new Vector3(Random.Range(-1f, 1.1f), 0, Random.Range(-1f, 1.1f)) * 5;
        _rigi.AddForce(hit, ForceMode.Impulse);
        _collider.enabled = false;
        _rigi.useGravity = true;
        Recycle();
    }
    /// <summary>
    /// Sets the ready pose: collider on, kinematic, turned 180 degrees about Z and rotation frozen.
    /// Only the first call caches components, and the tween fields are filled only if _Knife is
    /// assigned; _AnimSlow relies on them.
    /// </summary>
    public void ResetKnife() {
        if (_rigi == null) {
            _rigi = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
            if (_Knife != null) {
                _tweenRotationKnife = _Knife.GetComponent<TweenRotation>();
                _tweenScaleKnife = _Knife.GetComponent<TweenScale>();
                _tweenPositionThisKnife = GetComponent<TweenPosition>();
                _tweenPositionKnife = _Knife.GetComponent<TweenPosition>();
            }
        }
        _collider.enabled = true;
        _rigi.isKinematic = true;
        transform.localEulerAngles = new Vector3(0, 0, 180);
        _rigi.constraints = RigidbodyConstraints.FreezeRotation;
    }
    IEnumerator _Recycle() {
        yield return new WaitForSeconds(2f);
        gameObject.Recycle();
    }

    /// <summary>
    /// A coroutine cannot start on an inactive object, so an inactive knife is not scheduled here.
    /// </summary>
    public void Recycle() {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(_Recycle());
        }
    }

    /// <summary>
    /// Restarts three tweens on the _Knife child, resetting each to its beginning before changing
    /// from/to. Only the position tween gets a new duration.
    /// </summary>
    public void _AnimSlow(Vector3 scaleFrom, Vector3 ScaleTo, Vector3 RotaFrom, Vector3 RotaTo, Vector3 PosiFrom, Vector3 PosiTo, float PosiDuration) {
        _tweenScaleKnife.ResetToBeginning();
        _tweenScaleKnife.from = scaleFrom;
        _tweenScaleKnife.to = ScaleTo;
        _tweenScaleKnife.enabled = true;

        _tweenRotationKnife.ResetToBeginning();
        _tweenRotationKnife.from = RotaFrom;
        _tweenRotationKnife.to = RotaTo;
        _tweenRotationKnife.enabled = true;

        _tweenPositionKnife.ResetToBeginning();
        _tweenPositionKnife.from = PosiFrom;
        _tweenPositionKnife.to = PosiTo;
        _tweenPositionKnife.duration = PosiDuration;
        _tweenPositionKnife.enabled = true;
    }

    public void SetScale(Vector3 scaleKnife) {
        _Knife.transform.localScale = scaleKnife;
    }
}
