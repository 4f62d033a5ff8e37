/*
 * Component with no fields or behaviour, marked to run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawPath : MonoBehaviour
{
}
