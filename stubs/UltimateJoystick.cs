// Stand-in for the touch joystick asset: a stick in the scene, found by its name, whose position
// (-1..1 on each axis) the start or a test sets in place of a finger.
using System.Linq;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    public string joystickName;
    public Vector2 position;

    static Vector2 Position(string joystickName)
    {
        var joystick = FindObjectsOfType<UltimateJoystick>().FirstOrDefault(j => j.joystickName == joystickName);
        return joystick ? joystick.position : new Vector2(0, 0);
    }
    public static float GetHorizontalAxis(string joystickName) { return Position(joystickName).x; }
    public static float GetVerticalAxis(string joystickName) { return Position(joystickName).y; }
}
