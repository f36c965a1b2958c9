/*
 * Empty panel type between BKMenuPanel and this game's menu panels, adding no members of its own.
 */
using UnityEngine;

internal class ATennisMenuPanel : BKMenuPanel
{
}
