/*
 * Moves the camera in two ways. While _Target is set, Update eases the camera toward a point 10
 * units above the target's x and y, and pins z at -1.9. Set drives the position and rotation tween
 * components between the given values over one shared duration.
 */
using UnityEngine;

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
            // SmoothDamp updates _Velocity in place from frame to frame. _time is the rough time
            // to reach the goal, 1 second by default.
            _newPosi = Vector3.SmoothDamp(transform.position, new Vector3(_Target.position.x, _Target.position.y + 10f, 0f), ref _Velocity, _time);
            Vector3 position = _newPosi;
            position.z = -1.9f;
            transform.position = position;
        }
    }

    public void Set(Vector3 PosiFrom, Vector3 PosiTo, Vector3 RotaFrom, Vector3 RotaTo, float duration)
    {
        // Resetting before assigning from and to makes each tween restart at its beginning rather
        // than continue from its current progress.
        tweenPosition.ResetToBeginning();
        tweenPosition.from = PosiFrom;
        tweenPosition.to = PosiTo;
        tweenPosition.enabled = true;

        tweenRotation.ResetToBeginning();
        tweenRotation.from = RotaFrom;
        tweenRotation.to = RotaTo;
        tweenRotation.enabled = true;

        tweenRotation.duration = tweenPosition.duration = duration;
    }
}
