/*
 * Subclass of Body that adds only an empty public constructor.
 */
using UnityEngine;

public class Planet : Body {
   
	public Planet() {
	}
}
