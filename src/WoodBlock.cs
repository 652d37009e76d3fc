/*
 * A NormalCan with no additions, so it dents and snaps upright like a can.
 */
using UnityEngine;

public class WoodBlock : NormalCan 
{
}
