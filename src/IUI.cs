using UnityEngine;

/// <summary>
/// Base for UI screens; cGlobal.changeGUI hands each screen the global state it switches with.
/// </summary>
public class IUI : MonoBehaviour
{
    public cGlobal globalState;
}
