/*
 * Jitters camTransform randomly within shakeAmount of the local position saved in OnEnable while
 * shake counts down, and holds it there once shake reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
		public Transform camTransform;
		public float shake;

		public float shakeAmount = 0.1f;
		public float decreaseFactor = 1.0f;

		Vector3 originalPos;



		void Awake()
		{
		if (camTransform == null) {
			camTransform = GetComponent (typeof(Transform)) as Transform;
		}
		}

		void OnEnable()
		{
			originalPos = camTransform.localPosition;
		}
		public void StopShake () {
			shake = 0f;
			camTransform.localPosition = originalPos;

		}

		void Update()
		{
			if (shake > 0)
			{
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				// With decreaseFactor 1, shake 0.5 lasts about half a second.
				shake -= Time.deltaTime * decreaseFactor;
			} else
			{
				StopShake();
			}
		}
}
