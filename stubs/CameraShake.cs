// Replacement for the CameraShake plug-in, written from its callers: Shake swings its transform
// numberOfShakes times along shakeAmount, each swing smaller by decay, and raises onEndShaking when
// that ends by itself; CancelShake ends it without the event.
using System;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public int numberOfShakes = 2;
	public Vector3 shakeAmount = new Vector3(1, 1, 1);
	public Vector3 rotationAmount;
	public float distance = 0.1f;
	public float speed = 50;
	public float decay = 0.2f;

	public event Action onEndShaking;

	bool itsShaking;
	int itsShakesLeft;
	float itsPhase, itsDistance;
	Vector3 itsRest;

	public void Shake()
	{
		if (!itsShaking)
			itsRest = transform.localPosition;
		itsShaking = true;
		itsShakesLeft = numberOfShakes;
		itsPhase = 0;
		itsDistance = distance;
	}

	public void CancelShake()
	{
		if (itsShaking)
			transform.localPosition = itsRest;
		itsShaking = false;
	}

	public bool IsShaking()
	{
		return itsShaking;
	}

	void Update()
	{
		if (!itsShaking)
			return;
		itsPhase += Time.deltaTime * speed;
		transform.localPosition = itsRest + shakeAmount * (itsDistance * (float)Math.Sin(itsPhase));
		if (itsPhase < 2 * Math.PI)
			return;
		itsPhase = 0;
		itsDistance *= 1 - decay;
		if (--itsShakesLeft > 0)
			return;
		CancelShake();
		if (onEndShaking != null)
			onEndShaking();
	}
}
