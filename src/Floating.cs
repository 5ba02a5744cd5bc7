/*
 * Bobs the object up and down around the position it had when StartFloating was called, with
 * amplitude height and a random phase.
 */
using UnityEngine;

public class Floating : MonoBehaviour 
{
	[SerializeField]
	private bool playOnAwake;

	[SerializeField]
	private float height = 0.05f;
	
	private bool isFloating = false;
	private Vector3 basePosition;
	private float time = 0.0f;
	private float bias;

	private void Awake() {
		if (playOnAwake) {
			StartFloating();
		}
	}

    public void StartFloating()
	{
		isFloating = true;
		this.basePosition = transform.position;
		bias = UnityEngine.Random.Range(0.0f, Mathf.PI); 
	}

	public void StopFloating()
	{
		isFloating = false;
	}

	void Update()
	{
		if (isFloating)
		{
			this.time += Time.deltaTime;
			// Sin(π·t) has a 2-second period. The phase is drawn from [0, π], so objects bob out
			// of step. The time keeps its value across stop and start.
			transform.position = height * Mathf.Sin(Mathf.PI * this.time + this.bias) * Vector3.up + this.basePosition;
		}
	}
}
