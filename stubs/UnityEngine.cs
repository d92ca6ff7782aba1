// A plain stand-in for the Unity engine, which can't be had here: what the scripts call, and a frame
// loop (Engine) for a host. Turns are about the vertical axis alone; colliders are spheres.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static readonly Vector3 zero = new(), up = new(0, 1, 0), forward = new(0, 0, 1);
	public float magnitude => (float)Math.Sqrt(Dot(this, this));
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion {
	public float yaw;
	public static readonly Quaternion identity;
	public static Quaternion LookRotation(Vector3 v) => new() { yaw = (float)(Math.Atan2(v.x, v.z) * 180 / Math.PI) };
	public static Quaternion operator *(Quaternion a, Quaternion b) => new() { yaw = a.yaw + b.yaw };
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		float c = (float)Math.Cos(q.yaw * Math.PI / 180), s = (float)Math.Sin(q.yaw * Math.PI / 180);
		return new(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
	}
}

public struct Ray {
	public Vector3 origin, direction;
	public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane {
	Vector3 normal, point;
	public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; point = inPoint; }
	public bool Raycast(Ray ray, out float enter) {
		float along = Vector3.Dot(ray.direction, normal);
		enter = along == 0 ? 0 : Vector3.Dot(point - ray.origin, normal) / along;
		return enter > 0;
	}
}

public static class Mathf {
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random {
	static System.Random random = new();
	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time {
	public static float deltaTime, time, fixedTime;
}

public static class Input {
	public static Dictionary<string, float> axes = new();
	public static HashSet<string> held = new(), pressed = new();
	public static Vector3 mousePosition;
	public static float GetAxis(string name) => axes.GetValueOrDefault(name);
	public static bool GetButton(string name) => held.Contains(name);
	public static bool GetButtonDown(string name) => pressed.Contains(name);
}

public class Object {
	public string name;
	internal bool destroyed;
	public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
	public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
	public static bool operator !=(Object a, Object b) => !(a == b);
	/// <summary>
	/// Only works on a GameObject made by Engine.Prefab, rerunning its recipe, while Unity clones
	/// any object as it stands.
	/// </summary>
	public static Object Instantiate(Object original) => ((GameObject)original).make();
	public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
}

public sealed class GameObject : Object {
	public string tag;
	public Transform transform;
	internal List<Component> components = new();
	bool active = true;
	internal Func<GameObject> make;
	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.scene.Add(this);
	}
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Collider collider => GetComponent<Collider>();
	public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) {
		if (active == value) return;
		// Only this object's own components get OnDisable and OnEnable; Unity also notifies its
		// active children.
		if (!value) Engine.Send(this, "OnDisable");
		active = value;
		if (value) Engine.Send(this, "OnEnable");
	}
	public T AddComponent<T>() where T : Component, new() {
		T c = new() { gameObject = this };
		components.Add(c);
		Engine.Call(c, "Awake");
		return c;
	}
	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Collider collider => GetComponent<Collider>();
	public AudioSource audio => GetComponent<AudioSource>();
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
	public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class WaitForSeconds {
	public float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Transform : Component {
	public Vector3 localPosition;
	public Quaternion localRotation;
	public Transform parent;
	public Vector3 position {
		get => parent ? parent.position + parent.rotation * localPosition : localPosition;
		set => localPosition = parent ? new Quaternion { yaw = -parent.rotation.yaw } * (value - parent.position) : value;
	}
	public Quaternion rotation {
		get => parent ? parent.rotation * localRotation : localRotation;
		set => localRotation = parent ? new Quaternion { yaw = value.yaw - parent.rotation.yaw } : value;
	}
	public Vector3 forward => rotation * Vector3.forward;
	public void Rotate(Vector3 eulerAngles) => localRotation.yaw += eulerAngles.y;
	/// <summary>
	/// Throws when no child has the name, where Unity returns null.
	/// </summary>
	public Transform FindChild(string name) => Engine.scene.Find(g => g.transform.parent == this && g.name == name).transform;
}

public enum ForceMode { Impulse }

public class Rigidbody : Component {
	public Vector3 velocity;
	public bool isKinematic;
	public float angularDrag;
	/// <summary>
	/// Adds the force to velocity as is, ignoring mode and mass.
	/// </summary>
	public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Collider : Component {
	public float radius = 0.5f;
	public bool enabled = true, isTrigger;
}

public class Collision {
	public Vector3 relativeVelocity;
	public GameObject gameObject;
}

public class Camera : Component {
	public static Camera main;
	/// <summary>
	/// Maps screen x, y straight to world x, z under the camera and points down, where Unity
	/// projects through the camera's view.
	/// </summary>
	public Ray ScreenPointToRay(Vector3 p) => new() { origin = new(p.x, transform.position.y, p.y), direction = Vector3.up * -1 };
}

public struct AnimatorStateInfo {
	public int nameHash;
}

public class Animator : Component {
	public AnimatorStateInfo state;
	public Dictionary<string, float> floats = new();
	public string triggers = "";
	public Vector3 lookAtPosition;
	/// <summary>
	/// Uses string.GetHashCode, which .NET may vary between runs, unlike Unity's fixed hash; only
	/// compare values made in one run.
	/// </summary>
	public static int StringToHash(string name) => name.GetHashCode();
	public void SetFloat(string name, float value) => floats[name] = value;
	public void SetTrigger(string name) => triggers += name + " ";
	public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;
	/// <summary>
	/// Does nothing here, while Unity sets the IK look-at weight.
	/// </summary>
	public void SetLookAtWeight(float weight) { }
	/// <summary>
	/// Returns the state field whatever the layer.
	/// </summary>
	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => state;
}

public class AudioClip : Object {
}

public class AudioSource : Component {
	public AudioClip clip;
	public float pitch = 1, volume = 1;
	public bool loop;
	public string played = "";
	public void Play() => played += clip.name + " ";
}

public class RequireComponent : Attribute {
	public RequireComponent(Type type) { }
}

public static class Engine {
	public static List<GameObject> scene = new();
	internal static List<GameObject> doomed = new();
	static List<(float due, MonoBehaviour owner, IEnumerator steps)> routines = new();
	static HashSet<MonoBehaviour> started = new();
	static HashSet<(Collider, Collider)> touching = new();

	public static void Reset() {
		scene.Clear();
		routines.Clear();
		started.Clear();
		touching.Clear();
		Time.time = 0;
	}

	// A prefab is kept out of the scene; Instantiate makes a live one by its recipe.
	public static GameObject Prefab(Func<GameObject> make) {
		int live = scene.Count;
		GameObject g = make();
		scene.RemoveRange(live, scene.Count - live);
		g.make = make;
		return g;
	}

	static List<T> Live<T>() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

	/// <summary>
	/// Runs Update before movement and contacts, where Unity runs physics and its contact messages
	/// before Update. Contacts report only trigger enter and exit and collision enter.
	/// </summary>
	public static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		Time.fixedTime = Time.time += deltaTime;
		var behaviours = Live<MonoBehaviour>();
		behaviours.Where(started.Add).ToList().ForEach(b => Call(b, "Start"));
		behaviours.Where(b => b.gameObject.activeInHierarchy).ToList().ForEach(b => Call(b, "Update"));
		Live<Animator>().ForEach(a => Send(a.gameObject, "OnAnimatorIK", 0));
		foreach (var r in routines.Where(r => r.due <= Time.time).ToList()) {
			routines.Remove(r);
			if (r.owner.gameObject.activeInHierarchy) Resume(r.owner, r.steps);
		}
		Live<Rigidbody>().Where(b => !b.isKinematic).ToList().ForEach(b => b.transform.position += b.velocity * deltaTime);
		var all = Live<Collider>().Where(c => c.enabled).ToList();
		var now = all.SelectMany((a, i) => all.Skip(i + 1).Where(b => !(a.isTrigger && b.isTrigger) && Root(a.transform) != Root(b.transform)
			&& (a.transform.position - b.transform.position).magnitude < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
		now.Except(touching).ToList().ForEach(p => Touch(p.Item1, p.Item2, "Enter"));
		touching.Except(now).ToList().ForEach(p => Touch(p.Item1, p.Item2, "Exit"));
		touching = now;
		foreach (GameObject g in doomed) {
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			scene.Remove(g);
		}
		doomed.Clear();
	}

	internal static void Resume(MonoBehaviour owner, IEnumerator steps) {
		if (steps.MoveNext()) routines.Add((Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0), owner, steps));
	}

	static Transform Root(Transform t) => t.parent ? Root(t.parent) : t;

	static void Touch(Collider a, Collider b, string phase) {
		if (b.isTrigger) {
			Touch(b, a, phase);
		} else if (a.isTrigger) {
			Send(a.gameObject, "OnTrigger" + phase, b);
		} else if (phase == "Enter" && a.enabled && b.enabled) {
			Send(a.gameObject, "OnCollisionEnter", Hit(a, b));
			Send(b.gameObject, "OnCollisionEnter", Hit(b, a));
		}
	}

	static Collision Hit(Collider self, Collider other) => new() { relativeVelocity = other.rigidbody.velocity - self.rigidbody.velocity, gameObject = other.gameObject };

	internal static void Send(GameObject g, string message, params object[] args) {
		if (g.activeInHierarchy) g.components.ForEach(c => Call(c, message, args));
	}

	internal static void Call(Component c, string message, params object[] args) =>
		c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(c, args);
}
