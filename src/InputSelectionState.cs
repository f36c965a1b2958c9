/*
 * Input-selection menu state whose only behaviour is reporting state id 2.
 */
using UnityEngine;

internal class InputSelectionState : ATennisMenuState
{
    internal override int StateId { get { return 2; } }
}
