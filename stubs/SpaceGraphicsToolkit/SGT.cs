// Stand-in for Space Graphics Toolkit: the planet, star and asteroid-ring components keep their settings; nothing renders them.
using UnityEngine;

public class SGT_Planet : MonoBehaviour
{
	public float SurfaceRadius = 1f;
}

public class SGT_Star : MonoBehaviour
{
	public float SurfaceRadius = 1f;
}

public class SGT_AsteroidRing : MonoBehaviour
{
	public float SpinRateMax;
}
