// A plain stand-in for the A* Pathfinding Project, which can't be had here: AIPath searches no
// graph but heads straight for the target.
using UnityEngine;

namespace Pathfinding {
	public class AIPath : MonoBehaviour {
		public Transform target;
		public float speed = 3;
		
		protected virtual void Update() {
			if (target) {
				Vector3 way = target.position - transform.position;
				rigidbody.velocity = way.magnitude < 0.2f ? Vector3.zero : way * (speed / way.magnitude);
			}
		}
	}
}

namespace Pathfinding.Serialization.JsonFx {
}
