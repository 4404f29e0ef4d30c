/*
 * Spawns random copies of the parent's children a little over once per second, placing each one
 * radius away from the previous piece in a random direction. Instances are recycled through one
 * stack per name: PutToStack deactivates and stores an instance, and GetFromStack reuses one or
 * instantiates a new copy. Start places the first piece at startPoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour {

	List < Transform > parts;

	public Transform parent;

	GameObject[] prefabs;
	Dictionary<string, Stack<Transform>> pool;

	public Transform startPoint;

	public float minAngle = 0f;
	public float maxAngle = 60f;
	public float radius = 1f;

	float timer;

	Transform lastPart;
	// Use this for initialization
	void Start() {
		parts = new List < Transform > ();
		pool = new Dictionary<string, Stack<Transform>> ();


		prefabs = new GameObject[parent.childCount];
		for(int i = 0; i < parent.childCount; i++) {
			prefabs[i] = parent.GetChild(i).gameObject;
		}

		for(int i = 0; i < prefabs.Length; i++) {
			pool.Add(prefabs[i].name, new Stack<Transform>());
		}

		GetRandomObject().position = startPoint.position;
	}

	// Update is called once per frame
	void Update() {
		Spawn();
	}

	public void Spawn() {
		timer += Time.deltaTime;
		if (timer > 1f) {
			var lp = lastPart;
			GetRandomObject();
			lastPart.transform.position = lp.position + GetRandomWay() * radius;

			parts.Add(lastPart);
			timer = 0;
		}
	}

	public Vector3 GetRandomWay() {
		var angle = Random.Range(minAngle, maxAngle);
		// Half the time the angle is mirrored and the base direction flipped to left, so pieces go
		// either way at minAngle..maxAngle from horizontal.
		if(Random.Range(0, 2) == 1) {
			angle = -angle;

			return Quaternion.Euler(0, 0, angle) * Vector3.left;
		}

		return Quaternion.Euler(0, 0, angle) * Vector3.right;
	}

	public Transform GetRandomObject() {
		int index = Random.Range(0, prefabs.Length);

		lastPart = GetFromStack(prefabs[index].name, index);
		parts.Add(lastPart);

		return lastPart;
	}

	public void PutToStack(Transform obj) {
		obj.gameObject.SetActive(false);
		pool[obj.name].Push(obj);
	}

	public Transform GetFromStack(string prefabName, int index) {
		Transform t;

		if (pool[prefabName].Count > 0) {
			t = pool[prefabName].Pop();
		} else {
			var g = Instantiate(prefabs[index]);
			// Naming the copy after its prefab lets PutToStack find its stack through obj.name.
			g.name = prefabName;
			t = g.transform;
		}

		t.gameObject.SetActive(true);

		return t;
	}
}
