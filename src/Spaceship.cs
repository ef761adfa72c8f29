/*
 * Runs flight control for the player ship. Each DoUpdate turns two touch joysticks into torque and
 * throttle on a shared Rigidbody, keeps looping thruster, engine and ambience sounds going, and
 * pulls the orbit camera onto the ship. Awake must run first to set me and body, and DoUpdate is
 * called from outside this class. EnableFlightMode resets the ship onto the camera pose, or stops
 * all sounds and hides the ship.
 */
using UnityEngine;

public class Spaceship : MonoBehaviour {
	private static Rigidbody body;
	public float throttle = 0.0f;
	public float thrusterForce;
	public float rollRate = 1f;
	public float yawRate = 0.03f;
	public float pitchRate = 1f;

	private static AudioSource ambience;
	private static AudioSource thruster;
	private static AudioSource engine;
	public static Spaceship me;

	private static Vector3 prevPos = Vector3.zero;
	void Awake(){
		me = this;
		body = GetComponent<Rigidbody>();
		gameObject.SetActive(false);
	}
	public static void DoUpdate(){
		if(me == null){return;}
		float dt = Time.deltaTime;
		Vector2 leftStick = dfTouchJoystick.GetJoystickPosition("left");
		Vector2 rightStick = dfTouchJoystick.GetJoystickPosition("right");
		// Only the right stick's dominant axis is used, so (0.6, 0.3) becomes roll only and (0.2,
		// 0.5) becomes throttle only.
		if(Mathf.Abs(rightStick.x) > Mathf.Abs(rightStick.y)){rightStick.y = 0;}else{rightStick.x = 0;}
		body.AddRelativeTorque(new Vector3(0,0,-rightStick.x*me.rollRate*body.mass*dt));
		body.AddRelativeTorque(new Vector3(0,leftStick.x*me.yawRate*body.mass*dt,0));
		body.AddRelativeTorque(new Vector3(-leftStick.y*me.pitchRate*body.mass*dt,0,0));

		//thruster sound
		if(leftStick.x != 0 || leftStick.y != 0 || rightStick.x != 0){
			// The thruster sound restarts only if it is missing or has stopped, so it does not
			// stack.
			if(thruster == null || !thruster.isPlaying){
				thruster = SoundManager.PlaySFX("Thruster", true);
			}
		}else{
			if(thruster != null){
				thruster.Stop();
				thruster = null;
			}
		}

		// Thrust is skipped while the previous position is exactly the origin.
		if(prevPos != Vector3.zero){
			//throttle
			me.throttle = Mathf.Clamp(me.throttle + rightStick.y*dt*50, 0f, 100f);
			body.AddRelativeForce(Vector3.forward*me.throttle*dt*4300);
			// The speed cap is (throttle/61)^9: 0 at zero throttle, 1 at 61, and about 85 at 100.
			float cap = Mathf.Pow(me.throttle/61, 9f);
			if(body.velocity.magnitude > cap){body.velocity = body.velocity.normalized*cap;}
			mnuSpaceshipControl.SetVelocity(me.throttle/100f);
		}

		if(engine == null){engine = SoundManager.PlaySFX("Engine", true);}

		// Engine volume rises with throttle to a maximum of 0.4.
		engine.volume = (me.throttle/100f)*0.4f;

		prevPos = me.transform.position;

		// With dt at or above 0.01 the factor reaches 1, and Lerp clamps it, so the camera snaps
		// onto the ship.
		OrbitCam.me.cam.transform.position = Vector3.Lerp(OrbitCam.me.cam.transform.position, me.transform.position, dt*100);
		OrbitCam.me.cam.transform.rotation = Quaternion.Slerp(OrbitCam.me.cam.transform.rotation, me.transform.rotation, dt*100);

	}
	public static void EnableFlightMode(bool isActive){
		if(isActive == true){
			me.throttle = 0;
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			me.transform.rotation = Quaternion.identity;
			me.gameObject.SetActive(true);
			me.transform.position = OrbitCam.me.cam.transform.position;
			me.transform.rotation = OrbitCam.me.cam.transform.rotation;
			// Storing a non-origin position here lets the next DoUpdate apply throttle.
			prevPos = me.transform.position;

			if(ambience == null || !ambience.isPlaying){ambience = SoundManager.PlaySFX("Ambience", true);}
		}else{
			if(ambience != null){
				ambience.Stop();
				ambience = null;
			}
			if(thruster != null){
				thruster.Stop();
				thruster = null;
			}
			// Clearing engine makes DoUpdate start a new engine sound on the next activation.
			if(engine != null){
				engine.Stop();
				engine = null;
			}
			me.gameObject.SetActive(false);
		}
	}
	void Update(){
		// Escape exits flight only in FreeFlight mode and while the blocker panel is hidden.
		if(Input.GetKeyUp(KeyCode.Escape) && !pnlBlocker.me.gameObject.activeSelf && UIManager.mode == UIMode.FreeFlight){
			UIManager.ExitFlightMode();
		}
	}
}
