/*
 * Spawns copies of a prefab at this object's position and rotation, one every Interval seconds,
 * until the spawn count reaches NumObjects.
 */
using System;
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
	public GameObject ObjectToSpawn;

	public float Interval;

	public float NumObjects;

	private float SpawnTimer;

	private int SpawnCounter;

	private void Start()
	{
		this.SpawnTimer = 0f;
		this.SpawnCounter = 0;
	}

	private void Update()
	{
		// The timer starts at 0, so the first spawn happens on the first Update with a positive
		// deltaTime. NumObjects is compared as a float, so a value of 2.5 gives three spawns
		// (counts 0, 1 and 2).
		if ((float)this.SpawnCounter < this.NumObjects)
		{
			this.SpawnTimer -= Time.deltaTime;
			if (this.SpawnTimer < 0f)
			{
				UnityEngine.Object.Instantiate(this.ObjectToSpawn, base.transform.position, base.transform.rotation);
				this.SpawnTimer = this.Interval;
				this.SpawnCounter++;
			}
		}
	}
}
