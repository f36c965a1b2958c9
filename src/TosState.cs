/*
 * Menu state whose only behaviour is reporting state id 7.
 */
using UnityEngine;

internal class TosState : ATennisMenuState
{
    internal override int StateId { get { return 7; } }
	
}
