/*
 * Invokes finish when a press-and-release on the object's collider moves the configured way.
 * OnMouseDown stores the start position; OnMouseUp normalizes the movement and compares its dot
 * product with that direction's unit vector against the min and max bounds.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class SwipeObj : MonoBehaviour {

	public enum DIRECTION {
		LEFT,
		UP,
		RIGHT,
		DOWN
	}

	[SerializeField] private DIRECTION direction;
	[SerializeField] private float min;
	[SerializeField] private float max;
	[SerializeField] private Transform cache;
	[SerializeField] private Camera viewcamera;
	[SerializeField] UnityEvent finish;

	void OnMouseDown(){
		startpoint = ScreenPoint();
	}

	void OnMouseUp(){
		// Both points take z from cache, so z cancels out and only screen x and y remain.
		var endpoint = ScreenPoint() - startpoint;
		endpoint.Normalize();

		var vec = Vector3.zero;
		if (direction == DIRECTION.UP) {
			vec = Vector3.up;
		} else if (direction == DIRECTION.DOWN) {
			vec = Vector3.down;
		} else if (direction == DIRECTION.LEFT) {
			vec = Vector3.left;
		} else if (direction == DIRECTION.RIGHT) {
			vec = Vector3.right;
		}


		// The result is the cosine of the angle to the direction: straight along it gives 1, at 45
		// degrees about 0.71, and a click without movement gives 0.
		var result = Vector3.Dot(vec,endpoint);
		if (result >= min && result <= max) {
			finish.Invoke();
		}
	}

	Vector3 ScreenPoint(){
		return new Vector3 (Input.mousePosition.x, Input.mousePosition.y,cache.position.z);
	}

	private Vector3 startpoint;
}
