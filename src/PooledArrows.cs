/*
 * Fills a pool of inactive arrow copies in Start and hands out the first one not active in the
 * hierarchy, or null if all are out; current is set in Awake, before any Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PooledArrows : MonoBehaviour {
	
	public static PooledArrows current;
	public GameObject pooledObject;
	public int pooledAmount = 20;
	private List<GameObject> pooledObjects = new List<GameObject>();
	
	void Awake() {
		current = this;
	}
	
	void Start() {
		for (var i = 0; i < pooledAmount; i++) {
			GameObject arrow = (GameObject) Instantiate(pooledObject);
			arrow.SetActive(false);
			pooledObjects.Add(arrow);
		}
	}
	
	public GameObject GetPooledObject() {
		return pooledObjects.Find(arrow => !arrow.activeInHierarchy);
	}
}
