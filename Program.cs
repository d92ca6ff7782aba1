// The start: builds the scene and plays typed frames.
using System;
using UnityEngine;

public static class Program {
	
	/// <summary>
	/// Engine.Reset comes first, so every call starts from an empty scene at time zero. The scene
	/// then gets a camera 10 units up, four patrol points, an arrow pool, one monster and the hero,
	/// whose HeroControl is returned.
	/// </summary>
	public static HeroControl Build(HeroControl.ControlType style) {
		Engine.Reset();
		Camera.main = new GameObject("Camera").AddComponent<Camera>();
		Camera.main.transform.position = Vector3.up * 10;
		new GameObject("GameManager").AddComponent<GameManager>();
		for (var i = 0; i < 4; i++) {
			// x is -8 or 8 by i % 2 and z is 8 or 16 by i / 2, so i = 3 gives (8, 0, 16).
			new GameObject("PatrolPoint") { tag = "PatrolPoint" }.transform.position = new Vector3(i % 2 * 16 - 8, 0, i / 2 * 8 + 8);
		}
		new GameObject("PooledArrows").AddComponent<PooledArrows>().pooledObject = Engine.Prefab(() => Body("Arrow", "Arrow", 0.1f).AddComponent<ArrowControl>().gameObject);
		// The inner Monster runs inside Engine.Prefab, so that radius 0.3 body stays out of the
		// scene. It serves as the offspring recipe of the live radius 0.5 monster at z 12.
		Monster(Engine.Prefab(() => Monster(null, 0.3f)), 0.5f).transform.position = Vector3.forward * 12;
		GameObject hero = Body("Hero", "Player", 0.5f);
		hero.AddComponent<Animator>();
		hero.AddComponent<AudioSource>();
		Transform spawnPoint = new GameObject("SpawnPoint").transform;
		spawnPoint.parent = hero.transform;
		spawnPoint.localPosition = Vector3.forward * 0.7f;
		HeroControl control = hero.AddComponent<HeroControl>();
		control.ControlStyle = style;
		control.ArrowSound = new AudioClip { name = "arrow" };
		control.DiyingSound = new AudioClip { name = "dying" };
		control.LaughingSound = new AudioClip { name = "laughing" };
		return control;
	}
	
	static GameObject Monster(GameObject offspring, float radius) {
		GameObject monster = Body("Monster", "Monster", radius);
		monster.AddComponent<AudioSource>().clip = new AudioClip { name = "chock" };
		monster.AddComponent<ChockSound>();
		monster.AddComponent<AIGhostPath>();
		MonsterControl control = monster.AddComponent<MonsterControl>();
		control.offspring = offspring;
		control.splitEffect = Engine.Prefab(() => new GameObject("SplitEffect"));
		GameObject detection = Body("PlayerDetection", null, 4);
		detection.transform.parent = monster.transform;
		detection.collider.isTrigger = true;
		detection.AddComponent<PlayerDetection>();
		return monster;
	}
	
	static GameObject Body(string name, string tag, float radius) {
		GameObject body = new GameObject(name) { tag = tag };
		body.AddComponent<Rigidbody>();
		body.AddComponent<Collider>().radius = radius;
		return body;
	}
	
	/// <summary>
	/// A word starting with a digit sets the frame count. One that splits into three parts on '='
	/// and ',' sets the mouse, two parts set an axis, and anything else is a held button. Axes and
	/// buttons from the previous line are dropped.
	/// </summary>
	public static void Step(string line) {
		var frames = 1;
		Input.axes.Clear();
		Input.held.Clear();
		foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			string[] part = word.Split('=', ',');
			if (char.IsDigit(word[0])) {
				frames = int.Parse(word);
			} else if (part.Length == 3) {
				Input.mousePosition = new Vector3(float.Parse(part[1]), float.Parse(part[2]), 0);
			} else if (part.Length == 2) {
				Input.axes[part[0]] = float.Parse(part[1]);
			} else {
				Input.held.Add(word);
			}
		}
		// Held buttons also count as pressed, but pressed is emptied after the first frame, so
		// GetButtonDown is true in only one frame per line.
		Input.pressed.UnionWith(Input.held);
		for (var i = 0; i < frames; i++) {
			Engine.Frame(0.02f);
			Input.pressed.Clear();
		}
	}
	
	public static void Main(string[] args) {
		HeroControl hero = Build(args.Length > 0 ? Enum.Parse<HeroControl.ControlType>(args[0]) : 0);
		Animator anim = hero.GetComponent<Animator>();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Step(line);
			// Yaw is folded into 0 to 360, so -90 prints as 270.
			Console.WriteLine("{0:0.00}s hero {1} facing {2:0} monsters {3} {4} {5}{6}", Time.time, hero.transform.position,
				(hero.transform.rotation.yaw % 360 + 360) % 360, GameObject.FindGameObjectsWithTag("Monster").Length,
				GameManager.IsPlaying ? "playing" : "over", anim.triggers, hero.audio.played);
			anim.triggers = hero.audio.played = "";
		}
	}
}
