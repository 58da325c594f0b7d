/*
 * Moves its object along a falling arc once activated: every frame the vertical speed drops by
 * gravity times frame time, the object steps forward and up by the two speeds and spins 20
 * degrees, and it is destroyed once below y = -5, active or not.
 */
using UnityEngine;

public class ParabolaMovement : MonoBehaviour {
	public enum Direction {
		Up,
		Down
	}
	private bool _actived = false;
	private float _gravity = 0.08f;
	public float _speedUp = 0.12f;
	public float _speedForward = 0.03f;
	private float _rotation = 20;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (_actived) {	
			_speedUp = _speedUp - Time.deltaTime * _gravity;
			transform.position = new Vector3 (transform.position.x + _speedForward, transform.position.y + _speedUp, transform.position.z);
			transform.Rotate(new Vector3(0, 0, _rotation));
		}	
		if (transform.position.y < -5) {
			GameObject.DestroyImmediate(this.gameObject);
		}
	}

	public void SetActive(bool active){
		_actived = active;
	}

	public void SetDirection(Direction direction) {
		if (direction == Direction.Up) {
			// Random.Range with ints excludes the upper bound, so Up gives a vertical speed of 0
			// to -0.03 and Down gives 0.04 to 0.11, in steps of 0.01.
			_speedUp = - Random.Range (0, 4) / 100.0f;
		} else if (direction == Direction.Down) {
			_speedUp = Random.Range (4, 12) / 100.0f;
		}
	}
}
