using UnityEngine;

/**The type of GOP forces in RealTimeDecal system and how GOP can interact with GOPForce
*/
public enum GOPForceType{

	/**Attract GOP. Positive force means attraction, negative force means repulsion*/
	Attractor,
	/**Add constant force to GOP*/
	Forcer,
	/**Premade Gravity forces*/
	Gravity,
	/**Repulse GOP, force must be positive*/
	Repulser,
	/**Modify GOP velocity on time*/
	VelocityChanger,
	/**Cause swirling effect on surrounding GOP*/
	Vortex
}
