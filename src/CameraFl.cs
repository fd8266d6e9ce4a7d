using UnityEngine;

/// <summary>
/// Follows a target smoothly while keeping a fixed depth, and plays position and rotation tweens on
/// request.
/// </summary>
public class CameraFl : MonoBehaviour
{
    private TweenPosition tweenPosition;
    private TweenRotation tweenRotation;
    public Transform _Target;
    [SerializeField]
    private Vector3 _Velocity;
    private Vector3 _newPosi;
    [SerializeField]
    private float _time = 1f;

    private void Start()
    {
        tweenPosition = GetComponent<TweenPosition>();
        tweenRotation = GetComponent<TweenRotation>();
    }

    private void Update()
    {
        if(_Target != null)
        {
            // Aims 10 units above the target on y with z at 0; z is then replaced by -1.9 so the
            // camera depth never follows the target.
            _newPosi = Vector3.SmoothDamp(transform.position, new Vector3(_Target.position.x, _Target.position.y + 5 + 5f, 0f), ref _Velocity, _time);
            Vector3 pp = _newPosi;
            pp.z = -1.9f;
            transform.position = pp;
        }
    }

    public void Set(Vector3 Posifrom, Vector3 Posito, Vector3 RoatFrom, Vector3 RoatTo, float duration)
    {
        tweenPosition.ResetToBeginning();
        tweenPosition.from = Posifrom;
        tweenPosition.to = Posito;
        tweenPosition.enabled = true;

        tweenRotation.ResetToBeginning();
        tweenRotation.from = RoatFrom;
        tweenRotation.to = RoatTo;
        tweenRotation.enabled = true;

        // Both tweens get the same duration so position and rotation finish together.
        tweenRotation.duration = tweenPosition.duration = duration;
    }
}
