/*
 * Declares two orientation values, portrait and landscape, with no other logic.
 */
using UnityEngine;

public enum SSHOrientation
{
    portrait,
    landscape,
}
