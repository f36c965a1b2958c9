/*
 * Empty menu panel type for input selection, adding nothing to ATennisMenuPanel.
 */
using UnityEngine;

internal class InputSelectionPanel : ATennisMenuPanel
{
}
