/*
 * A NormalCan with no additions; its poison effect comes from Unregister when its type is
 * ToxicCan.
 */
using UnityEngine;

public class ToxicCan : NormalCan
{
	
}
