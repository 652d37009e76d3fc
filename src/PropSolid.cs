/*
 * A DynamicObject with no additions, keeping the default Can type unless changed.
 */
using UnityEngine;

public class PropSolid: DynamicObject {
	
}
