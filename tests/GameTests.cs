/*
 * Drives whole scenarios through Program.Step and checks what the stubs record: hero position,
 * animator floats and triggers, clips played, Monster-tagged objects and GameManager.IsPlaying.
 * Field initializers call Program.Build, so each test instance begins with Engine.Reset. The
 * helpers place a monster on the z axis with its path speed set to 0 before stepping.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Each test plays a fresh scene; all in one class, they run one at a time.
public class GameTests {
	HeroControl hero = Program.Build(0);
	/// <summary>
	/// The first live Monster-tagged object, the radius 0.5 monster Build puts at z 12.
	/// </summary>
	GameObject monster = GameObject.FindWithTag("Monster");
	Animator anim => hero.GetComponent<Animator>();
	
	static AIGhostPath Hold(GameObject m, float z) {
		m.transform.position = Vector3.forward * z;
		AIGhostPath ai = m.GetComponent<AIGhostPath>();
		ai.speed = 0;
		return ai;
	}
	
	// Shoots at the monster at z 3, twice too soon, until it is gone or 2 seconds pass.
	void Shoot(float force) {
		Hold(monster, 3);
		hero.firingForce = force;
		// The stub camera maps mouse (0, 3) to world x 0, z 3, onto the held monster; five frames
		// run first.
		Program.Step("5 mouse=0,3");
		for (var i = 0; i < 100 && monster; i++) {
			// Fire1 is pressed in the first two steps only; a destroyed monster turns false and
			// ends the loop early.
			Program.Step(i < 2 ? "Fire1" : "1");
		}
	}
	
	[Fact]
	public void HeroMovesAndAims() {
		// 135 degrees: LookRotation(0, 0, -1) * LookRotation(angleOffset)
		Program.Step("10 Vertical=1");
		// The stub animator hands this state back from GetCurrentAnimatorStateInfo.
		anim.state.nameHash = Animator.StringToHash("Base.fire_bow");
		Program.Step("10 Vertical=1");
		Assert.Equal("(0.03, 0.00, -0.03)", "" + hero.transform.position);
		Assert.Equal(2, anim.floats["Speed"]);
		hero = Program.Build(HeroControl.ControlType.lookAtMouse);
		Program.Step("10 mouse=5,0 Vertical=-1");
		Assert.Equal("(-0.02, 0.00, -0.00)", "" + hero.transform.position);
		Assert.Equal(-1, anim.floats["Speed"]);
		// Above the camera the mouse ray never meets the hero's plane.
		hero.transform.position = Vector3.up * 20;
		Program.Step("1");
		Assert.Equal(0, hero.transform.rotation.yaw);
	}
	
	[Fact]
	public void ArrowSplitsTheMonster() {
		// The pool fills in Start, which runs in the first frame, so shrinking it to one arrow
		// here still takes effect.
		PooledArrows.current.pooledAmount = 1;
		// Too slow to split it, but heard.
		Shoot(3);
		Assert.Equal(0.3f, monster.GetComponent<AudioSource>().volume, 3);
		Shoot(25);
		Assert.Equal("IsFiring IsFiring ", anim.triggers);
		Assert.Equal("arrow arrow ", hero.audio.played);
		Assert.Equal(1f, monster.GetComponent<AudioSource>().volume);
		GameObject[] offspring = GameObject.FindGameObjectsWithTag("Monster");
		Assert.Equal("(0.00, 0.00, 5.00)", "" + offspring[1].rigidbody.velocity);
		Assert.Single(Engine.scene, g => g.name == "SplitEffect");
		Program.Step("1");
		Assert.Equal("(0.00, 0.25, 3.00)", "" + anim.lookAtPosition);
		// 100 frames of 0.02 s make 2 seconds.
		Program.Step("100");
		Assert.Null(GameObject.FindWithTag("Arrow"));
		Program.Step("Fire1");
		Assert.True(GameObject.FindWithTag("Arrow").collider.enabled);
	}
	
	[Fact]
	public void HeroDiesAndPlayEnds() {
		// At z 0.5, its radius 0.5 body lies 0.5 from the hero at the origin, under the 1.0 radius
		// sum, so they touch at once.
		Hold(monster, 0.5f);
		Program.Step("1");
		Program.Step("10 Vertical=1 Fire1");
		Assert.Equal("IsDying ", anim.triggers);
		Assert.Equal("dying ", hero.audio.played);
		Assert.True(hero.rigidbody.isKinematic);
		Assert.False(GameManager.IsPlaying);
		Assert.Equal("(0.00, 0.00, 0.00)", "" + hero.transform.position);
	}
	
	[Fact]
	public void HeroWins() {
		monster.GetComponent<MonsterControl>().offspring = null;
		Shoot(25);
		Assert.Equal("IsFiring IsWinning ", anim.triggers);
		Assert.Equal("arrow laughing ", hero.audio.played);
		Assert.False(GameManager.IsPlaying);
	}
	
	[Fact]
	public void MonstersPatrolAndChase() {
		AIGhostPath ai = Hold(monster, 4);
		Program.Step("1");
		// Instantiate reruns the offspring recipe, adding a second live monster held at z 6 and
		// later moved to 20.
		AIGhostPath other = Hold((GameObject) Object.Instantiate(monster.GetComponent<MonsterControl>().offspring), 6);
		Program.Step("1");
		Hold(other.gameObject, 20);
		Program.Step("1");
		Assert.Same(hero.transform, ai.target);
		hero.transform.position = Vector3.forward * -5;
		Program.Step("1");
		Assert.Equal("PatrolPoint", ai.target.tag);
		ai.target = monster.transform;
		Program.Step("200");
		Assert.Equal("PatrolPoint", ai.target.tag);
	}
	
	[Fact]
	public void StartPlaysTypedLines() {
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		// Two lines of 50 frames give 100 frames, the 2.00 s in the last output line.
		System.Console.SetIn(new StringReader("50 Horizontal=1\n50 Vertical=1 Fire2\n"));
		Program.Main(new[] { "turnKey" });
		Assert.EndsWith("\n2.00s hero (0.01, 0.00, 0.10) facing 6 monsters 1 playing \n", output.ToString());
	}
}
