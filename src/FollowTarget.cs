using UnityEngine;

/// <summary>
/// On the camera: each frame its x follows the target's x plus the offset's x. A null target stops
/// the following and leaves the camera where it is.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    private GameObject _target;
    private Vector3 _offset;

    public void SetFollowTarget(GameObject go, Vector3 offset)
    {
        _target = go;
        _offset = offset;
    }

    void Update()
    {
        if (_target != null)
        {
            transform.position = new Vector3(_target.transform.position.x + _offset.x, transform.position.y, transform.position.z);
        }
    }
}
